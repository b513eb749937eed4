// The host program, standing in for the Unity player: registers the scenes, starts one (Loading unless a
// name is given), runs frames and plays the commands read from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Example
{
    /// <summary>
    /// Drives the game from text commands. Main registers the scenes, loads the one named by the
    /// first argument or "Loading", runs three frames, then reads standard input one line at a
    /// time, echoes it with "&gt; " and hands it to Run. Each command advances frames through
    /// EngineHost, so its effects land before the next line is read. Show walks every scene root to
    /// list the shown panels with their texts, the clickable buttons, the clock and, when a
    /// GamePlayer has a stage, the board and each block. A failing command prints "host error" and
    /// the loop goes on until input ends, "quit" is read or the game asks to quit.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Invariant culture, so "0.5" parses and numbers print with a dot whatever the machine's
        /// locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static int Main(string[] args)
        {
            // AutoFlush writes each reply out at once, before the next command is read.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            Scenes.Register();
            EngineHost.LoadScene(args.Length > 0 ? args[0] : "Loading");
            // Three frames let the loaded scene start up before the first command.
            for (int i = 0; i < 3; i++) EngineHost.Frame();
            string line;
            // QuitRequested is checked before reading, so a quit caused by the last command ends
            // the loop without waiting for more input.
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                Console.WriteLine("> " + line);
                if (line == "quit") break;
                // rest is the text after the first space, so a click path keeps its spaces; a
                // missing argument throws IndexOutOfRange, which is caught below and printed.
                try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), line.Substring(line.IndexOf(' ') + 1)); }
                catch (Exception e) { Console.WriteLine("host error: " + e.Message); }
            }
            if (EngineHost.QuitRequested) Console.WriteLine("[Host] application quit");
            return 0;
        }

        static float F(string s) { return float.Parse(s, Inv); }

        static void Run(string[] a, string rest)
        {
            switch (a[0])
            {
                case "wait": EngineHost.Run(F(a[1])); break;
                case "click": Click(rest); break;
                case "drag": Drag(new Vector3(F(a[1]), F(a[2]), 0f), new Vector3(F(a[3]), F(a[4]), 0f)); break;
                case "move": Move(int.Parse(a[1]), int.Parse(a[2])); break;
                // The key name is parsed ignoring case, so "key escape" gives KeyCode.Escape; one
                // frame follows so the press is seen.
                case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); EngineHost.Frame(); break;
                case "popup": Console.WriteLine(NativePopupHost.Answer(rest) ? "answered " + rest : "no popup answers " + rest); EngineHost.Frame(); break;
                case "show": Console.Write(Show()); break;
                default: Console.WriteLine("commands: wait S, click PATH, drag X1 Y1 X2 Y2, move BLOCK CELLS, key NAME, popup BUTTON, show, quit"); break;
            }
        }

        /// <summary>
        /// The same test decides what "click" accepts and what "show" lists under buttons.
        /// </summary>
        static bool Clickable(Button b) { return b != null && b.IsActive() && b.IsInteractable(); }

        static void Click(string path)
        {
            GameObject go = EngineHost.FindPath(path);
            Button b = go != null ? go.GetComponent<Button>() : null;
            if (!Clickable(b))
            {
                Console.WriteLine("no button " + path + (b == null ? "" : " (not clickable)"));
                return;
            }
            Console.WriteLine("clicked " + path);
            EngineHost.Click(b);
            EngineHost.Frame();
        }

        /// <summary>Press, move over 10 frames, release (screen pixels, origin bottom-left).</summary>
        static void Drag(Vector3 from, Vector3 to)
        {
            // Eleven pressed frames at 0%, 10%, ... 100% of the way (for x from 100 to 300: 100,
            // 120, ... 300), then one frame released at the end point.
            for (int i = 0; i <= 10; i++)
            {
                EngineHost.SetPointer(Vector3.Lerp(from, to, i / 10f), true);
                EngineHost.Frame();
            }
            EngineHost.SetPointer(to, false);
            EngineHost.Frame();
        }

        /// <summary>The drag from a block's screen point along its axis, by that many cells.</summary>
        static void Move(int index, int cells)
        {
            GamePlayer gp = UnityEngine.Object.FindObjectOfType<GamePlayer>();
            Block block = gp != null ? Blocks(gp).FirstOrDefault(b => Index(b) == index) : null;
            if (block == null)
            {
                Console.WriteLine("no block " + index);
                return;
            }
            Vector3 p = Point(gp, block, out _);
            // One cell along the block's axis: the direction times BlockScale in board space,
            // turned into a world vector by the board parent, which applies rotation and scale but
            // not position.
            Vector3 cell = block.transform.parent.TransformVector(block.Direction.ToVec3() * GamePlayer.BlockScale);
            Vector3 s0 = Camera.main.WorldToScreenPoint(p), s1 = Camera.main.WorldToScreenPoint(p + cell);
            // The on-screen step of one cell, times cells; negative cells drag back. E.g.
            // s0=(400,300), s1=(460,300), cells 2: the drag runs from (400,300) to (520,300).
            Vector3 from = new Vector3(s0.x, s0.y, 0f), to = from + new Vector3(s1.x - s0.x, s1.y - s0.y, 0f) * cells;
            // The drag is printed so the transcript can be replayed with "drag".
            Console.WriteLine(string.Format(Inv, "drag {0:0} {1:0} {2:0} {3:0}", from.x, from.y, to.x, to.y));
            Drag(from, to);
        }

        /// <summary>
        /// Inactive blocks are included, ordered by the number in their name.
        /// </summary>
        static List<Block> Blocks(GamePlayer gp) { return gp.GetComponentsInChildren<Block>(true).OrderBy(Index).ToList(); }

        static int Index(Block b) { return int.TryParse(b.name.Substring(b.name.LastIndexOf(' ') + 1), out int i) ? i : -1; } // "Block {index}"

        /// <summary>A point of the block the camera sees (its position or a cell's centre that a ray hits on it first).</summary>
        static Vector3 Point(GamePlayer gp, Block block, out bool visible)
        {
            // Tries the block's origin, then each cell centre mapped from board cells to world
            // through the parent; the first point whose screen ray first hits a collider of this
            // block wins, otherwise the origin is returned with visible false.
            Camera cam = Camera.main;
            var points = new List<Vector3> { block.transform.position };
            points.AddRange(block.GetPositions().Select(c => block.transform.parent.TransformPoint(BlockHelper.blockPosToWorldPos(gp.Size, c.ToVec3(), GamePlayer.BlockScale))));
            foreach (Vector3 p in points)
                if (Physics.Raycast(cam.ScreenPointToRay(cam.WorldToScreenPoint(p)), out RaycastHit hit) && hit.collider.GetComponentInParent<Block>() == block)
                {
                    visible = true;
                    return p;
                }
            visible = false;
            return points[0];
        }

        static IEnumerable<Transform> All(Transform t)
        {
            return new[] { t }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => All(t.GetChild(i))));
        }

        /// <summary>Panels: the game's *UI components (not buttons) and the ad test screen; shown when active and IsShow.</summary>
        static bool IsPanel(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            // Panels are found by a type name ending in "UI" in the game's assembly, less the
            // widget and always-present types listed.
            return mb is SoldeFen.AdMobTest || (t.Name.EndsWith("UI") && t.Assembly == typeof(MainUI).Assembly
                && !(mb is ButtonUI) && !(mb is MainUI) && !(mb is BackgroundUI) && !(mb is RotateUI));
        }

        static bool IsShown(MonoBehaviour mb)
        {
            var p = mb.GetType().GetProperty("IsShow");
            // Types without an IsShow property count as shown when active and enabled.
            return mb.isActiveAndEnabled && (p == null || (bool)p.GetValue(mb));
        }

        static string Show()
        {
            var sb = new StringBuilder("panels:\n");
            var objects = EngineHost.Roots.SelectMany(r => All(r.transform)).ToList();
            var panels = objects.Select(t => t.GetComponents<MonoBehaviour>().FirstOrDefault(IsPanel)).Where(p => p != null).ToList();
            var panelObjects = new HashSet<Transform>(panels.Select(p => p.transform));
            foreach (MonoBehaviour p in panels.Where(IsShown))
            {
                sb.Append("  ").Append(p.GetType().Name).Append(' ').AppendLine(EngineHost.PathOf(p.transform));
                foreach (Transform t in All(p.transform).Where(t => t.gameObject.activeInHierarchy))
                {
                    // Climbs to the nearest panel at or above t, so a text inside a nested panel
                    // is printed under that panel, and only if that panel is shown.
                    Transform owner = t;
                    while (!panelObjects.Contains(owner)) owner = owner.parent;
                    string text = t.GetComponent<TMP_Text>()?.text ?? t.GetComponent<Text>()?.text;
                    // Paths are relative to the panel, "." for its own object; newlines are
                    // escaped so each text keeps to one line.
                    if (owner == p.transform && !string.IsNullOrEmpty(text))
                        sb.Append("    ").Append(t == owner ? "." : EngineHost.PathOf(t).Substring(EngineHost.PathOf(owner).Length + 1))
                          .Append(": \"").Append(text.Replace("\n", "\\n")).AppendLine("\"");
                }
            }
            sb.AppendLine("buttons:");
            foreach (Transform t in objects.Where(t => Clickable(t.GetComponent<Button>())))
                sb.Append("  ").AppendLine(EngineHost.PathOf(t));
            TimeManager clock = UnityEngine.Object.FindObjectOfType<TimeManager>();
            if (clock != null) sb.AppendLine(clock.IsSync ? "clock: synced" : "clock: not synced");
            GamePlayer gp = UnityEngine.Object.FindObjectOfType<GamePlayer>();
            StageInfo info = gp != null ? gp.StageInfo : null;
            if (info == null) return sb.ToString();
            // The first flag that holds wins, in this order: a game both paused and finished
            // reports "Pause".
            string state = gp.IsPlay ? "Play" : gp.IsBeforePlay ? "BeforePlay" : gp.IsPause ? "Pause" : gp.IsFinish ? "Finish" : gp.IsAnimation ? "StartAnimation" : "None";
            sb.AppendLine(string.Format(Inv, "board: set={0} idx={1} mode={2} stage={3} state={4} moves={5} best={6}",
                info.SetName, info.StageIdx, info.mode, gp.Title, state, gp.MoveCount, gp.BestMove));
            foreach (Block b in Blocks(gp))
            {
                // Each block line gives its number, cells, screen point, and "hidden" when no ray
                // reaches it.
                Vector3 s = Camera.main.WorldToScreenPoint(Point(gp, b, out bool visible));
                sb.Append(string.Format(Inv, "  block {0}{1} cells", Index(b), b.IsTarget ? " target" : ""));
                foreach (Int3 c in b.GetPositions()) sb.Append(string.Format(Inv, " ({0},{1},{2})", c.x, c.y, c.z));
                sb.AppendLine(string.Format(Inv, " screen ({0:0},{1:0}){2}{3}", s.x, s.y, visible ? "" : " hidden", b.gameObject.activeInHierarchy ? "" : " inactive"));
            }
            return sb.ToString();
        }
    }
}
