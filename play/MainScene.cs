// Builds the Main scene: the GameManager (the game's start), the title menu, the options and reset popups.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Builds the title screen's objects and hands them to Main and its popups by field name; the
    /// scene view registered at the end reads some of them back to describe the screen as text.
    /// </summary>
    public static class MainScene
    {
        public static void Build()
        {
            Kit.Obj("GameManager").Add<GameManager>();
            var scaler = Kit.Canvas(out _);
            var ui = scaler.transform;
            // Main gets the canvas scaler and an empty topUserInterfases array here; every other
            // reference is assigned by name further down, once its object exists.
            var main = Kit.Obj("Main").Add<Main>(("uiCanvasScaler", scaler), ("topUserInterfases", new RectTransform[0]));

            Transform whale = Kit.Obj("Whale").transform, ground = Kit.Obj("Ground").transform, forest = Kit.Obj("Forest").transform;
            // Ground and forest share one start position, 10 units below the origin, while the
            // whale stays at the origin.
            ground.localPosition = forest.localPosition = new Vector3(0, -10, 0);

            var normalText = Kit.Text("NormalText", ui, "Normal").rectTransform;
            var storyText = Kit.Text("StoryText", ui, "Story").rectTransform;
            // The layout mirrors around x = 0, with Normal on the left and Story on the right:
            // lines at ±415 and button groups at ±505, and only the two headings differ in height,
            // 380 against 395.
            normalText.anchoredPosition = new Vector2(-650, 380);
            storyText.anchoredPosition = new Vector2(650, 395);
            var leftLine = Kit.Image("LeftLine", ui).rectTransform;
            var rightLine = Kit.Image("RightLine", ui).rectTransform;
            leftLine.anchoredPosition = new Vector2(-415, 110);
            rightLine.anchoredPosition = new Vector2(415, 110);

            var normalButtons = Kit.UI("NormalButtons", ui).Rect();
            normalButtons.anchoredPosition = new Vector2(-505, 100);
            // The foreach variable is a fresh copy on each pass, so each lambda keeps its own
            // size: the middle button is labelled "Main.NormalButton 15" and calls
            // main.NormalButton("15").
            foreach (string size in new[] { "10", "15", "20" })
                Kit.Button("Normal" + size, normalButtons, "Main.NormalButton " + size, () => main.NormalButton(size));
            var storyButtons = Kit.UI("StoryButtons", ui).Rect();
            storyButtons.anchoredPosition = new Vector2(505, 100);
            // This array's order fixes the child indices, so Explorer, fourth, is child 3 below.
            foreach (string story in new[] { "King", "Princess", "Adventure", "Explorer" })
                Kit.Button(story, storyButtons, "Main.StoryButton " + story, () => main.StoryButton(story));
            // Explorer starts inactive and at zero scale, and this same object goes to the reset
            // confirm popup as its explorerButton.
            var explorer = storyButtons.GetChild(3);
            explorer.gameObject.SetActive(false);
            explorer.localScale = Vector3.zero;
            Kit.Image("Icon", explorer);
            Kit.Image("NewMark", explorer, null, false);
            Kit.Text("NewText", explorer, "New", false);

            var option = Kit.Button("Option", ui, "Main.OptionButton", main.OptionButton).transform;
            var book = Kit.Button("CollectionBook", ui, "Main.CollectionBookButton", main.CollectionBookButton).transform;
            // Option and CollectionBook start at zero scale; Restore and NoAds keep their normal
            // scale.
            option.localScale = book.localScale = Vector3.zero;
            var restore = Kit.Button("Restore", ui, "Main.RestoreButton", main.RestoreButton).transform;
            Kit.Button("NoAds", ui, "UIManager.NoAdsButton", main.NoAdsButton);

            // The sign-in overlay starts hidden, and the loading text and dot are its children, so
            // they show and hide with it.
            var textBackground = Kit.Image("TextBackground", ui, null, false).gameObject;
            var loadingText = Kit.Image("LogInLoadingText", textBackground.transform);
            var dot = Kit.Image("Dot", textBackground.transform).rectTransform;
            var hand = Kit.Image("Hand", ui, null, false);
            hand.color = new Color(1, 1, 1, 0);
            var tapToFinish = Kit.Image("TapToFinish", ui).rectTransform;
            // TapToFinish starts 250 above its anchor; the scene view reports "Tap again to
            // finish" only once its y is 0 or below.
            tapToFinish.anchoredPosition = new Vector2(0, 250);

            // The config popup is built before WhiteImage, so WhiteImage is the later sibling and
            // is drawn above it.
            var config = ConfigPopup(ui, explorer.gameObject);
            var white = Kit.Image("WhiteImage", ui);

            Kit.Set(main, "whaleTrans", whale);
            Kit.Set(main, "groundTrans", ground);
            Kit.Set(main, "forestTrans", forest);
            Kit.Set(main, "optionButton", option);
            Kit.Set(main, "collectionBookButton", book);
            Kit.Set(main, "restoreButton", restore);
            Kit.Set(main, "normalText", normalText);
            Kit.Set(main, "storyText", storyText);
            Kit.Set(main, "leftLine", leftLine);
            Kit.Set(main, "rightLine", rightLine);
            Kit.Set(main, "nomalButtons", normalButtons);
            Kit.Set(main, "storyBottons", storyButtons);
            Kit.Set(main, "whiteImage", white);
            Kit.Set(main, "configPopup", config);
            Kit.Set(main, "textBackgroundImage", textBackground);
            Kit.Set(main, "logInLoadingTextImage", loadingText);
            // The scene view prints the shown sprite's name, so the overlay reads "Signing in:
            // LogInText" or "Signing in: LoadingText".
            Kit.Set(main, "logInLoadingTextSprites", new[] { Kit.Blank("LogInText"), Kit.Blank("LoadingText") });
            Kit.Set(main, "dotImage", dot);
            Kit.Set(main, "handImage", hand);
            Kit.Set(main, "tapToFinish", tapToFinish);

            // Each part is a two-space-indented line ending in a newline, or empty when its
            // condition is off; with the overlay hidden and TapToFinish still at y 250, only the
            // sound line remains.
            Game.SceneViews["Main"] = () => Sound()
                + (textBackground.activeInHierarchy ? $"  Signing in: {loadingText.sprite?.name}\n" : "")
                + (tapToFinish.anchoredPosition.y <= 0 ? "  Tap again to finish\n" : "");
        }

        // Children: 0 background, 1 board (buttons and toggles), 2 the reset confirm popup.
        static Transform ConfigPopup(Transform ui, GameObject explorerButton)
        {
            var popup = Kit.UI("ConfigPopup", ui, false);
            var background = Kit.Image("Background", popup.transform);
            background.color = new Color(0, 0, 0, 0);
            var board = Kit.Image("Board", popup.transform).transform;
            board.localScale = Vector3.zero;

            // The confirm popup is built inactive as the third child, after Background and Board,
            // which is the child order this method keeps.
            var confirmObject = Kit.UI("ConfirmPopup", popup.transform, false);
            confirmObject.Add<Image>().color = new Color(0, 0, 0, 0);
            var confirm = confirmObject.Add<ConfirmPopup>();
            var confirmBoard = Kit.Image("Board", confirmObject.transform).rectTransform;
            confirmBoard.anchoredPosition = new Vector2(0, 900);
            Kit.Set(confirm, "boardImage", confirmBoard);
            Kit.Set(confirm, "contentText", Kit.Text("ContentText", confirmBoard));
            Kit.Set(confirm, "explorerButton", explorerButton);
            Kit.Button("Yes", confirmBoard, "ConfirmPopup.YesButton", confirm.YesButton);
            Kit.Button("No", confirmBoard, "ConfirmPopup.NoButton", confirm.NoButton);

            var languages = new[] { "English", "Japanese", "Spanish", "German", "Russian", "French", "Korean" };
            // Every ConfigPopup field but the language toggles is set here; these buttons get no
            // command label (null).
            popup.Add<ConfigPopup>(
                ("backgroundImage", background),
                ("configBoard", board),
                ("bgmToggle", Kit.Toggle("BGM", board, "BGM")),
                ("sfxToggle", Kit.Toggle("SFX", board, "SFX")),
                ("howToButton", Kit.Button("HowTo", board, null)),
                ("logInOutButton", Kit.Button("LogInOut", board, null)),
                ("logInOutSprites", new[] { Kit.Blank("LogIn"), Kit.Blank("LogOut") }),
                ("achieveButton", Kit.Button("Achievement", board, null)),
                ("resetGameButton", Kit.Button("ResetGame", board, null)),
                ("closeButton", Kit.Button("Close", board, null)),
                ("confirmPopup", confirmObject));
            // The group is made after the component exists because each toggle is then set on it
            // by a field name built from the language: "English" gives "englishToggle".
            var group = Kit.UI("Languages", board).Add<ToggleGroup>();
            foreach (string language in languages)
            {
                var toggle = Kit.Toggle(language, group.transform, language);
                // Sharing one ToggleGroup keeps at most one language on at a time.
                toggle.group = group;
                Kit.Set(popup.GetComponent<ConfigPopup>(), language.ToLower() + "Toggle", toggle);
            }
            return popup.transform;
        }

        /// <summary>
        /// Describes music and effects for the scene view, read from the SoundManager's audio
        /// sources.
        /// </summary>
        static string Sound()
        {
            var sound = SoundManager.Instance;
            var sources = sound.GetComponentsInChildren<AudioSource>(true);
            // The first looping source, inactive ones included, is taken as the BGM source; every
            // non-looping source counts as an effect.
            var bgm = sources.FirstOrDefault(s => s.loop);
            var sfx = sources.Where(s => !s.loop).ToList();
            // With effect sources present, effects read as muted only when every one is muted, so
            // two sources with one muted still read "on"; with none, the SoundManager's SFX
            // setting decides.
            bool sfxMuted = sfx.Count > 0 ? sfx.All(s => s.mute) : !sound.GetSFXOnOff();
            // Only MainBGM is named; any other playing track reads as "none".
            return $"  BGM: {(sound.IsPlayBGM("MainBGM") ? "MainBGM" : "none")}{(bgm != null && bgm.mute ? " (muted)" : "")}, SFX: {(sfxMuted ? "muted" : "on")}\n";
        }
    }
}
