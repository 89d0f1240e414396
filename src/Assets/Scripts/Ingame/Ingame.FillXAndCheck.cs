/*
 * Handles the player's marks on a grid puzzle board and checks them against a source image.
 * mapChecker holds one character per cell, indexed as y * imageInfo.size + x: '0' is empty, '1' is
 * filled, '2' is crossed and '3' is a wrong fill flagged in life mode. Each cell is drawn as a
 * dpiMultiplier-square block on the board sprite's texture. FillXOnKeyUp edits crosses and saves
 * progress, CheckRowAndColumn rebuilds or recolors the clue numbers, and CheckAnswer records a
 * clear and schedules OpenCompleteBoard, which may animate the picture through FillColor. A pixel
 * is blank when its alpha equals imageInfo.blankAlphaValue or its color equals
 * imageInfo.blankColorValue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public partial class Ingame : MonoBehaviour
{
    /// <summary>
    /// Applies a cross-mark edit when the pointer is released. A tap toggles one cell, and a drag
    /// edits the run of cells between initialMousePosOnBoard and posIndex along the drag direction.
    /// A posIndex coordinate of 100 or -100 marks a release past the board edge and is clamped to
    /// the last or first cell. Filled cells ('1') and failed cells ('3') are never changed here.
    /// </summary>
    void FillXOnKeyUp(Vector2 posIndex)
    {
        // Tap case, taken only when no drag direction was set and the release lies on the board.
        // An off-board release with no direction falls into the else branch but matches none of
        // its cases, so nothing is edited.
        if (mouseDirection == MouseDirection.None && posIndex.x != 100 && posIndex.x != -100 && posIndex.y != 100 && posIndex.y != -100)
        {
            // Toggles between empty and crossed. The dpi-by-dpi block at (x * dpi, y * dpi) is
            // overwritten with the cross image or transparentColor, so both color arrays need at
            // least dpiMultiplier squared entries.
            if (mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x].Equals('0'))
            {
                boardSpriteRenderer.sprite.texture.SetPixels((int)posIndex.x * dpiMultiplier, (int)posIndex.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, xTexture2D.GetPixels());
                mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x] = '2';
            }
            else if (mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x].Equals('2'))
            {
                boardSpriteRenderer.sprite.texture.SetPixels((int)posIndex.x * dpiMultiplier, (int)posIndex.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x] = '0';
            }
        }
        else
        {
            // All drag cases share one rule. If the swept run has no empty cell, every crossed
            // cell in it is cleared; otherwise every empty cell in it is crossed, so a drag over a
            // mixed run adds crosses rather than removing them. For example, with size 10, start
            // (3,5) and a Left release at x 1, cells 51 to 53 are examined. The pattern
            // '2','1','0' turns the '0' into '2', and '2','1','2' turns both '2' into '0'.
            if (mouseDirection == MouseDirection.Left)
            {
                // The first pass only looks for an empty cell and stops at the first one. Left
                // covers columns from the release (0 when it was -100) up to the start column, on
                // the start row.
                bool noBlank = true;
                for (int x = ((int)posIndex.x == -100 ? 0 : (int)posIndex.x); x <= initialMousePosOnBoard.x; x++)
                {
                    if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + x].Equals('0'))
                    {
                        noBlank = false;
                        break;
                    }
                }

                // The run is fully marked, so the drag acts as an eraser for crosses only.
                if (noBlank)
                {
                    for (int x = ((int)posIndex.x == -100 ? 0 : (int)posIndex.x); x <= initialMousePosOnBoard.x; x++)
                    {
                        if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + x].Equals('2'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + x] = '0';
                        }
                    }
                }
                else
                {
                    // At least one empty cell exists, so the drag crosses every empty cell and
                    // leaves existing crosses as they are.
                    for (int x = ((int)posIndex.x == -100 ? 0 : (int)posIndex.x); x <= initialMousePosOnBoard.x; x++)
                    {
                        if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + x].Equals('0'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, xTexture2D.GetPixels());
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + x] = '2';
                        }
                    }
                }
            }
            else if (mouseDirection == MouseDirection.Up)
            {
                bool noBlank = true;
                // Up runs from the start row toward increasing y, ending at the release row or at
                // size - 1 when the release was 100. It stays in the start column.
                for (int y = (int)initialMousePosOnBoard.y; y <= (posIndex.y == 100 ? imageInfo.size - 1 : posIndex.y); y++)
                {
                    if (mapChecker[y * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('0'))
                    {
                        noBlank = false;
                        break;
                    }
                }

                if (noBlank)
                {
                    for (int y = (int)initialMousePosOnBoard.y; y <= (posIndex.y == 100 ? imageInfo.size - 1 : posIndex.y); y++)
                    {
                        if (mapChecker[y * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('2'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[y * imageInfo.size + (int)initialMousePosOnBoard.x] = '0';
                        }
                    }
                }
                else
                {
                    for (int y = (int)initialMousePosOnBoard.y; y <= (posIndex.y == 100 ? imageInfo.size - 1 : posIndex.y); y++)
                    {
                        if (mapChecker[y * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('0'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, xTexture2D.GetPixels());
                            mapChecker[y * imageInfo.size + (int)initialMousePosOnBoard.x] = '2';
                        }
                    }
                }
            }
            else if (mouseDirection == MouseDirection.Right)
            {
                bool noBlank = true;
                // Right runs from the start column toward increasing x, ending at the release
                // column or at size - 1 when the release was 100.
                for (int x = (int)initialMousePosOnBoard.x; x <= (posIndex.x == 100 ? imageInfo.size - 1 : posIndex.x); x++)
                {
                    if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + x].Equals('0'))
                    {
                        noBlank = false;
                        break;
                    }
                }

                if (noBlank)
                {
                    for (int x = (int)initialMousePosOnBoard.x; x <= (posIndex.x == 100 ? imageInfo.size - 1 : posIndex.x); x++)
                    {
                        if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + x].Equals('2'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + x] = '0';
                        }
                    }
                }
                else
                {
                    for (int x = (int)initialMousePosOnBoard.x; x <= (posIndex.x == 100 ? imageInfo.size - 1 : posIndex.x); x++)
                    {
                        if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + x].Equals('0'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, xTexture2D.GetPixels());
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + x] = '2';
                        }
                    }
                }
            }
            else if (mouseDirection == MouseDirection.Down)
            {
                bool noBlank = true;
                // Down covers rows from the release row (0 when it was -100) up to the start row,
                // in the start column.
                for (int y = ((int)posIndex.y == -100 ? 0 : (int)posIndex.y); y <= initialMousePosOnBoard.y; y++)
                {
                    if (mapChecker[y * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('0'))
                    {
                        noBlank = false;
                        break;
                    }
                }

                if (noBlank)
                {
                    for (int y = ((int)posIndex.y == -100 ? 0 : (int)posIndex.y); y <= initialMousePosOnBoard.y; y++)
                    {
                        if (mapChecker[y * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('2'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[y * imageInfo.size + (int)initialMousePosOnBoard.x] = '0';
                        }
                    }
                }
                else
                {
                    for (int y = ((int)posIndex.y == -100 ? 0 : (int)posIndex.y); y <= initialMousePosOnBoard.y; y++)
                    {
                        if (mapChecker[y * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('0'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, xTexture2D.GetPixels());
                            mapChecker[y * imageInfo.size + (int)initialMousePosOnBoard.x] = '2';
                        }
                    }
                }
            }
        }

        // Uploads every SetPixels change above in one call; without Apply the edits stay
        // invisible.
        boardSpriteRenderer.sprite.texture.Apply();

        // With ControlPad set to 0, the second child of each clue number's parent gets its sprite
        // color reset to white after every edit.
        if (PlayerPrefs.GetInt("ControlPad") == 0)
        {
            for (int i = 0; i < horizontalNumbers.Count; i++)
            {
                horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
            }
            for (int i = 0; i < verticalNumbers.Count; i++)
            {
                verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
            }
        }

        // Progress is stored as the mapChecker string under imageKey for a whole image, or under
        // imageKey_gridIndex for one grid piece. Nothing is written while the fail or complete
        // panel is showing, so a finished or failed board is not saved back as progress.
        if (imageInfo.gridByCellCount.Equals(Vector2.one))
        {
            if (!fail.activeSelf && !complete.activeSelf) PlayerPrefs.SetString($"{Singleton<GameManager>.Instance.imageKey}", new string(mapChecker));
        }
        else
        {
            if (!fail.activeSelf && !complete.activeSelf) PlayerPrefs.SetString($"{Singleton<GameManager>.Instance.imageKey}_{Singleton<GameManager>.Instance.gridIndex}", new string(mapChecker));
        }
    }

    /// <summary>
    /// Recomputes the clue labels and line completion for every column, then every row, from
    /// mapTexture2D and mapChecker. With AutoCheck on, each label is regenerated from the image's
    /// runs of non-blank pixels, and a run is highlighted when the player's cells cover it exactly.
    /// With AutoCheck off, the existing numbers are kept and only their color changes: all are
    /// highlighted when the whole line is correct, and all are plain otherwise.
    /// </summary>
    void CheckRowAndColumn()
    {
        for (int x = 0; x < mapTexture2D.width; x++)
        {
            // pixelNums[0] holds the top y of the current run, pixelNums[1] its bottom y, and
            // count the run length so far.
            bool isComplete = true;
            int[] pixelNums = new int[2];
            int count = 0;

            if (PlayerPrefs.GetInt("AutoCheck") == 1)
            {
                verticalNumbers[x].text = string.Empty;
            }

            // Columns are read top to bottom, so numbers come out top first, one per text line.
            // For example, with height 8 and non-blank pixels at y 7, 6, 5 and 2, blank y 4 closes
            // a run with bottom 5 and adds 3. Blank y 1 then closes the run at 2 and adds 1,
            // giving "3\n1\n", which is later trimmed to "3\n1".
            for (int y = mapTexture2D.height - 1; y >= 0; y--)
            {
                if (mapTexture2D.GetPixel(x, y).a != imageInfo.blankAlphaValue && mapTexture2D.GetPixel(x, y) != imageInfo.blankColorValue)
                {
                    if (PlayerPrefs.GetInt("AutoCheck") == 1)
                    {
                        if (count == 0) pixelNums[0] = y;
                        count++;

                        // A run that reaches row 0 has no blank pixel below to close it, so it is
                        // closed here with bottom 0.
                        if (y == 0)
                        {
                            pixelNums[1] = y;

                            // The run is highlighted only if every cell in it is '1' and the cell
                            // just above is not '1'. There is no cell below row 0 to check.
                            bool isBold = true;

                            if (pixelNums[0] != mapTexture2D.height - 1)
                            {
                                if (mapChecker[(pixelNums[0] + 1) * imageInfo.size + x].Equals('1')) isBold = false;
                            }
                            for (int i = pixelNums[1]; i <= pixelNums[0]; i++)
                            {
                                if (!mapChecker[i * imageInfo.size + x].Equals('1')) isBold = false;
                            }

                            // The run length is top - bottom + 1, and each number ends with a
                            // newline that separates it from the next.
                            if (isBold) verticalNumbers[x].text += $"<Color=#56463CFF>{pixelNums[0] - pixelNums[1] + 1}</Color>\n";
                            else verticalNumbers[x].text += $"{pixelNums[0] - pixelNums[1] + 1}\n";
                        }
                    }

                    // The completion test runs whether AutoCheck is on or off. Every non-blank
                    // pixel needs a '1' cell, and every blank pixel a cell other than '1'.
                    // Indexing here uses mapTexture2D.width while labels use imageInfo.size, so
                    // both serve as the same row stride. With AutoCheck off, the first mismatch
                    // ends the scan, since no label is being built.
                    if (!mapChecker[y * mapTexture2D.width + x].Equals('1'))
                    {
                        isComplete = false;
                        if (PlayerPrefs.GetInt("AutoCheck") == 0) break;
                    }
                }
                else if (mapTexture2D.GetPixel(x, y).a == imageInfo.blankAlphaValue || mapTexture2D.GetPixel(x, y) == imageInfo.blankColorValue)
                {
                    if (PlayerPrefs.GetInt("AutoCheck") == 1)
                    {
                        if (count > 0)
                        {
                            // The blank pixel at y ends a run whose lowest non-blank pixel was y +
                            // 1.
                            pixelNums[1] = y + 1;

                            // A closed run is highlighted only when the cells just above and just
                            // below are not '1' and all its own cells are '1'. This keeps filled
                            // cells spilling past the run from counting as solved.
                            bool isBold = true;

                            if (pixelNums[0] != mapTexture2D.height - 1)
                            {
                                if (mapChecker[(pixelNums[0] + 1) * imageInfo.size + x].Equals('1')) isBold = false;
                            }
                            if (pixelNums[1] != 0)
                            {
                                if (mapChecker[(pixelNums[1] - 1) * imageInfo.size + x].Equals('1')) isBold = false;
                            }
                            for (int i = pixelNums[1]; i <= pixelNums[0]; i++)
                            {
                                if (!mapChecker[i * imageInfo.size + x].Equals('1')) isBold = false;
                            }

                            if (isBold) verticalNumbers[x].text += $"<Color=#56463CFF>{pixelNums[0] - pixelNums[1] + 1}</Color>\n";
                            else verticalNumbers[x].text += $"{pixelNums[0] - pixelNums[1] + 1}\n";
                        }

                        // Resets the count so that the next non-blank pixel starts a new run and
                        // records its own top.
                        count = 0;
                    }

                    if (mapChecker[y * mapTexture2D.width + x].Equals('1'))
                    {
                        isComplete = false;
                        if (PlayerPrefs.GetInt("AutoCheck") == 0) break;
                    }
                }
            }

            // A line with no runs shows a highlighted 0. Otherwise, with AutoCheck on, the
            // trailing newline left by the last number is removed.
            if (verticalNumbers[x].text.Length == 0) verticalNumbers[x].text += $"<Color=#56463CFF>0</Color>";
            else if (PlayerPrefs.GetInt("AutoCheck") == 1) verticalNumbers[x].text = verticalNumbers[x].text.Remove(verticalNumbers[x].text.Length - 1);

            if (isComplete)
            {
                // When AutoFill is on, a correct column gets every remaining empty cell over a
                // blank pixel crossed. The texture upload happens at the end of the method.
                if (PlayerPrefs.GetInt("AutoFill") == 1)
                {
                    for (int y = 0; y < mapTexture2D.height; y++)
                    {
                        if (mapTexture2D.GetPixel(x, y).a == imageInfo.blankAlphaValue || mapTexture2D.GetPixel(x, y) == imageInfo.blankColorValue)
                        {
                            if (mapChecker[y * imageInfo.size + x].Equals('0'))
                            {
                                boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, xTexture2D.GetPixels());
                                mapChecker[y * imageInfo.size + x] = '2';
                            }
                        }
                    }
                }

                // With AutoCheck off, the label is split on newlines, any color tags are stripped,
                // every number is rewrapped in the highlight color, and the final newline is
                // removed.
                if (PlayerPrefs.GetInt("AutoCheck") == 0)
                {
                    string[] checkNumbers = verticalNumbers[x].text.Split('\n');
                    verticalNumbers[x].text = string.Empty;
                    for (int i = 0; i < checkNumbers.Length; i++)
                    {
                        checkNumbers[i] = checkNumbers[i].Replace("<Color=#56463CFF>", string.Empty);
                        checkNumbers[i] = checkNumbers[i].Replace("</Color>", string.Empty);
                        verticalNumbers[x].text += $"<Color=#56463CFF>{checkNumbers[i]}</Color>\n";
                    }
                    verticalNumbers[x].text = verticalNumbers[x].text.Remove(verticalNumbers[x].text.Length - 1);
                }
            }
            else
            {
                // With AutoCheck off, the numbers of an incomplete column are stripped of color
                // tags and rejoined plain.
                if (PlayerPrefs.GetInt("AutoCheck") == 0)
                {
                    string[] checkNumbers = verticalNumbers[x].text.Split('\n');
                    verticalNumbers[x].text = string.Empty;
                    for (int i = 0; i < checkNumbers.Length; i++)
                    {
                        checkNumbers[i] = checkNumbers[i].Replace("<Color=#56463CFF>", string.Empty);
                        checkNumbers[i] = checkNumbers[i].Replace("</Color>", string.Empty);
                        verticalNumbers[x].text += $"{checkNumbers[i]}\n";
                    }
                    verticalNumbers[x].text = verticalNumbers[x].text.Remove(verticalNumbers[x].text.Length - 1);
                }
            }
        }

        // Rows follow the same steps, scanned left to right with numbers separated by spaces. Here
        // pixelNums[0] is the run's left x and pixelNums[1] its right x.
        for (int y = 0; y < mapTexture2D.height; y++)
        {
            bool isComplete = true;
            int[] pixelNums = new int[2];
            int count = 0;

            if (PlayerPrefs.GetInt("AutoCheck") == 1)
            {
                horizontalNumbers[y].text = string.Empty;
            }

            for (int x = 0; x < mapTexture2D.width; x++)
            {
                if (mapTexture2D.GetPixel(x, y).a != imageInfo.blankAlphaValue && mapTexture2D.GetPixel(x, y) != imageInfo.blankColorValue)
                {
                    if (PlayerPrefs.GetInt("AutoCheck") == 1)
                    {
                        if (count == 0) pixelNums[0] = x;
                        count++;

                        // A run that reaches the right edge is closed at width - 1, so only its
                        // left neighbor needs checking.
                        if (x == mapTexture2D.width - 1)
                        {
                            pixelNums[1] = x;

                            bool isBold = true;

                            if (pixelNums[0] != 0)
                            {
                                if (mapChecker[y * imageInfo.size + (pixelNums[0] - 1)].Equals('1')) isBold = false;
                            }
                            for (int i = pixelNums[0]; i <= pixelNums[1]; i++)
                            {
                                if (!mapChecker[y * imageInfo.size + i].Equals('1')) isBold = false;
                            }

                            if (isBold) horizontalNumbers[y].text += $"<Color=#56463CFF>{pixelNums[1] - pixelNums[0] + 1}</Color> ";
                            else horizontalNumbers[y].text += $"{pixelNums[1] - pixelNums[0] + 1} ";
                        }
                    }

                    if (!mapChecker[y * mapTexture2D.width + x].Equals('1'))
                    {
                        isComplete = false;
                        if (PlayerPrefs.GetInt("AutoCheck") == 0) break;
                    }
                }
                else if (mapTexture2D.GetPixel(x, y).a == imageInfo.blankAlphaValue || mapTexture2D.GetPixel(x, y) == imageInfo.blankColorValue)
                {
                    if (PlayerPrefs.GetInt("AutoCheck") == 1)
                    {
                        if (count > 0)
                        {
                            // The blank pixel at x closes a run whose rightmost non-blank pixel
                            // was x - 1. Both the left and right neighbors must not be '1' for a
                            // highlight.
                            pixelNums[1] = x - 1;

                            bool isBold = true;

                            if (pixelNums[0] != 0)
                            {
                                if (mapChecker[y * imageInfo.size + pixelNums[0] - 1].Equals('1')) isBold = false;
                            }
                            if (pixelNums[1] != imageInfo.size - 1)
                            {
                                if (mapChecker[y * imageInfo.size + pixelNums[1] + 1].Equals('1')) isBold = false;
                            }
                            for (int i = pixelNums[0]; i <= pixelNums[1]; i++)
                            {
                                if (!mapChecker[y * imageInfo.size + i].Equals('1')) isBold = false;
                            }

                            if (isBold) horizontalNumbers[y].text += $"<Color=#56463CFF>{pixelNums[1] - pixelNums[0] + 1}</Color> ";
                            else horizontalNumbers[y].text += $"{pixelNums[1] - pixelNums[0] + 1} ";
                        }

                        count = 0;
                    }

                    if (mapChecker[y * mapTexture2D.width + x].Equals('1'))
                    {
                        isComplete = false;
                        if (PlayerPrefs.GetInt("AutoCheck") == 0) break;
                    }
                }
            }

            // As for columns, an empty label becomes a highlighted 0, and with AutoCheck on the
            // trailing space is removed.
            if (horizontalNumbers[y].text.Length == 0) horizontalNumbers[y].text += $"<Color=#56463CFF>0</Color>";
            else if (PlayerPrefs.GetInt("AutoCheck") == 1) horizontalNumbers[y].text = horizontalNumbers[y].text.Remove(horizontalNumbers[y].text.Length - 1);

            if (isComplete)
            {
                if (PlayerPrefs.GetInt("AutoFill") == 1)
                {
                    for (int x = 0; x < mapTexture2D.width; x++)
                    {
                        if (mapTexture2D.GetPixel(x, y).a == imageInfo.blankAlphaValue || mapTexture2D.GetPixel(x, y) == imageInfo.blankColorValue)
                        {
                            if (mapChecker[y * imageInfo.size + x].Equals('0'))
                            {
                                boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, xTexture2D.GetPixels());
                                mapChecker[y * imageInfo.size + x] = '2';
                            }
                        }
                    }
                }

                if (PlayerPrefs.GetInt("AutoCheck") == 0)
                {
                    // The label is split on spaces, stripped of tags and rewrapped with every
                    // number highlighted, then the final space is dropped.
                    string[] checkNumbers = horizontalNumbers[y].text.Split(' ');
                    horizontalNumbers[y].text = string.Empty;
                    for (int i = 0; i < checkNumbers.Length; i++)
                    {
                        checkNumbers[i] = checkNumbers[i].Replace("<Color=#56463CFF>", string.Empty);
                        checkNumbers[i] = checkNumbers[i].Replace("</Color>", string.Empty);
                        horizontalNumbers[y].text += $"<Color=#56463CFF>{checkNumbers[i]}</Color> ";
                    }
                    horizontalNumbers[y].text = horizontalNumbers[y].text.Remove(horizontalNumbers[y].text.Length - 1);
                }
            }
            else
            {
                // An incomplete row with AutoCheck off shows all its numbers plain.
                if (PlayerPrefs.GetInt("AutoCheck") == 0)
                {
                    string[] checkNumbers = horizontalNumbers[y].text.Split(' ');
                    horizontalNumbers[y].text = string.Empty;
                    for (int i = 0; i < checkNumbers.Length; i++)
                    {
                        checkNumbers[i] = checkNumbers[i].Replace("<Color=#56463CFF>", string.Empty);
                        checkNumbers[i] = checkNumbers[i].Replace("</Color>", string.Empty);
                        horizontalNumbers[y].text += $"{checkNumbers[i]} ";
                    }
                    horizontalNumbers[y].text = horizontalNumbers[y].text.Remove(horizontalNumbers[y].text.Length - 1);
                }
            }
        }

        // Uploads any crosses added by AutoFill in either loop.
        boardSpriteRenderer.sprite.texture.Apply();
    }

    /// <summary>
    /// Compares the whole board with the image and, on a full match, records the clear and
    /// schedules the completion panel. With LifeMode on, each '1' cell over a blank pixel becomes
    /// '3', is drawn with failTexture2D and costs one life. Because it no longer reads '1', that
    /// cell is penalized only once across calls. With LifeMode off, the first mismatch ends that
    /// column's scan, but the other columns are still visited.
    /// </summary>
    void CheckAnswer()
    {
        bool isComplete = true;

        for (int x = 0; x < mapTexture2D.width; x++)
        {
            for (int y = 0; y < mapTexture2D.height; y++)
            {
                if (mapTexture2D.GetPixel(x, y).a == imageInfo.blankAlphaValue || mapTexture2D.GetPixel(x, y) == imageInfo.blankColorValue)
                {
                    if (mapChecker[y * imageInfo.size + x].Equals('1'))
                    {
                        isComplete = false;

                        if (PlayerPrefs.GetInt("LifeMode") == 1)
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, failTexture2D.GetPixels());
                            mapChecker[y * imageInfo.size + x] = '3';
                            life--;
                        }
                        else break;
                    }
                }
                else if (mapTexture2D.GetPixel(x, y).a != imageInfo.blankAlphaValue || mapTexture2D.GetPixel(x, y) != imageInfo.blankColorValue)
                {
                    // Reached for non-blank pixels, which need a '1' cell. With LifeMode on,
                    // scanning continues so that every wrong blank-pixel cell gets marked.
                    if (!mapChecker[y * imageInfo.size + x].Equals('1'))
                    {
                        isComplete = false;
                        if (PlayerPrefs.GetInt("LifeMode") == 0) break;
                    }
                }
            }
        }

        // Only the LifeMode path draws failure blocks, so the texture is uploaded only in that
        // mode.
        if (PlayerPrefs.GetInt("LifeMode") == 1)
        {
            boardSpriteRenderer.sprite.texture.Apply();
        }

        if (isComplete)
        {
            // In the HowTo scene only the saved progress key is removed and no clear flag is set.
            // The hidden-group check and the save below still run.
            if (SceneManager.GetActiveScene().name.Equals("HowTo")) PlayerPrefs.DeleteKey(Singleton<GameManager>.Instance.imageKey);
            else if (imageInfo.gridByCellCount == Vector2.one)
            {
                // For a whole image, saved progress is dropped. On the first clear only, isClear
                // becomes "1" and imageKey is queued in clearKeys, so repeat clears add no
                // duplicate key.
                if (PlayerPrefs.HasKey(Singleton<GameManager>.Instance.imageKey))
                {
                    PlayerPrefs.DeleteKey(Singleton<GameManager>.Instance.imageKey);
                }

                if (Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].isClear.Equals("0"))
                {
                    Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].isClear = "1";
                    Singleton<GameManager>.Instance.clearKeys.Add(Singleton<GameManager>.Instance.imageKey);
                }
            }
            else
            {
                // For a grid piece, the piece's progress key is dropped, and the piece is flagged
                // and queued under imageKey_gridIndex the first time it is cleared.
                if (PlayerPrefs.HasKey($"{Singleton<GameManager>.Instance.imageKey}_{Singleton<GameManager>.Instance.gridIndex}"))
                {
                    PlayerPrefs.DeleteKey($"{Singleton<GameManager>.Instance.imageKey}_{Singleton<GameManager>.Instance.gridIndex}");
                }

                if (Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision[Singleton<GameManager>.Instance.gridIndex].Equals("0"))
                {
                    Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision[Singleton<GameManager>.Instance.gridIndex] = "1";
                    Singleton<GameManager>.Instance.clearKeys.Add($"{Singleton<GameManager>.Instance.imageKey}_{Singleton<GameManager>.Instance.gridIndex}");
                }

                // The whole image counts as cleared once no completeDivision entry is "0". It is
                // then flagged and queued once, as for a whole-image clear.
                bool isClear = true;

                for (int i = 0; i < Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision.Count; i++)
                {
                    if (Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision[i].Equals("0")) isClear = false;
                }
                if (isClear && Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].isClear.Equals("0"))
                {
                    Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].isClear = "1";
                    Singleton<GameManager>.Instance.clearKeys.Add(Singleton<GameManager>.Instance.imageKey);
                }
            }

            // Walks the first 36 entries of bigImageInfoContainer in enumeration order as three
            // consecutive groups of twelve. If every image in any group is cleared, isHiddenOpen
            // becomes "1". MoveNext's result is not checked, so the container needs at least 36
            // entries.
            IEnumerator<KeyValuePair<string, ImageInfo>> iterator = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer.GetEnumerator();
            for (int i = 0; i < 3; i++)
            {
                bool isClear = true;
                for (int j = 0; j < 12; j++)
                {
                    iterator.MoveNext();
                    if (Singleton<UserDatabase>.Instance.userData.mapData[iterator.Current.Key].isClear.Equals("0")) isClear = false;
                }
                if (isClear) Singleton<UserDatabase>.Instance.userData.isHiddenOpen = "1";
            }

            // Persists the clear flags and the hidden flag set above.
            Singleton<UserDatabase>.Instance.SaveUserData();

            // Play stops and the back button becomes usable. Invoke finds OpenCompleteBoard by
            // name after one second, so renaming that method breaks this call.
            isPlayingGame = false;
            uiBack.interactable = true;
            Invoke("OpenCompleteBoard", 1);
        }
    }

    /// <summary>
    /// With MapColor at 0, the colored picture is revealed before the complete panel appears; any
    /// other value shows the panel at once.
    /// </summary>
    void OpenCompleteBoard()
    {
        if (PlayerPrefs.GetInt("MapColor") == 0)
        {
            StartCoroutine(FillColor());
        }
        else complete.SetActive(true);
    }

    /// <summary>
    /// Colors the solved picture one row per frame. Each non-blank pixel's cell is painted with a
    /// block from the coloredPixels group whose first block has that pixel's color at index 435.
    /// Pixels with no matching group keep their current block.
    /// </summary>
    IEnumerator FillColor()
    {
        // Rows go from the top down, matching the top-first order of the column clues.
        for (int y = mapTexture2D.height - 1; y >= 0; y--)
        {
            for (int x = 0; x < mapTexture2D.width; x++)
            {
                if (mapTexture2D.GetPixel(x, y).a != imageInfo.blankAlphaValue && mapTexture2D.GetPixel(x, y) != imageInfo.blankColorValue)
                {
                    for (int i = 0; i < coloredPixels.Count; i++)
                    {
                        if (coloredPixels[i][0][435] == mapTexture2D.GetPixel(x, y))
                        {
                            // Random.Range with integer bounds excludes the upper one, so any
                            // block index from 0 to Count - 1 can be chosen.
                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[i][Random.Range(0, coloredPixels[i].Count)]);
                            break;
                        }
                    }
                }
            }
            boardSpriteRenderer.sprite.texture.Apply();
            // Uploading and yielding after each row shows the fill progressively, and the complete
            // panel opens only after the last row.
            yield return null;
        }

        complete.SetActive(true);
    }

    /// <summary>
    /// Shows the fail panel. While it is active, FillXOnKeyUp stops saving progress.
    /// </summary>
    void OpenFailBoard()
    {
        fail.SetActive(true);
    }
}
