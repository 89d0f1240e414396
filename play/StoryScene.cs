// Builds the Story scene: a character's stage boards (5 x 5 pieces each), the story text and the story popup.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Play
{
    /// <summary>
    /// Builds the Story scene from ImageInfoManager's big picture data: one hidden scroll view per
    /// character and one page per stage, each with a 5 x 5 board, plus the story popup and a text
    /// view of the shown board.
    /// </summary>
    public static class StoryScene
    {
        /// <summary>
        /// Order matters: a key's ten-thousands digit picks the character, 1 for King to 4 for
        /// Explorer, and the head sprites follow the same order.
        /// </summary>
        static readonly string[] Characters = { "King", "Princess", "Adventure", "Explorer" };

        public static void Build()
        {
            var scaler = Kit.Canvas(out var uiCamera);
            var canvas = scaler.transform;
            var story = canvas.gameObject.AddComponent<Story>();
            var stagePos = Kit.Obj("StagePos").transform;
            stagePos.position = new Vector3(0, 0.3f, 0);
            var backgroundBottom = Kit.UI("BackgroundBottom", canvas).Rect();
            var leftTree = Kit.Image("LeftTree", canvas).transform;
            var rightTree = Kit.Image("RightTree", canvas).transform;
            var head = Kit.Image("CharacterHead", canvas);
            var sizeText = Kit.Text("SizeText", canvas, "10 X 10");
            var storyText = Kit.UI("StoryText", canvas).Rect();
            var title = Kit.Text("StoryTitle", storyText);
            var body = Kit.Text("StoryBody", storyText);
            var scrollbar = Kit.UI("Scrollbar", canvas).Add<Scrollbar>();
            var prev = Kit.Button("Prev", canvas, "Prev");
            var next = Kit.Button("Next", canvas, "Next");
            GameObject popup = null;
            // As in the Normal scene, covered reads popup when called; popup is assigned further
            // down, before any label is asked.
            Func<bool> covered = () => popup.activeSelf;
            var eff = Kit.Image("TileEffect", canvas, null, false).gameObject;
            var cover = Kit.Image("TileCover", canvas, null, false).gameObject;
            // Each board takes tile sprites 0 to 24, so this sheet must hold at least 25.
            var tiles = Resources.LoadAll<Sprite>("Story_Map_Select_tiles");

            // key / 10000 picks the character: "20003" gives 2, Characters[1], "Princess"; keys
            // outside 10000 to 49999 fall outside the array.
            var views = ImageInfoManager.Instance.bigImageInfoContainer.GroupBy(e => int.Parse(e.Key) / 10000).Select(character =>
            {
                var view = Kit.UI("StageScrollView " + Characters[character.Key - 1], canvas, false);
                var snap = view.Add<HorizontalScrollSnap>(("PrevButton", prev.gameObject), ("NextButton", next.gameObject));
                // Page changes on every character's view go to the same Story component.
                snap.OnSelectionPageChangedEvent.AddListener(story.OnSelectionPageChangedEvent);
                var pages = Kit.UI("Pages", view.transform).transform;
                // Stages become pages in the container's order.
                foreach (var stage in character) Page(pages, snap, stage.Value.sprite, tiles, eff, cover, covered);
                return view.Rect();
            }).ToArray();

            var pageList = NormalScene.PageList(canvas);
            var hand = Kit.Image("Hand", canvas, null, false);
            hand.color = new Color(1, 1, 1, 0);
            // Magnify starts hidden; its label still hides under the popup.
            var magnify = Kit.Button("Magnify", canvas, "Story.MagnifyButton", story.MagnifyButton, false);
            var back = Kit.Button("Back", canvas, "UIManager.BackButton", story.BackButton);
            foreach (var (button, label) in new[] { (prev, "Prev"), (next, "Next"), (magnify, "Story.MagnifyButton"), (back, "UIManager.BackButton") })
                Kit.Label(button, () => covered() ? null : label);
            // ClearEffect is made with no parent and given to Host.MakePrefab.
            var effect = Kit.Image("ClearEffect", null).gameObject;
            Host.MakePrefab(effect);
            popup = Popup(canvas);

            foreach (var (field, value) in new (string, object)[]
            {
                ("uiCanvasScaler", scaler), ("topUserInterfases", new RectTransform[0]), ("leftTree", leftTree), ("rightTree", rightTree),
                ("uiCamera", uiCamera), ("sizeText", sizeText), ("StageScrollView", views), ("pageList", pageList),
                ("prevButton", prev), ("nextButton", next), ("storyText", storyText), ("storyTitleText", title), ("storyBodyText", body),
                ("scrollbar", scrollbar), ("effect", effect), ("handImage", hand), ("backDecoSprites", Kit.Blanks("StoryBackDeco", 3)),
                ("characterHeadImage", head), ("characterHeadSprites", Characters.Select(c => Kit.Blank("Head" + c)).ToArray()),
                ("magnifyButton", magnify.gameObject), ("storyPopup", popup), ("backgroundBottom", backgroundBottom), ("stagePos", stagePos)
            })
                Kit.Set(story, field, value);

            Game.SceneViews["Story"] = () => View(views, head, hand);
        }

        // A stage page: 0 deco, 1 the board (0 picture, 1 the 25 tiles, 2 cover, 3-4 decoration, 5 swap button).
        // Only the shown page's tiles that take a touch (not locked, not under the picture) are labelled,
        // and nothing under the story popup's backdrop.
        static void Page(Transform pages, HorizontalScrollSnap snap, Sprite picture, Sprite[] tileSprites, GameObject eff, GameObject cover, Func<bool> covered)
        {
            // index is the page's position among the pages, taken before it is added, and is what
            // the labels compare with the snap's CurrentPage.
            int index = pages.childCount;
            var page = Kit.UI("Page " + (index + 1), pages).transform;
            Kit.Image("Deco", page);
            var boardObject = Kit.UI("Board", page);
            var board = boardObject.Add<StageBoard>();
            // The picture starts hidden and carries its own Animator.
            var pictureImage = Kit.Image("Picture", boardObject.transform, picture, false);
            pictureImage.gameObject.Add<Animator>();
            var grid = Kit.UI("Tiles", boardObject.transform).transform;
            for (int i = 0; i < 25; i++)
            {
                var tile = Kit.UI("Tile " + i, grid);
                var image = tile.Add<Image>();
                // Tile i takes sprite i of the sheet.
                image.sprite = tileSprites[i];
                Kit.Image("InProgress", tile.transform, null, false);
                var button = tile.Add<Button>();
                tile.Add<TileButtonEffect>(("eff", eff), ("coverImage", cover));
                // A copy per pass, so each label keeps its own piece number.
                int piece = i;
                // Example: on shown page 0 with no popup, tile 7 of board 10003 reads
                // "TileButtonEffect.TileButton 10003 7" only while its Image takes raycasts and is
                // not gray.
                Kit.Label(button, () => !covered() && snap.CurrentPage == index && image.raycastTarget && image.color != Color.gray
                    ? $"TileButtonEffect.TileButton {board.key} {piece}" : null);
            }
            // Cover, Frame, Ribbon and Swap become children 2 to 5 of the board, the indices View
            // relies on.
            Kit.Image("Cover", boardObject.transform);
            Kit.Image("Frame", boardObject.transform);
            Kit.Image("Ribbon", boardObject.transform);
            // Swap starts hidden, gets no handler here, and is labelled only on the shown page.
            var swap = Kit.Button("Swap", boardObject.transform, null, null, false);
            Kit.Label(swap, () => !covered() && snap.CurrentPage == index ? "StageBoard.SwapButton" : null);
        }

        static GameObject Popup(Transform canvas)
        {
            var go = Kit.UI("StoryPopup", canvas, false);
            go.Add<Image>().color = new Color(0, 0, 0, 0);
            var board = Kit.UI("Board", go.transform).Rect();
            // The popup board starts 750 units below the centre, over a transparent image on the
            // popup root.
            board.anchoredPosition = new Vector2(0, -750);
            var popup = go.Add<StoryPopup>(("boardImage", board));
            // Title and body are public fields, set directly rather than by name.
            popup.titleText = Kit.Text("PopupTitle", board);
            popup.bodyText = Kit.Text("PopupBody", board);
            Kit.Button("Close", board, "StoryPopup.CloseButton", popup.CloseButton);
            return go;
        }

        // The shown board: its picture, or its pieces row by row (# solved piece, . open, * in progress, - no piece to play).
        static string View(RectTransform[] views, Image head, Image hand)
        {
            var view = views.FirstOrDefault(v => v.gameObject.activeInHierarchy);
            if (view == null) return "";
            var sb = new StringBuilder();
            // Only the shown page of the first active view is described; with none active the
            // result is empty.
            int page = view.GetComponent<HorizontalScrollSnap>().CurrentPage;
            var board = view.GetChild(0).GetChild(page).GetChild(1);
            sb.AppendLine($"  {head.sprite?.name}, page {page + 1} / {view.GetChild(0).childCount}, stage {board.GetComponent<StageBoard>().key}"
                + (board.childCount > 6 ? ", clear effect" : "") + (hand.gameObject.activeInHierarchy ? ", hand hint" : ""));
            // While the picture is up, the tiles are not listed.
            if (board.GetChild(0).gameObject.activeSelf)
            {
                sb.AppendLine("  picture");
                return sb.ToString();
            }
            var tiles = board.GetChild(1);
            // Row r lists tiles 5r to 5r + 4, so row 2 is tiles 10 to 14.
            for (int row = 0; row < 5; row++)
                sb.AppendLine("  " + string.Join(" ", Enumerable.Range(row * 5, 5).Select(tiles.GetChild).Select(Symbol)));
            return sb.ToString();
        }

        static string Symbol(Transform tile)
        {
            var image = tile.GetComponent<Image>();
            // Gray is tested first, so a gray tile reads "-" whatever its sprite; next, a missing
            // or empty-named sprite reads "#", and otherwise the InProgress child decides between
            // "*" and ".".
            if (image.color == Color.gray) return "-";
            if (string.IsNullOrEmpty(image.sprite?.name)) return "#";
            return tile.GetChild(0).gameObject.activeSelf ? "*" : ".";
        }
    }
}
