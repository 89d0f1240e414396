// Builds the CollectionBook scene: the four characters' story lines on the tree, the story popups, Intro and Back.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static class CollectionBookScene
    {
        /// <summary>
        /// Each entry is a section name and its number of story lines. Sections are built in this
        /// order, so lines[0] to lines[3] below are King, Princess, Adventure and Explorer.
        /// </summary>
        static readonly (string name, int count)[] Characters = { ("King", 12), ("Princess", 12), ("Adventure", 12), ("Explorer", 3) };

        public static void Build()
        {
            var scaler = Kit.Canvas(out var uiCamera);
            var ui = scaler.transform;
            var book = Kit.Obj("CollectionBook").Add<CollectionBook>(("uiCanvasScaler", scaler), ("topUserInterfases", new RectTransform[0]));

            Kit.Set(book, "leftTree", Kit.Obj("LeftTree").transform);
            Kit.Set(book, "rightTree", Kit.Obj("RightTree").transform);
            Kit.Set(book, "backgroundTopSprite", Background("BackgroundTop", 4));
            Kit.Set(book, "backgroundBottomSprite", Background("BackgroundBottom", -4));
            Kit.Set(book, "defaultLineSprite", Kit.Blank("line_default"));
            // There is one field per entry, named from the section: "King" gives the field
            // "clearKingLineSprite" and a blank sprite named "line_king".
            foreach (var (name, _) in Characters) Kit.Set(book, $"clear{name}LineSprite", Kit.Blank("line_" + name.ToLower()));

            var scrollView = Kit.UI("ScrollView", ui).Rect();
            var content = Kit.UI("Content", scrollView).Rect();
            content.sizeDelta = new Vector2(1080, 3456);
            // ToArray builds every section once, here. Left as a lazy Select, each enumeration
            // (the four Sets below and the scene view) would build the sections again.
            var lines = Characters.Select(c => Section(book, content, c.name, c.count)).ToArray();
            Kit.Set(book, "uiCamera", uiCamera);
            Kit.Set(book, "scrollView", scrollView);
            Kit.Set(book, "content", content);
            Kit.Set(book, "scrollviewTopPos", Kit.UI("ScrollviewTopPos", ui).Rect());
            Kit.Set(book, "scrollviewBottomPos", Kit.UI("ScrollviewBottomPos", ui).Rect());
            Kit.Set(book, "kingLines", lines[0]);
            Kit.Set(book, "princessLines", lines[1]);
            Kit.Set(book, "adventureLines", lines[2]);
            Kit.Set(book, "explorerLines", lines[3]);

            Kit.Button("Intro", ui, "CollectionBook.IntroButton", book.IntroButton);
            Kit.Button("Back", ui, "UIManager.BackButton", book.BackButton);

            // The second Popup call reuses these out variables. C# passes the values themselves,
            // so reassigning board, title and body afterwards does not change what the first popup
            // was already given.
            var popup = Popup<CollectionBookPopup>("Popup", ui, out var board, out var title, out var body);
            var storyImage = Kit.Image("StoryImage", board);
            Kit.Set(popup, "boardImage", board);
            Kit.Set(popup, "storyImage", storyImage);
            Kit.Set(popup, "titleText", title);
            Kit.Set(popup, "bodyText", body);
            Kit.Button("Close", board, "CollectionBookPopup.CloseButton", popup.CloseButton);
            var storyPopup = Popup<StoryPopup>("StoryPopup", ui, out board, out title, out body);
            Kit.Set(storyPopup, "boardImage", board);
            // StoryPopup's title and body texts are assigned straight to its fields rather than
            // through Kit.Set.
            storyPopup.titleText = title;
            storyPopup.bodyText = body;
            Kit.Button("Close", board, "StoryPopup.CloseButton", storyPopup.CloseButton);
            Kit.Set(book, "popup", popup.gameObject);
            Kit.Set(book, "storyPopup", storyPopup.gameObject);

            // The view lists the lit stories of every section still active in the hierarchy, e.g.
            // "  King lit: 1 2". While the story image is active it then adds a Picture line, and
            // with no sprite that line has an empty name.
            Game.SceneViews["CollectionBook"] = () => string.Concat(lines.Where(l => l.gameObject.activeInHierarchy).Select(Lit))
                + (storyImage.gameObject.activeInHierarchy ? $"  Picture: {storyImage.sprite?.name}\n" : "");
        }

        static SpriteRenderer Background(string name, float y)
        {
            var renderer = Kit.Obj(name).Add<SpriteRenderer>();
            renderer.sprite = Kit.Blank(name, 108, 20);
            renderer.transform.position = new Vector3(0, y, 0);
            renderer.transform.localScale = new Vector3(10, 10, 1);
            return renderer;
        }

        // A character's section "King" > "KingLines" > lines, story 1 the last child; each line: locked, cleared, button.
        static Transform Section(CollectionBook book, Transform content, string name, int count)
        {
            // Lit prints lines.parent.name, so the outer object's name is the character name the
            // view shows.
            var lines = Kit.UI(name + "Lines", Kit.UI(name, content).transform).transform;
            for (int i = 0; i < count; i++)
            {
                var line = Kit.UI("Line", lines).transform;
                Kit.Image("Locked", line);
                Kit.Image("Cleared", line, null, false);
                var button = Kit.Button("Button", line, null);
                button.GetComponent<Image>().sprite = Kit.Blank("line_default");
                // Story numbers run backwards from the sibling index: with 12 lines, child 0 is
                // story 12 and child 11 is story 1. childCount is read when the lambda runs, not
                // as each line is added.
                Kit.Label(button, () => $"CollectionBook.ContentButton {name} {lines.childCount - line.GetSiblingIndex()}");
            }
            return lines;
        }

        static string Lit(Transform lines)
        {
            // Child 1 of a line is "Cleared". Indices are walked from last to first so story
            // numbers come out ascending, e.g. with 12 lines index 11 is story 1 and index 0 is
            // story 12.
            var lit = Enumerable.Range(0, lines.childCount).Reverse().Where(i => lines.GetChild(i).GetChild(1).gameObject.activeSelf)
                .Select(i => (lines.childCount - i).ToString()).ToList();
            return $"  {lines.parent.name} lit: {(lit.Count > 0 ? string.Join(" ", lit) : "none")}\n";
        }

        static T Popup<T>(string name, Transform ui, out RectTransform board, out Text title, out Text body) where T : MonoBehaviour
        {
            var go = Kit.UI(name, ui, false);
            // This is a fully transparent Image on the popup root. Unity images are raycast
            // targets by default, so it can take clicks meant for what lies behind the popup.
            go.Add<Image>().color = new Color(0, 0, 0, 0);
            var popup = go.Add<T>();
            board = Kit.Image("Board", go.transform).rectTransform;
            board.anchoredPosition = new Vector2(0, -750);
            title = Kit.Text("TitleText", board);
            body = Kit.Text("BodyText", board);
            return popup;
        }
    }
}
