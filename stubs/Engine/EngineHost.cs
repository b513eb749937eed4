// Stand-in for what the Unity player does around the game: not a Unity type. The host and the tests use it to register and load scenes, run frames and feed input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string DataFolder = Env("GAME_DATA") ?? "./data";
        public static string ServerBaseUrl = Env("GAME_SERVER");
        public static string CloudFolder = Env("GAME_CLOUD") ?? Path.Combine(DataFolder, "..", "cloud");
        public const float FrameTime = 1f / 60f;

        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static bool quitRequested;

        static string Env(string name) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void LoadScene(string name) { SceneManagement.SceneManager.Load(name); }

        public static void Frame() { WWW.WaitPending(); Loop.Frame(); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static bool QuitRequested { get { return quitRequested; } }

        public static void SetPointer(Vector3 screenPos, bool pressed) { Input.SetPointer(screenPos, pressed); }
        public static void PressKey(KeyCode key) { Input.PressKey(key); }

        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (GameObject g in Loop.objects.ToArray())
                    if (!g.destroyed && g.transform.parentT == null) yield return g;
            }
        }

        // Clicks a Button as a tap would: onClick runs if the button is active in the hierarchy and interactable.
        public static bool Click(Button b)
        {
            if (b == null) { Debug.Log("[Click] (missing button)"); return false; }
            bool ok = b.IsActive() && b.IsInteractable();
            Debug.Log("[Click] " + PathOf(b.transform) + (ok ? "" : " (not clickable)"));
            if (ok) b.onClick.Invoke();
            return ok;
        }

        public static string PathOf(Transform t)
        {
            var sb = new StringBuilder(t.name);
            for (Transform p = t.parent; p != null; p = p.parent) sb.Insert(0, p.name + "/");
            return sb.ToString();
        }

        // Finds an object by its path from a root ("Canvas/Panel/Button"), active or not.
        public static GameObject FindPath(string path)
        {
            int slash = path.IndexOf('/');
            string root = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject g in Roots)
                if (g.name == root)
                {
                    if (slash < 0) return g;
                    Transform t = g.transform.Find(path.Substring(slash + 1));
                    if (t != null) return t.gameObject;
                }
            return null;
        }

        // Back to a clean engine: everything destroyed (DontDestroyOnLoad too), no scenes, time and input at zero, PlayerPrefs read again from the file.
        public static void Reset()
        {
            Loop.Reset();
            scenes.Clear();
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.ResetCache();
            Social.Reset();
            Advertisements.Advertisement.Reset();
            Application.Reset();
            QualitySettings.Reset();
            RenderTexture.active = null;
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            quitRequested = false;
        }
    }
}
