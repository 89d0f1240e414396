/*
 * Handles the release of a press on the picture board: a tap with no drag direction toggles one
 * cell, and a drag left, up, right or down fills or clears a straight run of cells that starts at
 * the cell where the press began. Cell state lives in the char array mapChecker, indexed row *
 * imageInfo.size + column, while the visible result is drawn into the board sprite's texture as
 * dpiMultiplier-square blocks of pixels. The answer image mapTexture2D decides whether a cell
 * should be filled. PlayerPrefs settings select life mode, where a wrong fill costs a life and
 * ends the stroke, and choose coloured or plain painting. After any branch the texture is applied,
 * CheckAnswer runs and, during play, mapChecker is written back to PlayerPrefs.
 */
using DG.Tweening;
using UnityEngine;

public partial class Ingame : MonoBehaviour
{
    #region Mouse Event

    /// <summary>
    /// posIndex is the board cell under the release point; an x or y of 100 or -100 marks a release
    /// off the board past that edge. mouseDirection and initialMousePosOnBoard must already hold
    /// the drag axis and the start cell. Drags take the fixed coordinate from the start cell and
    /// use posIndex only as the far end of the run. Example: cell (3,2) on a 10-wide board is
    /// mapChecker[23], and with dpiMultiplier 4 it is the 4x4 pixel block starting at (12,8).
    /// </summary>
    private void FillPixelOnKeyUp(Vector2 posIndex)
    {
        //마우스 이동 방향이 없고 보드 위에서 눌렀다가 때면 정상작동
        if (mouseDirection == MouseDirection.None
            && posIndex.x != 100
            && posIndex.x != -100
            && posIndex.y != 100
            && posIndex.y != -100)
        {
            // In life mode a tap on an empty cell is judged against the answer image at once, so a
            // wrong fill is marked on the spot and costs a life.
            if (PlayerPrefs.GetInt("LifeMode") == 1)
            {
                // Only an empty cell ('0') is filled here, and a filled cell ('1') is cleared by
                // the else-if below, so a tap toggles. Cells marked '3' match neither test and are
                // left alone.
                if (mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x].Equals('0'))
                {
                    // A cell counts as blank in the answer when its alpha equals
                    // imageInfo.blankAlphaValue or its whole colour equals
                    // imageInfo.blankColorValue; either test alone is enough.
                    if (mapTexture2D.GetPixel((int)posIndex.x, (int)posIndex.y).a == imageInfo.blankAlphaValue
                        || mapTexture2D.GetPixel((int)posIndex.x, (int)posIndex.y) == (Color)imageInfo.blankColorValue)
                    {
                        // SetPixels with a block size needs an array of dpiMultiplier *
                        // dpiMultiplier colours, so failTexture2D, every coloredPixels block,
                        // every oneColors entry and transparentColor must all have that length.
                        boardSpriteRenderer.sprite.texture.SetPixels((int)posIndex.x * dpiMultiplier, (int)posIndex.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, failTexture2D.GetPixels());
                        // A wrong fill becomes '3' rather than '1'. This keeps it out of later
                        // toggles and out of the erase passes, and each wrong cell lowers life by
                        // one.
                        mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x] = '3';
                        --life;
                    }
                    else 
                    {
                        // With MapColor set to 1 the cell is painted in a colour matched from the
                        // answer image; otherwise a plain block is used.
                        if (PlayerPrefs.GetInt("MapColor") == 1)
                        {
                            for (int i = 0; i < coloredPixels.Count; i++)
                            {
                                // Each coloredPixels entry is a group of pixel blocks for one
                                // colour. The element at index 435 of the group's first block is
                                // compared with the answer pixel, and the first group that matches
                                // is used.
                                if (coloredPixels[i][0][435] == mapTexture2D.GetPixel((int)posIndex.x, (int)posIndex.y))
                                {
                                    // Random.Range with int bounds excludes the upper bound, so
                                    // any block in the matching group may be drawn. If no group
                                    // matches, the texture stays as it was, but the cell is still
                                    // recorded as '1' below.
                                    boardSpriteRenderer.sprite.texture.SetPixels((int)posIndex.x * dpiMultiplier, (int)posIndex.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[i][Random.Range(0, coloredPixels[i].Count)]);
                                    break;
                                }
                            }
                        } else {
                            // The random index runs from 0 to 3, so oneColors must hold at least
                            // four blocks.
                            boardSpriteRenderer.sprite.texture.SetPixels((int)posIndex.x * dpiMultiplier, (int)posIndex.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                        }
                        // The cell is recorded as filled whether coloured or plain painting was
                        // used.
                        mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x] = '1';
                    }
                }
                else if (mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x].Equals('1'))
                {
                    // Clearing paints transparentColor over the block and returns the cell to '0'.
                    boardSpriteRenderer.sprite.texture.SetPixels((int)posIndex.x * dpiMultiplier, (int)posIndex.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                    mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x] = '0';
                }
            }
            else
            {
                // Outside life mode there is no penalty: any empty cell is filled, blank in the
                // answer or not, and a filled cell is cleared. Nothing here judges correctness.
                if (mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x].Equals('0'))
                {
                    if (PlayerPrefs.GetInt("MapColor") == 1)
                    {
                        // A cell that is blank in the answer has no colour to copy from
                        // mapTexture2D. Its colour is matched against nonLifeModeTexture2D
                        // instead, at the column of posIndex and the row where the press began.
                        if (mapTexture2D.GetPixel((int)posIndex.x, (int)posIndex.y).a == imageInfo.blankAlphaValue
                            || mapTexture2D.GetPixel((int)posIndex.x, (int)posIndex.y) == (Color)imageInfo.blankColorValue)
                        {
                            for (int i = 0; i < coloredPixels.Count; i++)
                            {
                                if (coloredPixels[i][0][435] == nonLifeModeTexture2D.GetPixel((int)posIndex.x, (int)initialMousePosOnBoard.y))
                                {
                                    boardSpriteRenderer.sprite.texture.SetPixels((int)posIndex.x * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[i][Random.Range(0, coloredPixels[i].Count)]);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A cell that has an answer colour is matched against mapTexture2D, as
                            // in life mode.
                            for (int i = 0; i < coloredPixels.Count; i++)
                            {
                                if (coloredPixels[i][0][435] == mapTexture2D.GetPixel((int)posIndex.x, (int)posIndex.y))
                                {
                                    boardSpriteRenderer.sprite.texture.SetPixels((int)posIndex.x * dpiMultiplier, (int)posIndex.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[i][Random.Range(0, coloredPixels[i].Count)]);
                                    break;
                                }
                            }
                        }
                    } else {
                        boardSpriteRenderer.sprite.texture.SetPixels((int)posIndex.x * dpiMultiplier, (int)posIndex.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                    }
                    // Each branch above ends with the cell recorded as filled, even a cell that is
                    // blank in the answer.
                    mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x] = '1';
                }
                else if (mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x].Equals('1'))
                {
                    boardSpriteRenderer.sprite.texture.SetPixels((int)posIndex.x * dpiMultiplier, (int)posIndex.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                    mapChecker[(int)posIndex.y * imageInfo.size + (int)posIndex.x] = '0';
                }
            }
        }
        else if (mouseDirection == MouseDirection.Left)
        {
            //라이프일 때 네모칸 채우기 -> 라이프가 깎이는 걸 체크하기 위해 일점일획대로 칸을 채운다.
            if (PlayerPrefs.GetInt("LifeMode") == 1)
            {
                // noBlank stays true only when the run holds no empty cell. In that case the
                // stroke erases the run instead of filling it.
                bool noBlank = true;

                // The run goes leftwards from the start column to the release column, and a
                // release off the left edge (x == -100) extends it to column 0. Starting at column
                // 5 and releasing off the left edge visits columns 5, 4, 3, 2, 1 and 0.
                for (int i = (int)initialMousePosOnBoard.x; i >= ((int)posIndex.x == -100 ? 0 : (int)posIndex.x); i--)
                {
                    // Cells already '1' or '3' are skipped, so a stroke only fills gaps and never
                    // repaints marked mistakes.
                    if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i].Equals('0'))
                    {
                        if (mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y).a == imageInfo.blankAlphaValue
                            || mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y) == (Color)imageInfo.blankColorValue)
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, failTexture2D.GetPixels());
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i] = '3';
                            --life;
                            noBlank = false;
                            // The break ends the stroke at the first wrong cell. With columns 5
                            // and 4 correct and column 3 blank in the answer, 5 and 4 become '1',
                            // 3 becomes '3' with one life lost, and columns 2 to 0 are left
                            // untouched. This is why cells are visited from the start cell
                            // outward.
                            break;
                        }
                        else
                        {
                            // Correct cells are painted as in a tap: from the matching colour
                            // group when MapColor is on, as a random plain block otherwise.
                            if (PlayerPrefs.GetInt("MapColor") == 1)
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            } else {
                                boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                            }
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i] = '1';
                            // Any fill, right or wrong, marks the run as having had an empty cell,
                            // so no erasing follows.
                            noBlank = false;
                        }
                    }
                }
                // This is reached only when every cell in the run was already '1' or '3'. The same
                // range is walked again and only '1' cells are cleared, so '3' marks survive the
                // erase.
                if (noBlank)
                {
                    for (int i = (int)initialMousePosOnBoard.x; i >= ((int)posIndex.x == -100 ? 0 : (int)posIndex.x); i--)
                    {
                        if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i].Equals('1'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i] = '0';
                        }
                    }
                }
            }
            else //Not life mode
            {
                // Outside life mode the same fill-or-erase rule holds, but there is no break:
                // every empty cell in the run is filled, whatever the answer says.
                bool noBlank = true;

                for (int i = (int)initialMousePosOnBoard.x; i >= ((int)posIndex.x == -100 ? 0 : (int)posIndex.x); i--)
                {
                    if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i].Equals('0'))
                    {
                        if (PlayerPrefs.GetInt("MapColor") == 1)
                        {
                            // Blank answer cells are matched against nonLifeModeTexture2D and
                            // other cells against mapTexture2D, both with the same index-435
                            // comparison.
                            if (mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y).a == imageInfo.blankAlphaValue
                                || mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y) == (Color)imageInfo.blankColorValue)
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == nonLifeModeTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            }
                        }
                        else {
                            boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                        }
                        
                        // This is set for every empty cell in the run. With MapColor on and no
                        // matching group, the block stays unpainted but the state still changes.
                        mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i] = '1';
                        noBlank = false;
                    }
                }
                // The run is erased only when it had no empty cells, as in life mode.
                if (noBlank)
                {
                    for (int i = (int)initialMousePosOnBoard.x; i >= ((int)posIndex.x == -100 ? 0 : (int)posIndex.x); i--)
                    {
                        if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i].Equals('1'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i] = '0';
                        }
                    }
                }
            }
        }
        else if (mouseDirection == MouseDirection.Up)
        {
            // Up walks toward higher row indices from the start row. A release past the top (y ==
            // 100) extends the run to the last row, imageInfo.size - 1.
            if (PlayerPrefs.GetInt("LifeMode") == 1)
            {
                bool noBlank = true;

                // The bound compares the int counter with the float posIndex.y directly, which
                // matches a cast for whole-number indices. On a 10-row board, starting at row 7
                // and releasing off the top visits rows 7, 8 and 9.
                for (int i = (int)initialMousePosOnBoard.y; i <= (posIndex.y == 100 ? imageInfo.size - 1 : posIndex.y); i++)
                {
                    // Here the column is fixed and the row varies, so the index steps by
                    // imageInfo.size. Rows 7 to 9 in column 2 of a 10-wide board are indices 72,
                    // 82 and 92.
                    if (mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('0'))
                    {
                        if (mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i).a == imageInfo.blankAlphaValue
                            || mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i) == (Color)imageInfo.blankColorValue)
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, failTexture2D.GetPixels());
                            mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x] = '3';
                            --life;
                            noBlank = false;
                            // As in the Left branch, the first blank answer cell ends the stroke,
                            // and rows beyond it keep their state.
                            break;
                        }
                        else
                        {
                            if (PlayerPrefs.GetInt("MapColor") == 1)
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            } else {
                                boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                            }
                            mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x] = '1';
                            noBlank = false;
                        }
                    }
                }
                // The erase pass walks the same rows and clears only '1' cells, and only when no
                // empty cell was found.
                if (noBlank)
                {
                    for (int i = (int)initialMousePosOnBoard.y; i <= (posIndex.y == 100 ? imageInfo.size - 1 : posIndex.y); i++)
                    {
                        if (mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('1'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x] = '0';
                        }
                    }
                }
            }
            else
            {
                // In a non-life Up drag, every empty cell in the column run is filled, and the run
                // is erased only if there was nothing to fill.
                bool noBlank = true;

                for (int i = (int)initialMousePosOnBoard.y; i <= (posIndex.y == 100 ? imageInfo.size - 1 : posIndex.y); i++)
                {
                    if (mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('0'))
                    {
                        if (PlayerPrefs.GetInt("MapColor") == 1)
                        {
                            // For blank answer cells the colour is matched in nonLifeModeTexture2D
                            // at this column and row.
                            if (mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i).a == imageInfo.blankAlphaValue
                                || mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i) == (Color)imageInfo.blankColorValue)
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == nonLifeModeTexture2D.GetPixel((int)initialMousePosOnBoard.x, i))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            }
                        } else {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                        }
                        mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x] = '1';
                        noBlank = false;
                    }
                }
                if (noBlank)
                {
                    for (int i = (int)initialMousePosOnBoard.y; i <= (posIndex.y == 100 ? imageInfo.size - 1 : posIndex.y); i++)
                    {
                        if (mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('1'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x] = '0';
                        }
                    }
                }
            }
        }
        else if (mouseDirection == MouseDirection.Right)
        {
            // Right mirrors Left toward higher columns. A release past the right edge (x == 100)
            // runs to column imageInfo.size - 1.
            if (PlayerPrefs.GetInt("LifeMode") == 1)
            {
                bool noBlank = true;

                // Example: on an 8-wide board, starting at column 6 and releasing past the right
                // edge visits columns 6 and 7, which are indices y*8+6 and y*8+7.
                for (int i = (int)initialMousePosOnBoard.x; i <= (posIndex.x == 100 ? imageInfo.size - 1 : (int)posIndex.x); i++)
                {
                    if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i].Equals('0'))
                    {
                        if (mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y).a == imageInfo.blankAlphaValue
                            || mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y) == (Color)imageInfo.blankColorValue)
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, failTexture2D.GetPixels());
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i] = '3';
                            --life;
                            noBlank = false;
                            // The stroke stops at the first wrong cell, and columns further right
                            // keep their state.
                            break;
                        }
                        else
                        {
                            if (PlayerPrefs.GetInt("MapColor") == 1)
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                            }
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i] = '1';
                            noBlank = false;
                        }
                    }
                }
                // This erase runs only when every cell from the start column to the end was
                // already '1' or '3'.
                if (noBlank)
                {
                    for (int i = (int)initialMousePosOnBoard.x; i <= (posIndex.x == 100 ? imageInfo.size - 1 : posIndex.x); i++)
                    {
                        if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i].Equals('1'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i] = '0';
                        }
                    }
                }
            }
            else
            {
                // In a non-life Right drag there is no break, so every empty cell to the right of
                // the start is filled.
                bool noBlank = true;

                for (int i = (int)initialMousePosOnBoard.x; i <= (posIndex.x == 100 ? imageInfo.size - 1 : posIndex.x); i++)
                {
                    if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i].Equals('0'))
                    {
                        if (PlayerPrefs.GetInt("MapColor") == 1)
                        {
                            if (mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y).a == imageInfo.blankAlphaValue
                                || mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y) == (Color)imageInfo.blankColorValue)
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == nonLifeModeTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == mapTexture2D.GetPixel(i, (int)initialMousePosOnBoard.y))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            }
                        } else {
                            boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                        }
                        mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i] = '1';
                        noBlank = false;
                    }
                }
                // The run is erased only when nothing in it was empty.
                if (noBlank)
                {
                    for (int i = (int)initialMousePosOnBoard.x; i <= (posIndex.x == 100 ? imageInfo.size - 1 : posIndex.x); i++)
                    {
                        if (mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i].Equals('1'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, (int)initialMousePosOnBoard.y * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[(int)initialMousePosOnBoard.y * imageInfo.size + i] = '0';
                        }
                    }
                }
            }
        }
        else if (mouseDirection == MouseDirection.Down)
        {
            // Down walks toward lower row indices from the start row. A release past the bottom (y
            // == -100) extends the run to row 0.
            if (PlayerPrefs.GetInt("LifeMode") == 1)
            {
                bool noBlank = true;

                // The life-mode fill must go downward from the start row because the break stops
                // the stroke at the wrong cell nearest the start.
                for (int i = (int)initialMousePosOnBoard.y; i >= (posIndex.y == -100 ? 0 : (int)posIndex.y); i--)
                {
                    if (mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('0'))
                    {
                        if (mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i).a == imageInfo.blankAlphaValue
                            || mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i) == (Color)imageInfo.blankColorValue)
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, failTexture2D.GetPixels());
                            mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x] = '3';
                            --life;
                            noBlank = false;
                            // Rows below the wrong cell are left untouched.
                            break;
                        }
                        else
                        {
                            if (PlayerPrefs.GetInt("MapColor") == 1)
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                            }
                            mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x] = '1';
                            noBlank = false;
                        }
                    }
                }
                if (noBlank)
                {
                    // This erase pass walks the same rows in ascending order. Order does not
                    // matter here because clearing never stops early.
                    for (int i = (int)posIndex.y == -100 ? 0 : (int)posIndex.y; i <= initialMousePosOnBoard.y; i++)
                    {
                        if (mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('1'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x] = '0';
                        }
                    }
                }
            }
            else
            {
                // In a non-life Down drag every empty cell in the run is filled, and the run is
                // erased only if there was nothing to fill.
                bool noBlank = true;

                // Without a break the visiting order has no effect. This fill walks upward from
                // the lower end to the start row and covers the same rows as the life-mode loop.
                for (int i = (int)posIndex.y == -100 ? 0 : (int)posIndex.y; i <= initialMousePosOnBoard.y; i++)
                {
                    if (mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('0'))
                    {
                        if (PlayerPrefs.GetInt("MapColor") == 1)
                        {
                            if (mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i).a == imageInfo.blankAlphaValue
                                || mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i) == (Color)imageInfo.blankColorValue)
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == nonLifeModeTexture2D.GetPixel((int)initialMousePosOnBoard.x, i))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < coloredPixels.Count; j++)
                                {
                                    if (coloredPixels[j][0][435] == mapTexture2D.GetPixel((int)initialMousePosOnBoard.x, i))
                                    {
                                        boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[j][Random.Range(0, coloredPixels[j].Count)]);
                                        break;
                                    }
                                }
                            }
                        } else {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                        }
                        mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x] = '1';
                        noBlank = false;
                    }
                }
                // The run is erased only when none of its cells was empty.
                if (noBlank)
                {
                    for (int i = (int)posIndex.y == -100 ? 0 : (int)posIndex.y; i <= initialMousePosOnBoard.y; i++)
                    {
                        if (mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x].Equals('1'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels((int)initialMousePosOnBoard.x * dpiMultiplier, i * dpiMultiplier, dpiMultiplier, dpiMultiplier, transparentColor);
                            mapChecker[i * imageInfo.size + (int)initialMousePosOnBoard.x] = '0';
                        }
                    }
                }
            }
        }

        // Apply uploads all the SetPixels changes above in one call; without it the board would
        // not show the new cells. It also runs when nothing changed, as for a tap released off the
        // board.
        boardSpriteRenderer.sprite.texture.Apply();

        // With ControlPad set to 0, the SpriteRenderer on the child at index 1 under each
        // horizontal and vertical number's parent has its tint reset to white after every release.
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

        // CheckAnswer is called only after mapChecker, the texture and life have all been updated
        // for this release.
        CheckAnswer();

        // A puzzle whose gridByCellCount is (1,1) is stored under imageKey alone. Otherwise each
        // grid is stored under imageKey plus "_" and gridIndex, e.g. imageKey_2 for grid 2.
        if (imageInfo.gridByCellCount.Equals(Vector2.one))
        {
            // Saving is skipped when isPlayingGame is false. The saved string holds one character
            // per cell, in the same row-major order as mapChecker.
            if (isPlayingGame)
            {
                PlayerPrefs.SetString(GameManager.Instance.imageKey, new string(mapChecker));
            }
        }
        else
        {
            if (isPlayingGame)
            {
                // Each grid index gets its own key, so saving one grid does not overwrite the
                // progress of another.
                PlayerPrefs.SetString(GameManager.Instance.imageKey + "_" + GameManager.Instance.gridIndex, new string(mapChecker));
            }
        }
    }

    #endregion
}
