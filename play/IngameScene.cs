// Builds the Ingame scene (also HowTo, the same board on the tutorial picture): the board in world space with
// its hint tags, lines, focus, magnifier and masks, and the UI: options, check / X, control pad, Complete, Fail.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static class IngameScene
    {
        /// <summary>
        /// This is ten world units per 1920 pixels, so BoardOnUI (86, 150) puts the board centre at
        /// about (0.448, 0.781) in world units.
        /// </summary>
        const float PxToWorld = 10f / 1920;
        /// <summary>
        /// This is the board's offset on the UI in pixels. It is used both for the world centre and
        /// for BoardPosOnUI, so the two agree.
        /// </summary>
        static readonly Vector2 BoardOnUI = new Vector2(86, 150);

        public static void Build()
        {
            var scaler = Kit.Canvas(out var uiCamera);
            var canvas = scaler.gameObject;
            var ingame = Kit.Obj("Ingame").Add<Ingame>();

            // The board's place as the scene lays it out: 80% of the screen width, a bit above the centre.
            float half = 5f * Screen.width / Screen.height * 0.8f;
            Vector2 centre = BoardOnUI * PxToWorld;
            // For a 1080x1920 screen, half is 5 * 0.5625 * 0.8 = 2.25, so left is about -1.80, top
            // 3.03 and bottom -1.47; the masks start from these edges.
            float left = centre.x - half, top = centre.y + half, bottom = centre.y - half;

            var board = Kit.Obj("Board", null, false);
            var boardSprite = Kit.Obj("BoardSprite", board.transform).Add<SpriteRenderer>();
            var boardFrame = Drawn("BoardFrame", board.transform);
            var backBoard = Drawn("BackBoard", board.transform);
            var horizontalFocus = Drawn("HorizontalFocusLine", board.transform);
            var verticalFocus = Drawn("VerticalFocusLine", board.transform);
            var focusArea = Drawn("FocusArea", board.transform);

            // The magnifier sits at local z -10 and is scaled to zero, so Glass and Handle under
            // it draw at no size until it is scaled up.
            var magnifier = Kit.Obj("Magnifier", board.transform, false);
            magnifier.transform.localPosition = new Vector3(0, 0, -10);
            magnifier.transform.localScale = Vector3.zero;
            // Its orthographic camera sees a view one unit in half-height.
            var magnifyCamera = magnifier.Add<Camera>(("orthographicSize", 1f));
            magnifier.Add<FollowingTarget2D>();
            var glass = Drawn("Glass", magnifier.transform, Kit.Blank("glass", 4, 4, null, 4));
            // The glass at local z 10 cancels the magnifier's -10, putting it back at the board's
            // z.
            glass.transform.localPosition = new Vector3(0, 0, 10);
            var handle = Drawn("Handle", glass.transform, Kit.Blank("handle", 4, 4, null, 4));
            // The handle hangs 0.75 below the glass centre at 0.4 of the glass's size.
            handle.transform.localPosition = new Vector3(0, -0.75f, 0);
            handle.transform.localScale = Vector3.one * 0.4f;

            // Masks: left of and above the board where the hints are, the corner, and below. Tags slide under the
            // corner and bottom ones (trigger colliders) when the zoomed board moves; at 1x none is under a mask.
            const float far = 20;
            // Pivot (1, 0.5) at the left edge makes this mask grow leftwards 20 units, as tall as
            // the board. With the example above it spans x from about -21.8 to -1.8.
            var maskLeft = Mask("MaskLeft", board.transform, new Vector2(1, 0.5f), new Vector2(left, centre.y), new Vector2(far, 2 * half), false);
            // Pivot (0.5, 0) at the top edge grows this mask upwards 20 units over the board's
            // width.
            var maskTop = Mask("MaskTop", board.transform, new Vector2(0.5f, 0), new Vector2(centre.x, top), new Vector2(2 * half, far), false);
            // Pivot (1, 0) at the top-left corner makes this mask cover the quarter left of and
            // above the board; this mask and the bottom one get trigger colliders.
            var maskTopLeft = Mask("MaskTopLeft", board.transform, new Vector2(1, 0), new Vector2(left, top), new Vector2(far, far), true);
            // Pivot (0.5, 1) hangs this mask down from the bottom edge. It is centred at x 0, not
            // centre.x, and is 40 units wide.
            var maskBottom = Mask("MaskBottom", board.transform, new Vector2(0.5f, 1), new Vector2(0, bottom), new Vector2(2 * far, far), true);

            var areaCount = Kit.Obj("AreaCount", board.transform, false);
            // The TextMesh must stay child 0, because the view reads the area count text from
            // GetChild(0).
            Kit.Obj("Count", areaCount.transform).Add<TextMesh>();
            var loading = Drawn("Loading", null);

            var line = Kit.Obj("Line");
            line.Add<LineRenderer>();
            // Line and GuideNumber go to Host.MakePrefab. The view later looks for guide numbers
            // as children of Board named "GuideNumber".
            Host.MakePrefab(line);
            var guideNumber = Kit.Obj("GuideNumber", null, false);
            guideNumber.Add<TextMesh>();
            Host.MakePrefab(guideNumber);

            var boardPosOnUI = Kit.UI("BoardPosOnUI", canvas.transform).Rect();
            boardPosOnUI.anchoredPosition = BoardOnUI;
            var topBar = Kit.UI("TopBar", canvas.transform).Rect();
            topBar.anchoredPosition = new Vector2(0, 900);
            var configToggle = Kit.Toggle("Config", topBar, "Ingame.ConfigToggle", ingame.ConfigToggle);

            var uiBack = Kit.Button("UIBack", canvas.transform, "Ingame.UIBack", ingame.UIBack);
            // UIBack is neither interactable nor a raycast target, so clicks pass through it and
            // Game's view does not list it.
            uiBack.interactable = false;
            uiBack.GetComponent<Image>().raycastTarget = false;

            var config = Kit.UI("ConfigPanel", canvas.transform).transform;
            var configBackground = Kit.Image("ConfigBackground", config).rectTransform;
            configBackground.anchoredPosition = new Vector2(0, 400);
            // Option makes a toggle labelled "Ingame." plus the method name; unlike Config, no
            // change callback is passed here.
            Toggle Option(string name, string method) => Kit.Toggle(name, config, "Ingame." + method);
            var bgm = Option("BGM", "BGMToggle");
            var sfx = Option("SFX", "SFXToggle");
            var reset = Kit.Button("Reset", config, "Ingame.ResetButton", ingame.ResetButton);
            var back = Kit.Button("Back", config, "Ingame.BackButton", ingame.BackButton);
            var controlPadToggle = Option("ControlPad", "ControlPadToggle");
            var magnify = Option("Magnify", "MagnifyToggle");
            var lifeMode = Option("LifeMode", "LifeModeToggle");
            var autoCheck = Option("AutoCheck", "AutoCheckToggle");
            var autoFill = Option("AutoFill", "AutoFillToggle");
            var mapColor = Option("MapColor", "MapColorToggle");
            // The order of this array sets each option's place in the grid below and is the order
            // the "buttons" field holds.
            var buttons = new Selectable[] { bgm, sfx, reset, back, controlPadToggle, magnify, lifeMode, autoCheck, autoFill, mapColor }
                .Select(s => s.GetComponent<RectTransform>()).ToArray();
            // Indices 0-3 fill the row at y 350, 4-8 the row at y 250 and 9 the row at y 150, with
            // x = -400 + 200 * column. So Magnify (index 5) is column 1 at x -200, y 250, and
            // MapColor (9) is at x -400, y 150.
            for (int i = 0; i < buttons.Length; i++)
                buttons[i].anchoredPosition = new Vector2(-400 + 200 * (i < 4 ? i : i < 9 ? i - 4 : i - 9), i < 4 ? 350 : i < 9 ? 250 : 150);

            var controlPadOption = Kit.UI("ControlPadOption", config, false).Rect();
            // Scaled to zero, the speed and side choices take no space until the transform is
            // scaled up.
            controlPadOption.localScale = Vector3.zero;
            var speed = Kit.UI("Speed", controlPadOption).Add<ToggleGroup>();
            var side = Kit.UI("Side", controlPadOption).Add<ToggleGroup>();
            // Toggles in one ToggleGroup exclude each other, so turning one on turns the others in
            // its group off.
            Toggle Grouped(ToggleGroup group, string name, string method)
            {
                var toggle = Kit.Toggle(name, group.transform, "Ingame." + method);
                toggle.group = group;
                return toggle;
            }
            var slow = Grouped(speed, "Slow", "ControlPadSlowSpeedToggle");
            var normal = Grouped(speed, "Normal", "ControlPadNormalSpeedToggle");
            var fast = Grouped(speed, "Fast", "ControlPadFastSpeedToggle");
            var leftPos = Grouped(side, "LeftPos", "ControlPadLeftPosToggle");
            var rightPos = Grouped(side, "RightPos", "ControlPadRightPosToggle");

            var checkAndX = Kit.UI("CheckAndXToggles", canvas.transform);
            var fillGroup = checkAndX.Add<ToggleGroup>();
            var check = FillToggle("CheckToggle", checkAndX.transform, "Ingame.CheckToggle", ingame.CheckToggle, ingame.CheckButton, ingame.ReleaseCheckKey);
            var x = FillToggle("XToggle", checkAndX.transform, "Ingame.XToggle", ingame.XToggle, ingame.XButton, ingame.ReleaseXKey);
            // Check starts on without calling its listener, so ingame.CheckToggle does not run
            // while the scene is built; grouping afterwards makes check and X exclusive.
            check.SetIsOnWithoutNotify(true);
            check.group = fillGroup;
            x.group = fillGroup;

            var controlPad = Kit.UI("ControlPad", canvas.transform, false).Rect();
            PadKey("PadLeft", controlPad, ingame.LeftButton, ingame.ReleaseControlPadKey);
            PadKey("PadUp", controlPad, ingame.UpButton, ingame.ReleaseControlPadKey);
            PadKey("PadRight", controlPad, ingame.RightButton, ingame.ReleaseControlPadKey);
            PadKey("PadDown", controlPad, ingame.DownButton, ingame.ReleaseControlPadKey);
            Kit.Image("PadCentre", controlPad);
            var scrollPad = Kit.Toggle("ScrollPad", canvas.transform, "Ingame.ScrollPadToggle", ingame.ScrollPadToggle, false);
            var scrollPadOn = Kit.UI("ScrollPadOn", scrollPad.transform, false);

            var heart = Kit.UI("Heart", canvas.transform, false);
            // Index 0 is the whole heart shown at the start, and index 1 is the broken one.
            var heartSprites = new[] { Kit.Blank("heart"), Kit.Blank("heart_broken") };
            var heartImage = Kit.Image("HeartImage", heart.transform, heartSprites[0]);
            var heartCount = Kit.Text("Hearts", heart.transform, "X 10");

            var penCancel = Kit.UI("PenCancel", canvas.transform, false);
            penCancel.Add<Image>();
            penCancel.Add<PenCancel>(("ingame", ingame));

            var tutorial = Kit.UI("Tutorial", canvas.transform, false);
            // The close button only hides the tutorial object; nothing is passed to Ingame.
            Kit.Button("TutorialClose", tutorial.transform, "Tutorial.Close", () => tutorial.SetActive(false));
            var zoomTuto = Kit.UI("ZoomTutorial", canvas.transform, false);
            zoomTuto.Add<Animator>();
            // The zoom tutorial's Animator carries the "Step" integer that the view prints.
            Kit.Button("ZoomTutorialNext", zoomTuto.transform, "OptionZoom.Next", zoomTuto.Add<OptionZoom>().Next);

            var complete = BuildComplete(canvas.transform);
            var fail = BuildFail(canvas.transform);

            // Several of these names are read back by IngameView.Show through reflection, so
            // renaming an entry means changing it there too.
            foreach (var (field, value) in new (string, object)[]
            {
                ("boardSpriteRenderer", boardSprite), ("lineRenderer", line), ("board", board.transform),
                ("horizontalTag", Tag("RowHint")), ("verticalTag", Tag("ColumnHint")),
                ("boardFrame", boardFrame.transform), ("backBoard", backBoard.transform),
                ("horizontalFocusLineSpriteRenderer", horizontalFocus), ("verticalFocusLineSpriteRenderer", verticalFocus),
                ("focusAreaSpriteRenderer", focusArea), ("magnifyCamera", magnifyCamera),
                ("magnifyingGlassSpriteRenderer", glass), ("magnifyingHanddleSpriteRenderer", handle),
                ("boardMaskLeft", maskLeft), ("boardMaskTop", maskTop), ("boardMaskTopLeft", maskTopLeft), ("boardMaskBottom", maskBottom),
                ("areaCount", areaCount.transform), ("loadingSprite", loading.transform), ("guideNumber", guideNumber),
                ("topUserInterfases", new[] { topBar }), ("boardPosOnUI", boardPosOnUI), ("uiCamera", uiCamera),
                ("uiCanvasScaler", scaler), ("configToggle", configToggle), ("configBackground", configBackground), ("buttons", buttons),
                ("bgmToggle", bgm), ("sfxToggle", sfx), ("controlPadToggle", controlPadToggle), ("controlPadOption", controlPadOption),
                ("controlPadSlowSpeedToggle", slow), ("controlPadNormalSpeedToggle", normal), ("controlPadFastSpeedToggle", fast),
                ("controlPadLeftPosToggle", leftPos), ("controlPadRightPosToggle", rightPos),
                ("magnifyToggle", magnify), ("lifeModeToggle", lifeMode), ("autoCheckToggle", autoCheck), ("autoFillToggle", autoFill),
                ("mapColorToggle", mapColor), ("checkAndXToggles", checkAndX.Rect()), ("checkToggle", check.GetComponent<RectTransform>()),
                ("xToggle", x.GetComponent<RectTransform>()), ("controlPad", controlPad), ("scrollPad", scrollPad.GetComponent<RectTransform>()),
                ("scrollPadOn", scrollPadOn), ("uiBack", uiBack), ("complete", complete), ("fail", fail), ("penCancel", penCancel),
                ("tutorial", tutorial), ("zoomTuto", zoomTuto), ("heart", heart), ("heartImage", heartImage),
                ("heartSprites", heartSprites), ("heartCountText", heartCount),
            })
                Kit.Set(ingame, field, value);

            // Show must run after the loop, because it reads these fields once and keeps the
            // objects for the scene view and Kit.Cell.
            IngameView.Show(ingame);
        }

        // A hint tag: a collider the masks can meet, child 0 the numbers, child 1 the background.
        static GameObject Tag(string name)
        {
            // Numbers must stay child 0: Hint reads the TextMesh from GetChild(0) and treats an
            // inactive one as under a mask.
            var tag = Kit.Obj(name);
            tag.Add<BoxCollider2D>(("size", new Vector2(0.5f, 0.5f)));
            Kit.Obj("Numbers", tag.transform).Add<TextMesh>();
            Drawn("Background", tag.transform);
            Host.MakePrefab(tag);
            return tag;
        }

        /// <summary>
        /// Uses the given sprite, or else a blank one named after the object.
        /// </summary>
        static SpriteRenderer Drawn(string name, Transform parent, Sprite sprite = null) =>
            Kit.Obj(name, parent).Add<SpriteRenderer>(("sprite", sprite ?? Kit.Blank(name)));

        // A mask is a one-unit sprite with the given pivot, so its scale is its size from that point.
        static SpriteRenderer Mask(string name, Transform parent, Vector2 pivot, Vector2 position, Vector2 size, bool hidesTags)
        {
            var mask = Drawn(name, parent, Kit.Blank(name, 4, 4, pivot, 4));
            mask.transform.localPosition = position;
            mask.transform.localScale = new Vector3(size.x, size.y, 1);
            if (hidesTags)
            {
                // The offset moves the collider's centre from the pivot to the sprite's middle.
                // Pivot (1, 0) gives (-0.5, 0.5), which lies left of and above the pivot, like the
                // corner mask.
                mask.gameObject.Add<BoxCollider2D>(("isTrigger", true), ("offset", new Vector2(0.5f - pivot.x, 0.5f - pivot.y)));
                mask.gameObject.Add<NumberTagMask>();
            }
            return mask;
        }

        // The check / X toggles; with the control pad on, pressing them fills or marks X at the focus (Unity's EventTrigger).
        static Toggle FillToggle(string name, Transform parent, string label, UnityEngine.Events.UnityAction<bool> changed,
            UnityEngine.Events.UnityAction down, UnityEngine.Events.UnityAction up)
        {
            var toggle = Kit.Toggle(name, parent, label, changed);
            Kit.Image("Mark", toggle.transform);
            // PointerTrigger runs down on press and up on release, alongside the toggle's own
            // change callback.
            toggle.gameObject.Add<PointerTrigger>(("down", down), ("up", up));
            return toggle;
        }

        /// <summary>
        /// A pad key is a plain image with no Button, so Game's view does not list it. It is driven
        /// with the pointer command, e.g. "pointer PadLeft down".
        /// </summary>
        static void PadKey(string name, Transform parent, UnityEngine.Events.UnityAction down, UnityEngine.Events.UnityAction up) =>
            Kit.Image(name, parent).gameObject.Add<PointerTrigger>(("down", down), ("up", up));

        static GameObject BuildComplete(Transform canvas)
        {
            var go = Kit.UI("Complete", canvas, false);
            var complete = go.Add<Complete>();
            var spot1 = Kit.Image("SpotLight1", go.transform);
            var spot2 = Kit.Image("SpotLight2", go.transform);
            var white = Kit.Image("WhiteImage", go.transform).transform;
            // Turned 90 degrees about y, WhiteImage and the ResultImage under it stand edge-on and
            // show nothing until turned back.
            white.localEulerAngles = new Vector3(0, 90, 0);
            // ResultImage must stay WhiteImage's first child, because the view finds the picture
            // through WhiteImage.GetChild(0).
            var result = Kit.Image("ResultImage", white);
            var text = Kit.Text("Result", go.transform);
            var list = Kit.Button("List", go.transform, "Complete.ListButton", complete.ListButton).GetComponent<RectTransform>();
            var next = Kit.Button("Next", go.transform, "Complete.NextButton", complete.NextButton).GetComponent<RectTransform>();
            // List and Next sit 200 left and right of centre at y -150.
            list.anchoredPosition = new Vector2(-200, -150);
            next.anchoredPosition = new Vector2(200, -150);

            var popup = Kit.UI("ReviewPopup", go.transform, false);
            // A default Color is (0, 0, 0, 0), which is fully transparent.
            popup.Add<Image>(("color", new Color()));
            var review = popup.Add<ReviewPopup>();
            var popupBoard = Kit.Image("ReviewBoard", popup.transform).rectTransform;
            popupBoard.anchoredPosition = new Vector2(0, 900);
            var content = Kit.Text("ReviewText", popupBoard);
            Kit.Button("Yes", popupBoard, "ReviewPopup.YesButton", review.YesButton);
            Kit.Button("Later", popupBoard, "ReviewPopup.LaterButton", review.LaterButton);
            Kit.Set(review, "boardImage", popupBoard);
            Kit.Set(review, "contentText", content);

            foreach (var (field, value) in new (string, object)[]
            {
                ("spotLightImage1", spot1), ("spotLightImage2", spot2), ("resultImage", result), ("listButton", list),
                ("nextButton", next), ("reviewPopup", popup), ("resultText", text), ("whiteImage", white),
            })
                Kit.Set(complete, field, value);
            return go;
        }

        static GameObject BuildFail(Transform canvas)
        {
            var go = Kit.UI("Fail", canvas, false);
            var fail = go.Add<Fail>();
            var shadow = Kit.Image("TopShadow", go.transform).rectTransform;
            shadow.anchoredPosition = new Vector2(0, 1100);
            // Three Drop images hang under the shadow, which starts at y 1100.
            for (int i = 0; i < 3; i++) Kit.Image("Drop", shadow);
            var list = Kit.Button("List", go.transform, "Fail.ListButton", fail.ListButton).GetComponent<RectTransform>();
            var retry = Kit.Button("Retry", go.transform, "Fail.RetryButton", fail.RetryButton).GetComponent<RectTransform>();
            list.anchoredPosition = new Vector2(-200, -150);
            retry.anchoredPosition = new Vector2(200, -150);
            Kit.Set(fail, "topShadow", shadow);
            Kit.Set(fail, "listButton", list);
            Kit.Set(fail, "retryButton", retry);
            return go;
        }
    }
}
