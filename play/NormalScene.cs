// Builds the Normal scene: the stage list of one size (10/15/20), its pages of picture slots and the piece popup.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Play
{
    /// <summary>
    /// Builds the Normal scene from ImageInfoManager's normal picture data: one hidden scroll view
    /// per board size, a shared page list, the piece popup and a text view of what is shown.
    /// </summary>
    public static class NormalScene
    {
        // The slot sprites' piece-grid tokens, in the order of Normal's onButtonSprites / offButtonSprites.
        static readonly string[] Tokens = { "1X1", "1X2", "1X3", "2X1", "2X2", "2X3", "3X1", "3X2" };
        /// <summary>
        /// Six tiles cover the largest grids in Tokens, 2X3 and 3X2.
        /// </summary>
        const int MaxPieces = 6;

        /// <summary>
        /// Twelve page images, Page 1 to Page 12; StoryScene builds its page list here too.
        /// </summary>
        public static Transform PageList(Transform parent)
        {
            var list = Kit.UI("PageList", parent).transform;
            for (int i = 0; i < 12; i++) Kit.Image("Page " + (i + 1), list);
            return list.transform;
        }

        public static void Build()
        {
            var scaler = Kit.Canvas(out var uiCamera);
            var canvas = scaler.transform;
            var normal = canvas.gameObject.AddComponent<Normal>();
            var stagePos = Kit.Obj("StagePos").transform;
            stagePos.position = new Vector3(0, 0.3f, 0);
            var sizeText = Kit.Text("SizeText", canvas, "10 X 10");
            var prev = Kit.Button("Prev", canvas, "Prev");
            var next = Kit.Button("Next", canvas, "Next");
            // covered reads popup when it is called, not when it is made, so labels may call it
            // only after popup is assigned further down.
            GameObject popup = null;
            Func<bool> covered = () => popup.activeSelf;
            // on[i] and off[i] are the sprites for Tokens[i]; only on reaches the slots built
            // here.
            var on = Tokens.Select(t => Kit.Blank("NormalStage_on_" + t)).ToArray();
            var off = Tokens.Select(t => Kit.Blank("NormalStage_off_" + t)).ToArray();

            // Keys group by thousands into sizes: key "2015" gives 2, and 2 * 5 + 5 = 15, so
            // groups 1, 2 and 3 become the 10, 15 and 20 views, in the container's order of first
            // appearance.
            var views = ImageInfoManager.Instance.normalImageInfoContainer.GroupBy(e => int.Parse(e.Key) / 1000)
                .Select(size => ScrollView(canvas, size.Key * 5 + 5, size.ToList(), on, prev, next, covered)).ToArray();

            var pageList = PageList(canvas);
            popup = Popup(canvas);
            // CardEffect is made with no parent and given to Host.MakePrefab.
            var cardEffect = Kit.Image("CardEffect", null).gameObject;
            Host.MakePrefab(cardEffect);
            var back = Kit.Button("Back", canvas, "UIManager.BackButton", normal.BackButton);
            // While the popup is up these labels return null, so the buttons under it take no
            // press.
            foreach (var (button, label) in new[] { (prev, "Prev"), (next, "Next"), (back, "UIManager.BackButton") })
                Kit.Label(button, () => covered() ? null : label);

            foreach (var (field, value) in new (string, object)[]
            {
                ("uiCanvasScaler", scaler), ("topUserInterfases", new RectTransform[0]), ("uiCamera", uiCamera),
                ("StageScrollView", views), ("pageList", pageList), ("prevButton", prev), ("nextButton", next),
                ("onButtonSprites", on), ("offButtonSprites", off), ("popup", popup), ("cardEffect", cardEffect),
                ("sizeText", sizeText), ("backDecoSprites", Kit.Blanks("NormalBackDeco", 3)), ("stagePos", stagePos)
            })
                Kit.Set(normal, field, value);

            Game.SceneViews["Normal"] = () => View(views, popup);
        }

        // One size's scroll view: a page per group of keys with the same key / 10, each a deco image and its slots.
        static RectTransform ScrollView(Transform canvas, int size, List<KeyValuePair<string, ImageInfo>> stages,
            Sprite[] on, Button prev, Button next, Func<bool> covered)
        {
            var view = Kit.UI($"StageScrollView {size}", canvas, false);
            view.Add<HorizontalScrollSnap>(("PrevButton", prev.gameObject), ("NextButton", next.gameObject));
            var pages = Kit.UI("Pages", view.transform).transform;
            // Keys with the same key / 10 share a page: "1012" and "1019" both give 101, while
            // "1020" starts the next page.
            foreach (var group in stages.GroupBy(e => int.Parse(e.Key) / 10))
            {
                var page = Kit.UI("Page " + (pages.childCount + 1), pages).transform;
                Kit.Image("Deco", page);
                foreach (var stage in group)
                {
                    Vector2 grid = stage.Value.gridByCellCount;
                    // Default float formatting turns (2, 3) into "2X3", index 5; every grid must
                    // be one of Tokens, since IndexOf gives -1 otherwise and the lookup throws. A
                    // 1 x 1 grid makes the slot isOne.
                    Slot(page, on[Array.IndexOf(Tokens, $"{grid.x}X{grid.y}")], grid == Vector2.one, covered);
                }
            }
            return view.Rect();
        }

        // A picture slot: 0 picture, 1 name, 2 in-progress mark, then the "n / m" text of a cut picture.
        // The popup's backdrop covers the list: nothing under it takes a press while it is up.
        static void Slot(Transform page, Sprite sprite, bool isOne, Func<bool> covered)
        {
            // Deco is the page's first child, so the first slot is named "Stage 1".
            var go = Kit.UI("Stage " + page.childCount, page);
            go.Add<Image>().sprite = sprite;
            Kit.Image("Picture", go.transform);
            Kit.Text("Name", go.transform);
            Kit.Image("InProgress", go.transform, null, false);
            var content = go.Add<Content>(("isOne", isOne));
            // Only a cut picture gets the Pieces text, as child 3.
            if (!isOne) content.completeDivisionText = Kit.Text("Pieces", go.transform);
            var button = go.Add<Button>();
            button.onClick.AddListener(content.ContentButton);
            // The label reads content.key each time it is asked, so it follows whatever key the
            // Content holds then.
            Kit.Label(button, () => covered() ? null : "Content.ContentButton " + content.key);
        }

        // The piece popup: board / grid / tiles, so a tile's parent.parent.parent is the Popup.
        static GameObject Popup(Transform canvas)
        {
            var go = Kit.UI("Popup", canvas, false);
            // covered tests this root's activeSelf; its transparent image is the backdrop.
            go.Add<Image>().color = new Color(0, 0, 0, 0);
            var popup = go.Add<Popup>();
            var board = Kit.UI("Board", go.transform).transform;
            board.localScale = Vector3.zero;
            var grid = Kit.UI("Grid", board);
            grid.Add<GridLayoutGroup>();
            // TileEffect and TileCover sit on the popup root beside Board, one pair shared by all
            // tiles.
            var eff = Kit.Image("TileEffect", go.transform, null, false).gameObject;
            var cover = Kit.Image("TileCover", go.transform, null, false).gameObject;
            for (int i = 0; i < MaxPieces; i++)
            {
                var tile = Kit.UI("Tile " + i, grid.transform);
                tile.Add<Image>();
                // Each tile's children are 0 InProgress and 1 Skin, the indices View reads.
                Kit.Image("InProgress", tile.transform, null, false);
                Kit.Image("Skin", tile.transform);
                var button = tile.Add<Button>();
                tile.Add<NormalTileButtonEffect>(("eff", eff), ("coverImage", cover));
                // A copy per pass, because the for variable is shared: without it every label
                // would end in 6.
                int index = i;
                // Tile labels skip covered, since the tiles are on the popup itself.
                Kit.Label(button, () => "NormalTileButtonEffect.TileButton " + index);
            }
            Kit.Set(popup, "board", board);
            Kit.Set(popup, "grid", grid.transform);
            Kit.Set(popup, "completeDivisionText", Kit.Text("PopupPieces", board));
            Kit.Button("Close", board, "Popup.CloseButton", popup.CloseButton);
            return go;
        }

        // Which slots show their picture, the in-progress mark or the new-clear effect; the popup's pieces.
        static string View(RectTransform[] views, GameObject popup)
        {
            var sb = new StringBuilder();
            // Only the first view active in the hierarchy is described; with none, the result is
            // empty and the popup is not reported either.
            var view = views.FirstOrDefault(v => v.gameObject.activeInHierarchy);
            if (view == null) return "";
            var pages = view.GetChild(0);
            // CurrentPage counts from 0, so the first page shows as "page 1".
            sb.AppendLine($"  showing page {view.GetComponent<HorizontalScrollSnap>().CurrentPage + 1} of {pages.childCount}");
            for (int p = 0; p < pages.childCount; p++)
            {
                // Deco and inactive children are skipped; a child with no Content prints as
                // "clear-effect", and a slot prints its key with picture or blank from child 0 and
                // in-progress from child 2.
                var slots = Enumerable.Range(0, pages.GetChild(p).childCount).Select(pages.GetChild(p).GetChild)
                    .Where(t => t.gameObject.activeInHierarchy && t.name != "Deco")
                    .Select(t => t.GetComponent<Content>() is Content c
                        ? c.key + (t.GetChild(0).gameObject.activeSelf ? " picture" : " blank") + (t.GetChild(2).gameObject.activeSelf ? " in-progress" : "")
                        : "clear-effect");
                sb.AppendLine($"  page {p + 1}: " + string.Join(" | ", slots));
            }
            if (popup.activeInHierarchy)
            {
                // Board is the popup root's first child and Grid is the board's first, which
                // reaches the tiles.
                var grid = popup.transform.GetChild(0).GetChild(0);
                // A tile whose sprite is missing or has an empty name counts as showing the
                // picture; any named sprite counts as blank.
                var tiles = Enumerable.Range(0, grid.childCount).Select(grid.GetChild).Where(t => t.gameObject.activeSelf)
                    .Select(t => t.GetSiblingIndex() + (string.IsNullOrEmpty(t.GetComponent<Image>().sprite?.name) ? " picture" : " blank")
                        + (t.GetChild(1).gameObject.activeSelf ? " skin" : "") + (t.GetChild(0).gameObject.activeSelf ? " in-progress" : ""));
                sb.AppendLine($"  popup {popup.GetComponent<Popup>().key} pieces: " + string.Join(" | ", tiles));
            }
            return sb.ToString();
        }
    }
}
