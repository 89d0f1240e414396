// The Ingame (and HowTo) screen as text: the board read from what is drawn, the hints as the tags hold them,
// and what else is up; the screen point of a board cell for `cell`; and the control pad's pointer trigger.
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    public static class IngameView
    {
        /// <summary>
        /// Each board cell is 30 by 30 texture pixels, so a 300-pixel-wide texture is read as a
        /// 10x10 board.
        /// </summary>
        const int CellPixels = 30;

        public static void Show(Ingame ingame)
        {
            // Reads a non-public instance field of Ingame by name. For a name Ingame lacks,
            // GetField returns null and Show throws.
            T Field<T>(string name) => (T)typeof(Ingame).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ingame);
            var boardSprite = Field<SpriteRenderer>("boardSpriteRenderer");
            var board = Field<Transform>("board");
            var horizontalFocus = Field<SpriteRenderer>("horizontalFocusLineSpriteRenderer");
            var verticalFocus = Field<SpriteRenderer>("verticalFocusLineSpriteRenderer");
            var controlPad = Field<RectTransform>("controlPad");
            var areaCount = Field<Transform>("areaCount").gameObject;
            var penCancel = Field<GameObject>("penCancel");
            var magnifier = Field<Camera>("magnifyCamera");
            var configBackground = Field<RectTransform>("configBackground");
            var zoomTuto = Field<GameObject>("zoomTuto");
            var complete = Field<GameObject>("complete");
            var fail = Field<GameObject>("fail");

            string View()
            {
                // Until the board sprite is set, the view shows only "(loading)" and none of the
                // panels below.
                if (boardSprite.sprite == null) return "  (loading)\n";
                var sb = new StringBuilder();
                var texture = boardSprite.sprite.texture;
                int size = texture.width / CellPixels;
                var rows = Tags(board, "RowHint");
                var columns = Tags(board, "ColumnHint");
                // Zoom is the board sprite's x scale, and it is printed only when it is not
                // exactly 1.
                float zoom = boardSprite.transform.localScale.x;
                sb.AppendLine($"  board {size}x{size}" + (zoom != 1 ? $", zoom {zoom.ToString("0.00", CultureInfo.InvariantCulture)}x" : ""));
                for (int row = 0; row < size; row++)
                {
                    // Texture rows count from the bottom, so the first printed row reads y = size
                    // - 1. On a 10x10 board, row 0 is texture row 9, and its hint is the RowHint
                    // child at index 9.
                    int y = size - 1 - row;
                    var cells = new string(Enumerable.Range(0, size).Select(x => Mark(texture, x, y)).ToArray());
                    sb.AppendLine($"  {cells}  {Hint(rows[y])}");
                }
                // Column hints are matched the same way, taking the col-th ColumnHint child in
                // child order.
                for (int col = 0; col < size; col++) sb.AppendLine($"  col {col}: {Hint(columns[col])}");
                var guides = Tags(board, "GuideNumber").Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<TextMesh>().text).ToArray();
                if (guides.Length > 0) sb.AppendLine("  guide numbers: " + string.Join(" ", guides));
                // The focus cell comes from the vertical line's x and the horizontal line's y, and
                // is printed only while the horizontal line is enabled.
                if (horizontalFocus.enabled) sb.AppendLine("  focus: " + CellAt(boardSprite, size, verticalFocus.transform.position.x, horizontalFocus.transform.position.y));
                if (controlPad.gameObject.activeSelf) sb.AppendLine("  control pad on the " + (controlPad.anchoredPosition.x < 0 ? "left" : "right"));
                if (areaCount.activeSelf) sb.AppendLine("  area count: " + areaCount.transform.GetChild(0).GetComponent<TextMesh>().text);
                if (penCancel.activeSelf) sb.AppendLine("  pen cancel shown");
                if (magnifier.gameObject.activeSelf) sb.AppendLine("  magnifier over " + CellAt(boardSprite, size, magnifier.transform.position.x, magnifier.transform.position.y));
                // IngameScene places ConfigBackground at y 400, so options count as open only once
                // it has moved below 200.
                if (configBackground.anchoredPosition.y < 200) sb.AppendLine("  options open");
                if (zoomTuto.activeSelf) sb.AppendLine("  zoom tutorial step " + zoomTuto.GetComponent<Animator>().GetInteger("Step"));
                if (complete.activeSelf)
                {
                    var picture = complete.transform.Find("WhiteImage").GetChild(0).GetComponent<Image>();
                    // The picture's texture name and size are trimmed together, and fillAmount
                    // shows as a percent: 0.5 prints "50%".
                    sb.AppendLine("  complete panel up" + (picture.sprite == null ? "" :
                        $": picture {(picture.sprite.texture.name + " " + picture.sprite.rect.width + "x" + picture.sprite.rect.height).Trim()}, shown {picture.fillAmount * 100:0}%"));
                }
                if (fail.activeSelf) sb.AppendLine("  fail panel up");
                return sb.ToString();
            }

            Game.SceneViews["Ingame"] = View;
            Game.SceneViews["HowTo"] = View;
            // Gives the screen point of a cell's centre, with row 0 at the top. With the board
            // spanning 0 to 4.5 on both axes and size 10, del is 0.45 and cell (0, 0) is at world
            // (0.225, 4.275) before Camera.main projects it.
            Kit.Cell = (col, row) =>
            {
                if (boardSprite.sprite == null) return "no board yet";
                int size = boardSprite.sprite.texture.width / CellPixels;
                var bounds = boardSprite.bounds;
                float del = bounds.size.x / size;
                var point = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x + del * (col + 0.5f), bounds.max.y - del * (row + 0.5f)));
                return string.Format(CultureInfo.InvariantCulture, "{0:0} {1:0}", point.x, point.y);
            };
        }

        static Transform[] Tags(Transform board, string name) =>
            Enumerable.Range(0, board.childCount).Select(board.GetChild).Where(t => t.name == name).ToArray();

        // Filled cells are opaque; an X or a fail mark is a thin cross, the fail one red.
        static char Mark(Texture2D texture, int x, int y)
        {
            var pixels = texture.GetPixels(x * CellPixels, y * CellPixels, CellPixels, CellPixels);
            int opaque = pixels.Count(p => p.a > 0);
            // A cell counts as filled when more than half of its 900 pixels, so over 450, are
            // opaque.
            if (opaque > pixels.Length / 2) return '#';
            // A strongly red opaque pixel marks a fail cross. It is checked before the plain X, so
            // a red cross does not read as 'x'.
            if (pixels.Any(p => p.a > 0 && p.r > 0.8f && p.g < 0.2f)) return '!';
            return opaque > 0 ? 'x' : '.';
        }

        /// <summary>
        /// Numbers inside colour tags come out between asterisks, e.g.
        /// "&lt;Color=...&gt;3&lt;/Color&gt;" reads "*3*". A tag counts as under a mask when its
        /// Numbers child is inactive.
        /// </summary>
        static string Hint(Transform tag)
        {
            var numbers = tag.GetChild(0);
            if (!numbers.gameObject.activeSelf) return "(under mask)";
            var point = Camera.main.WorldToScreenPoint(tag.position);
            if (point.x < 0 || point.y < 0 || point.x > Screen.width || point.y > Screen.height) return "(off screen)";
            // A bold number is wrapped in colour tags.
            return string.Join(" ", numbers.GetComponent<TextMesh>().text.Split(' ', '\n')
                .Select(n => n.Contains("<Color=") ? "*" + Regex.Replace(n, "</?Color[^>]*>", "") + "*" : n));
        }

        static string CellAt(SpriteRenderer boardSprite, int size, float x, float y)
        {
            var bounds = boardSprite.bounds;
            float del = bounds.size.x / size;
            // This is the inverse of Kit.Cell. With del 0.45, a point 0.3 right of and 4.3 above
            // the bottom-left corner gives col floor(0.67) = 0 and row 9 - floor(9.56) = 0; points
            // off the board give values outside 0 to size - 1.
            int col = (int)System.Math.Floor((x - bounds.min.x) / del), row = size - 1 - (int)System.Math.Floor((y - bounds.min.y) / del);
            return $"col {col} row {row}";
        }
    }

    // What Unity's EventTrigger does for the control pad keys: pointer down and up call the actions the scene gives.
    public class PointerTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Game's pointer command calls these handlers on the object itself, so a pad key's down
        /// and up run the scene's actions directly.
        /// </summary>
        public UnityAction down, up;
        public void OnPointerDown(PointerEventData eventData) => down();
        public void OnPointerUp(PointerEventData eventData) => up();
    }
}
