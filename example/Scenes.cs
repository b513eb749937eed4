// The host's stand-in for the game's scenes ("Loading", "Game", the ad test screen "AdTest") and data
// assets: objects, components, serialized values and button wiring as the scene files would hold them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using AppAdvisory.VSGIF;

namespace Example
{
    /// <summary>
    /// Builds each scene in code: Register maps three scene names to builder methods that
    /// EngineHost calls. Each builder makes inactive roots, adds components and sets the fields a
    /// scene file would carry, then switches every root on at once. The Game builder loads stage
    /// sets and the language sheet from JSON files, creates MainUI's panels, lets a Filler fill the
    /// remaining fields breadth first using Configure's lengths and makers, then Wire adds the
    /// inspector-set handlers, animation clips, language labels and start-up on/off states. The
    /// order matters: Configure before filling, panels before the single-instance registration,
    /// Wire after Run, activation last.
    /// </summary>
    public static class Scenes
    {
        static readonly string[] StageSetFiles = { "TheEarth", "Mars" }; // StageManager.stageSets, in order
        static readonly Vector3 CameraPosition = new Vector3(0f, 1.7f, -3.6f); // looks at the board at the origin

        public static void Register()
        {
            // The names are the ones EngineHost.LoadScene takes, Main's default "Loading" among
            // them.
            EngineHost.RegisterScene("Loading", BuildLoading);
            EngineHost.RegisterScene("Game", BuildGame);
            EngineHost.RegisterScene("AdTest", BuildAdTest);
        }

        // Roots are made inactive and switched on together at the end, so every field is set before any Awake.
        static GameObject Root(List<GameObject> roots, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        static void MainCamera(List<GameObject> roots, params Type[] components)
        {
            GameObject cam = Root(roots, "Main Camera", typeof(Camera));
            // The MainCamera tag is what lets Camera.main, used by the host's move and show
            // commands, find this camera.
            cam.tag = "MainCamera";
            cam.transform.position = CameraPosition;
            cam.transform.LookAt(new Vector3(0f, 0.1f, 0f));
            foreach (Type t in components) cam.AddComponent(t);
        }

        /// <summary>A Button child (made once) whose click calls the handler.</summary>
        internal static Button AddButton(GameObject on, UnityAction handler, string name = "Button", bool active = true)
        {
            // A later call for the same child returns its existing Button without adding the new
            // handler, so the first wiring stays and a click runs it once.
            Transform t = on.transform.Find(name) ?? Filler.Child(on.transform, name, active);
            Button b = t.GetComponent<Button>();
            if (b != null) return b;
            t.gameObject.AddComponent<Image>();
            b = t.gameObject.AddComponent<Button>();
            b.onClick.AddListener(handler);
            return b;
        }

        /// <summary>
        /// The child starts inactive, so the ButtonUI's button stays hidden until shown; the
        /// ButtonUI.button maker, the ResultUI makers and Wire all get the same Button through
        /// this.
        /// </summary>
        static Button ButtonOf(ButtonUI b) { return AddButton(b.gameObject, b.OnButtonClicked, "Button", false); }

        /// <summary>A clip switching children (path, on, ...) through m_IsActive: on from its start, off at its end.</summary>
        static AnimationClip SwitchClip(float length, params object[] pathsAndStates)
        {
            AnimationClip clip = new AnimationClip();
            // Arguments are read in pairs, path then state; a lone last element is ignored. With
            // length 0.5 an "on" child goes from 0 to 1 at 0.001 s and stays on, while an "off"
            // child stays on until 0.499 s and is 0 at 0.5 s.
            for (int i = 0; i + 1 < pathsAndStates.Length; i += 2)
                clip.SetCurve((string)pathsAndStates[i], typeof(GameObject), "m_IsActive", (bool)pathsAndStates[i + 1]
                    ? new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.001f, 1f), new Keyframe(length, 1f))
                    : new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(length - 0.001f, 1f), new Keyframe(length, 0f)));
            return clip;
        }

        /// <summary>A button's Animation: "Button_Show" turns the child "Button" on from t=0, "Button_Hide" off at its end.</summary>
        static Animation ButtonAnimation(GameObject on)
        {
            Animation anim = on.GetComponent<Animation>();
            // An existing Animation is returned as it is, so each object gets its two clips once
            // and callers can add more, as Wire does with "Daily_FirstAppear".
            if (anim != null) return anim;
            anim = on.AddComponent<Animation>();
            AnimationClip show = new AnimationClip();
            // Both keys are 1, so the show clip holds the child on for its whole 0.25 s.
            show.SetCurve("Button", typeof(GameObject), "m_IsActive", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.25f, 1f)));
            anim.AddClip(show, "Button_Show");
            anim.AddClip(SwitchClip(0.25f, "Button", false), "Button_Hide");
            return anim;
        }

        static void BuildLoading()
        {
            var roots = new List<GameObject>();
            MainCamera(roots);
            GameObject analytics = Root(roots, "AnalyticsManager", typeof(GoogleAnalyticsV4), typeof(AnalyticsManager));
            // The analytics manager's reference is set to the GoogleAnalyticsV4 on the same
            // object.
            analytics.GetComponent<AnalyticsManager>().googleAnalytics = analytics.GetComponent<GoogleAnalyticsV4>();
            Root(roots, "Loading", typeof(LoadingScene));
            roots.ForEach(r => r.SetActive(true));
        }

        static void BuildAdTest()
        {
            var roots = new List<GameObject>();
            MainCamera(roots);
            Root(roots, "AdMob", typeof(SoldeFen.AdMob));
            GameObject canvas = Root(roots, "Canvas", typeof(RectTransform), typeof(Canvas));
            // Made under the canvas's RectTransform, the test screen gets a RectTransform too, and
            // its status text another one below it.
            SoldeFen.AdMobTest test = Filler.Child(canvas.transform, "AdMobTest").gameObject.AddComponent<SoldeFen.AdMobTest>();
            test.txtStatus = Filler.Child(test.transform, "txtStatus").gameObject.AddComponent<Text>();
            // Each public method named OnBtn plus a suffix gets a button child named after the
            // suffix, e.g. OnBtnFoo gives "Foo"; CreateDelegate throws for a method that does not
            // fit UnityAction's no-argument void shape.
            foreach (MethodInfo m in typeof(SoldeFen.AdMobTest).GetMethods())
                if (m.Name.StartsWith("OnBtn"))
                    AddButton(test.gameObject, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), test, m), m.Name.Substring(5));
            roots.ForEach(r => r.SetActive(true));
        }

        static void BuildGame()
        {
            var roots = new List<GameObject>();
            Filler fill = new Filler();
            // Configure runs before anything is queued, so every length and maker is in place when
            // filling starts.
            Configure(fill);
            // Prefabs are assets: active objects under an inactive holder that is no root of the scene's, so only copies run.
            Transform prefabs = new GameObject("Prefabs").transform;
            prefabs.gameObject.SetActive(false);

            MainCamera(roots, typeof(CameraController), typeof(ToneMapping));
            Root(roots, "GameManager", typeof(GameManager));
            StageManager sm = Root(roots, "StageManager", typeof(StageManager)).GetComponent<StageManager>();
            // Filler fills only null reference fields, so the values set by hand here are kept. A
            // set whose file is missing logs an error and is left out, so the list can be shorter
            // than StageSetFiles.
            sm.stageSets = StageSetFiles.Select(f => LoadStageSet(f, prefabs)).Where(s => s != null).ToList();
            sm.TutorialSet = LoadStageSet("Tutorial", prefabs);
            sm.DailyPuzzleSet = LoadStageSet("DailyPuzzles", prefabs);
            sm.stageSetLegacy = new List<StageSet>();
            LanguageManager lm = Root(roots, "LanguageManager", typeof(LanguageManager)).GetComponent<LanguageManager>();
            lm.data = ScriptableObject.CreateInstance<LanguageData>();
            // Language.json overwrites the LanguageData fields it names; a missing file throws
            // here.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(DataDir, "Language.json")), lm.data);
            Root(roots, "AudioManager", typeof(AudioManager));
            Root(roots, "GameAdManager", typeof(SoldeFen.AdMob), typeof(GameAdManager)); // AdMob first: GameAdManager uses its Instance
            Root(roots, "GifManager", typeof(GIFElement), typeof(GifManager));
            Root(roots, "Background", typeof(Background), typeof(BackgroundUI));
            GamePlayer player = Root(roots, "GamePlayer", typeof(GamePlayer)).GetComponent<GamePlayer>();
            // The wall prefab's own fields are filled later at depth 1, like a panel's.
            player.WallPrefab = Filler.Child(prefabs, "WallPrefab").gameObject.AddComponent<Wall>();
            player.BlockPrefab_2_1 = Filler.Child(prefabs, "BlockPrefab_2_1").gameObject;
            player.BlockPrefab_3_1 = Filler.Child(prefabs, "BlockPrefab_3_1").gameObject;
            player.BlockPrefab_T = Filler.Child(prefabs, "BlockPrefab_T").gameObject;
            player.HintPrefab_2 = Filler.Child(prefabs, "HintPrefab_2").gameObject;
            player.HintPrefab_3 = Filler.Child(prefabs, "HintPrefab_3").gameObject;

            GameObject canvas = Root(roots, "Canvas", typeof(RectTransform), typeof(Canvas));
            GameObject mainObj = Filler.Child(canvas.transform, "MainUI").gameObject;
            MainUI main = mainObj.AddComponent<MainUI>();
            mainObj.AddComponent<ScreenSizeByBanner>(); // the screen area above the banner
            // MainUI's panels are made first, so that panels pointing at each other find them.
            var panels = Filler.Fields(typeof(MainUI)).Where(f => typeof(Component).IsAssignableFrom(f.FieldType)).ToList();
            // Each Component field of MainUI gets a child named after the field carrying its type,
            // so Filler later finds these fields set and leaves them.
            foreach (FieldInfo f in panels) f.SetValue(main, Filler.AddTo(Filler.Child(mainObj.transform, f.Name).gameObject, f.FieldType));
            // Every MonoBehaviour on a root is offered as the scene's one instance of its type; a
            // type found on two objects is cancelled, so Filler makes a fresh child for fields of
            // that type instead of sharing one.
            foreach (GameObject r in roots)
                foreach (MonoBehaviour mb in r.GetComponents<MonoBehaviour>()) fill.AddSingle(mb);
            foreach (FieldInfo f in panels) fill.AddSingle((Component)f.GetValue(main));
            fill.AddSingle(main);
            // Queue order sets depth and fill order: MainUI at 0, its panels at 1, then the roots
            // at 0 and the wall prefab at 1. Add ignores a component already queued, so each is
            // filled once.
            fill.Add(main);
            foreach (FieldInfo f in panels) fill.Add((Component)f.GetValue(main), 1);
            foreach (GameObject r in roots)
                foreach (MonoBehaviour mb in r.GetComponents<MonoBehaviour>()) fill.Add(mb);
            fill.Add(player.WallPrefab, 1);
            // Run also works through every component made while filling, until the queue is empty.
            fill.Run();
            // Wire comes after Run because it reads filled fields such as the store buttons and
            // the GIF cameras; activation comes last so all of it is set before Awake.
            Wire(fill, main);
            roots.ForEach(r => r.SetActive(true));
        }

        // ------------------------------------------------ what generic filling cannot know

        static void Configure(Filler fill)
        {
            // GameUI.UseHint indexes HintGlows by the hint's remaining moves (RushHourHelper.HintMoveCount, at most 3).
            fill.Lengths["GameUI.HintGlows"] = RushHourHelper.HintMoveCount(int.MaxValue);
            // The stage list: one button per main stage set; a page of 3 rows of StageInRow stages.
            foreach (string f in new[] { "SetButtons", "SetNameTexts", "SetProgressTexts" }) fill.Lengths["SelectPuzzleUI." + f] = StageSetFiles.Length;
            // With StageInRow 4, for example, each of these arrays gets 12 entries, one per stage
            // slot of a page.
            foreach (string f in new[] { "StageButtons", "StageNumberTexts", "StageStarTexts", "StageLockIcons" }) fill.Lengths["SelectPuzzleUI." + f] = 3 * StageManager.StageInRow;
            // One entry per ButtonSound value.
            fill.Lengths["AudioManager.ButtonSounds"] = Enum.GetValues(typeof(ButtonSound)).Length;
            foreach (string f in new[] { "MainUIBGM", "DailyUIBGM", "TutorialBGM", "MainGameBGM", "DailyGameBGM" })
            {
                string name = f;
                // Makers run after a component's other fields and replace the field whenever they
                // return non-null, even if the class initialised it; each music clip lasts 60 s.
                fill.Explicit["AudioManager." + f] = c => Filler.Clip(name, 60f);
            }
            fill.Explicit["AudioManager.GameClearClip"] = c => Filler.Clip("GameClearClip", 2f);

            // Every ButtonUI: its Button is the child "Button" (off until shown), wired to OnButtonClicked; its
            // own Animation holds the clips that turn that child on and off. The gift button likewise.
            fill.Explicit["ButtonUI.button"] = c => ButtonOf((ButtonUI)c);
            fill.Explicit["ButtonUI.buttonAnim"] = c => ButtonAnimation(c.gameObject);
            fill.Explicit["PresentButtonUI.buttonAnim"] = c =>
            {
                AddButton(c.gameObject, ((PresentButtonUI)c).OnButtonClicked, "Button", false);
                return ButtonAnimation(c.gameObject);
            };
            // GameUI plays its buttons' show/hide clips itself: these are the buttons' own Animations.
            fill.Explicit["GameUI.HintButtonAnim"] = c => ButtonAnimation(((GameUI)c).HintButton.gameObject);
            fill.Explicit["GameUI.UndoButtonAnim"] = c => ButtonAnimation(((GameUI)c).UndoButton.gameObject);
            fill.Explicit["GameUI.DailyBackButtonAnim"] = c => ButtonAnimation(((GameUI)c).DailyPuzzleBackButton.gameObject);
            fill.Explicit["ToggleSlider.button"] = c => AddButton(c.gameObject, ((ToggleSlider)c).OnClicked);
            // The GIFElement added beside GifManager on its root, not a new child.
            fill.Explicit["GifManager.gifElement"] = c => c.GetComponent<GIFElement>();
            // Empty font assets told apart only by name, e.g. "EN Basic".
            fill.Explicit["LanguageManager.FontSet_EN"] = c => Fonts("EN");
            fill.Explicit["LanguageManager.FontSet_KO"] = c => Fonts("KO");
            // The result's texts sit on its clear banner or on the button they label, and come and go with them.
            foreach (string f in new[] { "ClearText", "MoveText", "PerfectMoveText" })
            {
                string name = f;
                // The text becomes the child of ClearUI with the field's name, made if missing;
                // ClearUI is filled in the generic pass before this runs.
                fill.Explicit["ResultUI." + f] = c => Text(((ResultUI)c).ClearUI.transform, name);
            }
            // ButtonOf returns the Next button's existing child "Button", so the label and star
            // object sit under it and appear only when that child is on.
            fill.Explicit["ResultUI.TextNext"] = c => Text(ButtonOf(((ResultUI)c).NextButton).transform, "TextNext");
            fill.Explicit["ResultUI.NextStarObj"] = c => Filler.Child(ButtonOf(((ResultUI)c).NextButton).transform, "NextStarObj").gameObject;
            fill.Explicit["ResultUI.TextChallenge"] = c => Text(ButtonOf(((ResultUI)c).RestartButton).transform, "TextChallenge");
            fill.Explicit["ResultUI.RestartStarObj"] = c => Filler.Child(ButtonOf(((ResultUI)c).RestartButton).transform, "RestartStarObj").gameObject;
        }

        static FontSet Fonts(string lan)
        {
            FontSet set = new FontSet();
            set.FontBasic = ScriptableObject.CreateInstance<TMP_FontAsset>();
            set.FontBasic.name = lan + " Basic";
            set.FontBold = ScriptableObject.CreateInstance<TMP_FontAsset>();
            set.FontBold.name = lan + " Bold";
            return set;
        }

        static TextMeshProUGUI Text(Transform parent, string name)
        {
            Transform t = parent.Find(name) ?? Filler.Child(parent, name);
            // Looking for the child and its text first makes repeated calls return one text.
            return t.GetComponent<TextMeshProUGUI>() ?? t.gameObject.AddComponent<TextMeshProUGUI>();
        }

        /// <summary>A text whose words come from the language sheet.</summary>
        static void Lang(TMP_Text text, string key)
        {
            // Each call adds another UITextLanguage, using the Basic font.
            UITextLanguage l = text.gameObject.AddComponent<UITextLanguage>();
            l.key = key;
            l.fontType = FontType.Basic;
        }

        static void Wire(Filler fill, MainUI main)
        {
            // Inspector handlers (GAPS E "inspector?"): the purchase buttons, the daily info toggle, the options'
            // language entry, the daily result's GIF view (it shows the frames; a tap shares them).
            AddButton(main.BuyAllThemeButtonStageList.gameObject, main.OnClickedBuyAllThemeStageListButton);
            AddButton(main.BuyAllThemeButtonGame.gameObject, main.OnClickedBuyAllThemeGameButton);
            AddButton(main.StoreUI.AllThemeButton.gameObject, main.OnClickedBuyAllThemeGameButton);
            AddButton(main.BuyThemeButton.gameObject, main.OnClickedBuyThemeButton);
            AddButton(main.StoreUI.AdFreeButton.gameObject, main.OnClickedBuyAdFreeButton);
            AddButton(main.DailyPuzzleUI.gameObject, main.DailyPuzzleUI.OnClickedDailyInfoButton, "InfoButton");
            AddButton(main.OptionUI.gameObject, main.OptionUI.OnClickedLanguageButton, "LanguageButton");
            GameObject gifView = main.dailyResultUI.shareGifObj.gameObject;
            gifView.AddComponent<RawImage>();
            gifView.AddComponent<GifPreview>();
            // This Button goes on the GIF view's own object, with no child and no Image.
            gifView.AddComponent<Button>().onClick.AddListener(main.dailyResultUI.OnClickedShareGIF);
            // The indicator's spinner child; show leaves RotateUI out of its panels.
            Filler.Child(main.IndicatorUI.transform, "Spinner").gameObject.AddComponent<RotateUI>();
            // Each tutorial step gets an empty "Hand" child.
            foreach (GameObject step in new[] { main.TutorialUI.StepDrag, main.TutorialUI.StepCamera }) Filler.Child(step.transform, "Hand");

            // CenterButtonsUI slides between layouts: "Move_Daily" takes the play button away and brings the
            // daily back button; "Move_Daily2" (daily not playable now) also swaps the daily button for reset.
            Animation center = main.CenterButtons.gameObject.AddComponent<Animation>();
            // Paths are relative to CenterButtons: Filler names each field's child after the
            // field, and ButtonOf puts the Button on a child "Button", so "PlayButton/Button" is
            // the play button's clickable object.
            center.AddClip(SwitchClip(0.5f, "PlayButton/Button", false, "DailyBackButton/Button", true), "Move_Daily");
            center.AddClip(SwitchClip(0.5f, "PlayButton/Button", false, "DailyBackButton/Button", true,
                "DailyPuzzleButton/Button", false, "DailyResetButton/Button", true), "Move_Daily2");
            // The daily button's first appearance, after the unlock popup.
            ButtonAnimation(main.CenterButtons.DailyPuzzleButton.gameObject).AddClip(SwitchClip(0.5f, "Button", true), "Daily_FirstAppear");
            // The in-game stores (BaseUI) find their clips by the names' ends.
            foreach (IngameStoreUI store in new[] { main.HintStore, main.UndoStore })
            {
                // Empty clips: only their names matter here.
                Animation a = store.gameObject.AddComponent<Animation>();
                a.AddClip(new AnimationClip(), "IngameStore_Show");
                a.AddClip(new AnimationClip(), "IngameStore_Hide");
            }

            // Texts from the language sheet (scene-notes).
            Lang(main.CenterButtons.TextDaily, "CENTER_DAILY");
            Lang(main.CenterButtons.TextTimeAttack, "CENTER_TIME_ATTACK");
            // Text finds or makes each named child; the LanguageButton and the store's "Button"
            // children already exist from AddButton and ButtonOf, so these labels land on those
            // buttons.
            var labels = new (Transform parent, string name, string key)[]
            {
                (main.OptionUI.transform, "Title", "OPTION_TITLE"), (main.OptionUI.transform, "GraphicLabel", "OPTION_GRAPHIC"),
                (main.OptionUI.transform, "MusicLabel", "OPTION_MUSIC"), (main.OptionUI.transform, "SoundLabel", "OPTION_SOUND"),
                (main.OptionUI.transform.Find("LanguageButton"), "Label", "OPTION_LANGUAGE"),
                (main.LanguageUI.transform, "Title", "LANGUAGE_TITLE"), (main.StoreUI.transform, "Title", "STORE_TITLE"),
                (main.StoreUI.AdFreeButton.transform.Find("Button"), "Label", "STORE_AD_FREE"),
                (main.StoreUI.transform, "HintLabel", "STORE_HINT"), (main.StoreUI.transform, "UndoLabel", "STORE_UNDO"),
                (main.GiftUI.transform, "Title", "GIFT_TITLE"), (main.GiftUI.BoxButton.button.transform, "Label", "GIFT_OPEN"),
                (main.GiftUI.OneMoreButton.button.transform, "Label", "GIFT_ONE_MORE"), (main.GiftUI.CloseButton.button.transform, "Label", "CLOSE"),
                (main.LockedStageUI.transform, "Desc", "LOCKED_STAGE_DESC"), (main.LockedStageUI.PlayAdButton.button.transform, "Label", "LOCKED_STAGE_PLAY_AD"),
                (main.SelectPuzzleUI.transform, "Title", "SELECT_PUZZLE_TITLE"), (main.SelectPuzzleUI.DailyButton.button.transform, "Label", "SELECT_PUZZLE_DAILY"),
                (main.CommonPopupUI.OKButton.button.transform, "Label", "POPUP_OK"), (main.CommonPopupUI.CancelButton.button.transform, "Label", "POPUP_CANCEL"),
                (main.CommonPopupUI.SingleOKButton.button.transform, "Label", "POPUP_OK"),
            };
            // A key can be used more than once, as POPUP_OK is.
            foreach (var l in labels) Lang(Text(l.parent, l.name), l.key);

            // On at the start: the title bar's list button, the play button (CenterButtonsUI shows none for the
            // tutorial), the popups' buttons (the popups switch the ButtonUIs' own objects).
            foreach (ButtonUI b in new[] { main.TitleUI.listButton, main.CenterButtons.PlayButton, main.CommonPopupUI.OKButton,
                main.CommonPopupUI.CancelButton, main.CommonPopupUI.SingleOKButton, main.DailyUnlockPopupUI.OKButton })
                b.button.gameObject.SetActive(true);
            // Off until code shows them.
            var off = new List<Component> { main.CommonPopupUI, main.DailyUnlockPopupUI, main.OptionUI, main.ChallengeUI, main.SelectPuzzleUI,
                main.StoreUI, main.GiftUI, main.LanguageUI, main.LockedStageUI, main.TitleUI, main.Separator, main.HintStore, main.UndoStore,
                main.BuyAllThemeButtonStageList, main.BuyAllThemeButtonGame, main.BuyThemeButton, main.StoreUI.AdFreeButton,
                main.StoreUI.AllThemeButton, gifView.transform, main.dailyResultUI.animObj, main.resultUI.ClearUI };
            // Each star animation is hidden too.
            off.AddRange(main.resultUI.StarAnims);
            // The scene's one GifManager; its cameras and canvases are children Filler made for
            // it.
            GifManager gif = fill.Single<GifManager>();
            off.AddRange(new Component[] { gif.CameraForGIF, gif.CanvasForGIF, gif.CameraForWatermark, gif.CanvasForWatermark });
            // Hidden last, after labels and buttons were added under them, so those exist but stay
            // off until code shows them.
            foreach (Component c in off) c.gameObject.SetActive(false);
        }

        // ------------------------------------------------ data assets (src/Data, copied beside the program)

        static string DataDir
        {
            get
            {
                // Tries Data beside the program, then src/Data under the program's folder and
                // under each parent in turn, climbing until one exists. If none does, the last
                // path tried is returned and the later file reads fail.
                string d = Path.Combine(AppContext.BaseDirectory, "Data");
                for (DirectoryInfo up = new DirectoryInfo(AppContext.BaseDirectory); !Directory.Exists(d) && up != null; up = up.Parent)
                    d = Path.Combine(up.FullName, "src", "Data");
                return d;
            }
        }

        [Serializable] class GradientJson { public GradientColorKey[] colorKeys; public GradientAlphaKey[] alphaKeys; }
        /// <summary>
        /// Plain shapes JsonUtility can read; a skin without those keys keeps the name "skin" and
        /// three block sounds.
        /// </summary>
        [Serializable] class SkinJson { public string name = "skin"; public GradientJson backgroundGradient; public int blockSoundCount = 3; }

        /// <summary>A stage set file: the StageSet's fields, its stages (StageAsset fields) and skins inlined.</summary>
        static StageSet LoadStageSet(string file, Transform prefabs)
        {
            string path = Path.Combine(DataDir, "Stages", file + ".json");
            if (!File.Exists(path))
            {
                Debug.LogError("[Host] missing stage set " + path);
                return null;
            }
            JsonObject json = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            JsonArray stages = json["stages"].AsArray(), skins = json["skins"].AsArray();
            // stages and skins are removed first, so the remaining keys overwrite only the
            // StageSet's own fields; both arrays are built by hand below. A file without either
            // key throws.
            json.Remove("stages");
            json.Remove("skins");
            StageSet set = ScriptableObject.CreateInstance<StageSet>();
            JsonUtility.FromJsonOverwrite(json.ToJsonString(), set);
            // The JSON's name, or the file name when it has none.
            set.name = (string)json["name"] ?? file;
            set.stages = new List<StageAsset>();
            foreach (JsonNode s in stages)
            {
                StageAsset a = ScriptableObject.CreateInstance<StageAsset>();
                // After this, a.name reads the StageAsset's own name field filled from the JSON,
                // and the cast below copies it to the engine object's name.
                JsonUtility.FromJsonOverwrite(s.ToJsonString(), a);
                ((UnityEngine.Object)a).name = a.name;
                set.stages.Add(a);
            }
            set.skins = new List<StageSkin>();
            foreach (JsonNode s in skins)
            {
                SkinJson j = JsonUtility.FromJson<SkinJson>(s.ToJsonString());
                StageSkin skin = ScriptableObject.CreateInstance<StageSkin>();
                skin.name = j.name;
                skin.backgroundGradient = new Gradient();
                // Without keys the gradient stays at its default.
                if (j.backgroundGradient != null) skin.backgroundGradient.SetKeys(j.backgroundGradient.colorKeys, j.backgroundGradient.alphaKeys);
                skin.backgroundTexture = new Texture2D(4, 4) { name = j.name + "_background" };
                // The skin's block prefabs are children of the inactive holder, so they exist as
                // assets but do not run.
                skin.Block2 = Filler.Child(prefabs, j.name + "_Block2").gameObject;
                skin.Block3 = Filler.Child(prefabs, j.name + "_Block3").gameObject;
                skin.BlockSounds = new AudioClip[j.blockSoundCount];
                // One 0.5 s clip per sound, e.g. for three sounds "<name>_block0" to
                // "<name>_block2".
                for (int i = 0; i < j.blockSoundCount; i++) skin.BlockSounds[i] = Filler.Clip(j.name + "_block" + i);
                set.skins.Add(skin);
            }
            return set;
        }
    }
}
