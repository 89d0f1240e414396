/*
 * Builds and restores a picture-puzzle board from one square cell of a source image.
 * LoadMapTexture cuts the cell into an answer texture and prepares the per-color pixel blocks and
 * the cell-state array. SetBoard then creates the transparent board sprite, positions it, writes
 * the row and column clue numbers, and crosses out fully blank lines. LoadPlay replays a saved
 * cell-state string onto that sprite, and DrawLine traces the grid over the sprite's bounds. The
 * order matters: LoadMapTexture fills mapTexture2D, coloredPixels, oneColors and mapChecker, which
 * the others read, and SetBoard creates the texture that LoadPlay and DrawLine depend on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

using Random = UnityEngine.Random;

public partial class Ingame : MonoBehaviour
{
    /// <summary>
    /// Restores a saved board by reading a string of one state character per cell: '1' filled, '2'
    /// crossed, '3' failed. Any other character, such as the '0' LoadMapTexture fills in, is left
    /// untouched. Each cell is painted as a dpiMultiplier by dpiMultiplier block on the board
    /// sprite's texture. It needs SetBoard to have created that texture and LoadMapTexture to have
    /// built coloredPixels and oneColors. Nothing happens if no save key exists.
    /// </summary>
    private void LoadPlay()
    {
        // Load, draw currently solved image
        if (imageInfo.gridByCellCount.Equals(Vector2.one))
        {
            // A single-cell image (gridByCellCount of 1×1) is saved under the bare imageKey.
            // Multi-cell images append "_" and gridIndex so each cell keeps its own progress.
            if (PlayerPrefs.HasKey(Singleton<GameManager>.Instance.imageKey))
            {
                // Check if this image has data to load
                mapChecker = PlayerPrefs.GetString(Singleton<GameManager>.Instance.imageKey).ToCharArray();
                // The saved string is indexed row-major as y * size + x, with y counting from the
                // texture's bottom row. For example, with size 10, cell (3, 2) reads character 23.
                for (int y = 0; y < mapTexture2D.height; y++)
                {
                    for (int x = 0; x < mapTexture2D.width; x++)
                    {
                        // If there is data
                        if (mapChecker[y * imageInfo.size + x].Equals('1'))
                        {
                            // Mark current pixel
                            if (PlayerPrefs.GetInt("MapColor") == 1)
                            {
                                // If player checked option of coloring pixels
                                if (PlayerPrefs.GetInt("LifeMode") == 1)
                                {
                                    // If player is in life mode
                                    for (int i = 0; i < coloredPixels.Count; i++)
                                    {
                                        // Draw sprite, use color of answer map
                                        if (coloredPixels[i][0][435] == mapTexture2D.GetPixel(x, y))
                                        {
                                            // Finds the coloredPixels entry whose reference pixel
                                            // matches the answer color, then paints one of its
                                            // pattern variants at random. The block is left
                                            // unpainted if no entry matches.
                                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[i][UnityEngine.Random.Range(0, coloredPixels[i].Count)]);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // If player is not in life mode
                                    for (int i = 0; i < coloredPixels.Count; i++)
                                    {
                                        // Draw sprite, use color of applied non life mode map
                                        if (coloredPixels[i][0][435] == nonLifeModeTexture2D.GetPixel(x, y))
                                        {
                                            // In non-life mode the colors come from
                                            // nonLifeModeTexture2D, where blank answer pixels
                                            // already hold a random palette color. A cell filled
                                            // there by mistake still finds a match.
                                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[i][UnityEngine.Random.Range(0, coloredPixels[i].Count)]);
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With per-cell coloring off, every filled cell gets one of the
                                // fixed-color pattern blocks. Random.Range with int arguments
                                // excludes the upper bound, so indices 0 to 3 are picked.
                                boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                            }
                        }
                        else if (mapChecker[y * imageInfo.size + x].Equals('2'))
                        {
                            // Crossed cells copy the whole X texture, so its pixel count must
                            // cover a dpiMultiplier-square block.
                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, xTexture2D.GetPixels());
                        }
                        else if (mapChecker[y * imageInfo.size + x].Equals('3'))
                        {
                            // Each saved failure costs one life again, so life drops by the number
                            // of '3' characters in the string.
                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, failTexture2D.GetPixels());
                            life--;
                        }
                    }
                }
                // SetPixels changes are only uploaded to the GPU by Apply. It runs once after the
                // loop rather than per cell.
                boardSpriteRenderer.sprite.texture.Apply();
                // Runs CheckAnswer, then CheckRowAndColumn, on the restored mapChecker.
                CheckAnswer();
                CheckRowAndColumn();
            }
        }
        else
        {
            // Same restore loop as the single-cell branch, but keyed per grid cell.
            if (PlayerPrefs.HasKey(Singleton<GameManager>.Instance.imageKey + "_" + Singleton<GameManager>.Instance.gridIndex))
            {
                // Check if this image has data to load
                mapChecker = PlayerPrefs.GetString(Singleton<GameManager>.Instance.imageKey + "_" + Singleton<GameManager>.Instance.gridIndex).ToCharArray();
                for (int y = 0; y < mapTexture2D.height; y++)
                {
                    for (int x = 0; x < mapTexture2D.width; x++)
                    {
                        // If there is data
                        if (mapChecker[y * imageInfo.size + x].Equals('1'))
                        {
                            // Mark current pixel
                            if (PlayerPrefs.GetInt("MapColor") == 1)
                            {
                                // If player checked option of coloring pixels
                                if (PlayerPrefs.GetInt("LifeMode") == 1)
                                {
                                    // If player is in life mode
                                    for (int i = 0; i < coloredPixels.Count; i++)
                                    {
                                        // Draw sprite, use color of answer map
                                        if (coloredPixels[i][0][435] == mapTexture2D.GetPixel(x, y))
                                        {
                                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[i][UnityEngine.Random.Range(0, coloredPixels[i].Count)]);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // If player is not in life mode
                                    for (int i = 0; i < coloredPixels.Count; i++)
                                    {
                                        // Draw sprite, use color of applied non life mode map
                                        if (coloredPixels[i][0][435] == nonLifeModeTexture2D.GetPixel(x, y))
                                        {
                                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[i][UnityEngine.Random.Range(0, coloredPixels[i].Count)]);
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[Random.Range(0, 4)]);
                            }
                        }
                        else if (mapChecker[y * imageInfo.size + x].Equals('2'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, xTexture2D.GetPixels());
                        }
                        else if (mapChecker[y * imageInfo.size + x].Equals('3'))
                        {
                            boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, failTexture2D.GetPixels());
                            life--;
                        }
                    }
                }
                boardSpriteRenderer.sprite.texture.Apply();
                CheckAnswer();
                CheckRowAndColumn();
            }
        }
    }

    /// <summary>
    /// Prepares the answer data for the current grid cell. It also prepares the pattern blocks used
    /// to paint filled cells, and resets the cell-state array. It must run before SetBoard and
    /// LoadPlay, which read mapTexture2D, coloredPixels, oneColors and mapChecker.
    /// </summary>
    private void LoadMapTexture()
    {
        // Create answer map from imageInfo, fill blank pixels of non life mode map with random colors
        mapTexture2D = new Texture2D(imageInfo.size, imageInfo.size);
        // Two copies of the same cell are kept. mapTexture2D stays as the exact answer, while
        // nonLifeModeTexture2D later has its blank pixels recolored.
        nonLifeModeTexture2D = new Texture2D(imageInfo.size, imageInfo.size);

        // Loads PixelPattern1 to PixelPattern4 from Resources. Each call appends to
        // patternTexture2D and does not clear it first.
        for (int i = 1; i <= 4; i++)
        {
            patternTexture2D.Add(Resources.Load<Texture2D>("PixelPattern" + i));
        }
         
        // Cuts the cell out of the source sprite. x is the column times size; y counts from the
        // bottom because texture rows start at the bottom while gridIndex counts rows from the
        // top. For example, with 2 columns, size 10 and height 20, gridIndex 3 gives x = 10 and y
        // = 20 - (1 + 1) * 10 = 0, the bottom-right cell.
        mapTexture2D.SetPixels(imageInfo.sprite.texture.GetPixels(Singleton<GameManager>.Instance.gridIndex % (int)imageInfo.gridByCellCount.x * imageInfo.size,
            imageInfo.height - (Singleton<GameManager>.Instance.gridIndex / (int)imageInfo.gridByCellCount.x + 1) * imageInfo.size,
            imageInfo.size, imageInfo.size));
        nonLifeModeTexture2D.SetPixels(imageInfo.sprite.texture.GetPixels(Singleton<GameManager>.Instance.gridIndex % (int)imageInfo.gridByCellCount.x * imageInfo.size,
            imageInfo.height - (Singleton<GameManager>.Instance.gridIndex / (int)imageInfo.gridByCellCount.x + 1) * imageInfo.size,
            imageInfo.size, imageInfo.size));
        mapTexture2D.Apply();
        nonLifeModeTexture2D.Apply();

        // Builds one coloredPixels entry per distinct non-blank color. A pixel counts as blank if
        // its alpha equals blankAlphaValue or its whole color equals blankColorValue.
        for (int x = 0; x < mapTexture2D.width; x++)
        {
            for (int y = 0; y < mapTexture2D.height; y++)
            {
                bool isDuplicated = false;
                // if this pixel is not 'blank pixel'
                if (mapTexture2D.GetPixel(x, y).a != imageInfo.blankAlphaValue && mapTexture2D.GetPixel(x, y) != imageInfo.blankColorValue)
                {
                    // Check if there's already same color pixel
                    for (int i = 0; i < coloredPixels.Count; i++)
                    {
                        // Colors are compared through element 435 of each entry's first variant.
                        // That is the same element LoadPlay and the non-life recoloring read back,
                        // so a color is only ever added once.
                        if (coloredPixels[i][0][435] == mapTexture2D.GetPixel(x, y))
                        {
                            isDuplicated = true;
                            break;
                        }
                    }
                    // If there's no duplicated color
                    if (!isDuplicated)
                    {
                        // The entry holds one dpiMultiplier-squared block per pattern texture, all
                        // based on the same color.
                        List<Color[]> tempColors = new List<Color[]>();
                        // Make 4 maps, which have same color but each pixel have different pattern
                        for (int i = 0; i < patternTexture2D.Count; i++)
                        {
                            Color[] tempColor = new Color[dpiMultiplier * dpiMultiplier];
                            for (int j = 0; j < tempColor.Length; j++)
                            {
                                // Block index j maps to pattern pixel (j % dpiMultiplier, j /
                                // dpiMultiplier), filling the block row by row from its
                                // bottom-left.
                                if (patternTexture2D[i].GetPixel(j % dpiMultiplier, j / dpiMultiplier).a == 0)
                                {
                                    tempColor[j] = mapTexture2D.GetPixel(x, y);
                                }
                                else
                                {
                                    // Where the pattern has alpha, the cell color is blended
                                    // toward the pattern pixel by that alpha. The result is then
                                    // forced opaque so the board never shows through.
                                    Color colTemp = Color.Lerp(mapTexture2D.GetPixel(x, y), patternTexture2D[i].GetPixel(j % dpiMultiplier, j / dpiMultiplier), patternTexture2D[i].GetPixel(j % dpiMultiplier, j / dpiMultiplier).a);
                                    colTemp.a = 1;
                                    tempColor[j] = colTemp;
                                }
                            }
                            tempColors.Add(tempColor);
                        }
                        coloredPixels.Add(tempColors);
                    }
                }
            }
        }
        // Replaces every blank pixel of the non-life copy with a random palette color. In that
        // mode any filled cell can then be painted, even one that is blank in the answer.
        for (int x = 0; x < nonLifeModeTexture2D.width; x++)
        {
            for (int y = 0; y < nonLifeModeTexture2D.height; y++)
            {
                // if this pixel is 'blank pixel'
                if (nonLifeModeTexture2D.GetPixel(x, y).a == imageInfo.blankAlphaValue || nonLifeModeTexture2D.GetPixel(x, y) == imageInfo.blankColorValue)
                {
                    nonLifeModeTexture2D.SetPixel(x, y, coloredPixels[UnityEngine.Random.Range(0, coloredPixels.Count)][0][435]);
                }
            }
        }
        nonLifeModeTexture2D.Apply();
        // One fully transparent dpiMultiplier-square block.
        transparentColor = new Color[dpiMultiplier * dpiMultiplier];
        for (int i = 0; i < dpiMultiplier * dpiMultiplier; i++)
        {
            transparentColor[i] = new Color(0, 0, 0, 0);
        }
        // Builds the single-color pattern blocks used when per-cell coloring is off. They use the
        // same blending as the colored entries, but with one fixed base color.
        for (int i = 0; i < patternTexture2D.Count; i++)
        {
            Color[] tempColor = new Color[dpiMultiplier * dpiMultiplier];
            for (int j = 0; j < tempColor.Length; j++)
            {
                if (patternTexture2D[i].GetPixel(j % dpiMultiplier, j / dpiMultiplier).a == 0)
                {
                    tempColor[j] = new Color32(67, 55, 42, 255);
                }
                else
                {
                    Color colTemp = Color.Lerp(new Color32(67, 55, 42, 255), patternTexture2D[i].GetPixel(j % dpiMultiplier, j / dpiMultiplier), patternTexture2D[i].GetPixel(j % dpiMultiplier, j / dpiMultiplier).a);
                    colTemp.a = 1;
                    tempColor[j] = colTemp;
                }
            }
            oneColors.Add(tempColor);
        }

        // Every cell starts as '0', meaning no recorded state. SetBoard later marks blank lines
        // '2', and LoadPlay may replace the array with saved data.
        mapChecker = new char[imageInfo.width * imageInfo.height];
        for (int i = 0; i < mapChecker.Length; i++)
        {
            mapChecker[i] = '0';
        }
    }


    /// <summary>
    /// Sets up five LineRenderers over the board sprite's current bounds: thin lines between all
    /// cells, thick lines every five cells, and a closed outline. Widths scale with the main
    /// camera's orthographic size relative to standardCameraSize, so lines keep their on-screen
    /// thickness when the camera zooms.
    /// </summary>
    void DrawLine()
    {
        // Draw normal line
        horizontalLine.GetComponent<LineRenderer>().widthMultiplier = 1.5f / lineWidthMultiplier * (Camera.main.orthographicSize / standardCameraSize);
        horizontalLine.GetComponent<LineRenderer>().positionCount = (imageInfo.size + 1) * 2;
        // A single LineRenderer draws all size + 1 lines. The two endpoints of every other line
        // are written in reverse so the path zigzags: it runs left to right, steps up along the
        // edge, then runs right to left. This avoids diagonal strokes across the board.
        for (int i = 0; i < imageInfo.size + 1; i++)
        {
            if (i % 2 == 0)
            {
                horizontalLine.GetComponent<LineRenderer>().SetPosition(i * 2, new Vector3(boardSpriteRenderer.bounds.min.x, boardSpriteRenderer.bounds.min.y + i * ((boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size)));
                horizontalLine.GetComponent<LineRenderer>().SetPosition(i * 2 + 1, new Vector3(boardSpriteRenderer.bounds.max.x, boardSpriteRenderer.bounds.min.y + i * ((boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size)));
            }
            else
            {
                horizontalLine.GetComponent<LineRenderer>().SetPosition(i * 2 + 1, new Vector3(boardSpriteRenderer.bounds.min.x, boardSpriteRenderer.bounds.min.y + i * ((boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size)));
                horizontalLine.GetComponent<LineRenderer>().SetPosition(i * 2, new Vector3(boardSpriteRenderer.bounds.max.x, boardSpriteRenderer.bounds.min.y + i * ((boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size)));
            }
        }
        // Draw thick lines
        horizontalThickLine.GetComponent<LineRenderer>().widthMultiplier = 2f / lineWidthMultiplier * (Camera.main.orthographicSize / standardCameraSize);
        // Thick lines sit only on interior multiples of five cells. For example, size 15 gives 15
        // / 5 - 1 = 2 lines, at cells 5 and 10, while size 10 gives one line at cell 5.
        horizontalThickLine.GetComponent<LineRenderer>().positionCount = (imageInfo.size / 5 - 1) * 2;
        for (int i = 0; i < imageInfo.size / 5 - 1; i++)
        {
            if (i % 2 == 0)
            {
                horizontalThickLine.GetComponent<LineRenderer>().SetPosition(i * 2, new Vector3(boardSpriteRenderer.bounds.min.x, boardSpriteRenderer.bounds.min.y + (i + 1) * 5 * ((boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size)));
                horizontalThickLine.GetComponent<LineRenderer>().SetPosition(i * 2 + 1, new Vector3(boardSpriteRenderer.bounds.max.x, boardSpriteRenderer.bounds.min.y + (i + 1) * 5 * ((boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size)));
            }
            else
            {
                horizontalThickLine.GetComponent<LineRenderer>().SetPosition(i * 2 + 1, new Vector3(boardSpriteRenderer.bounds.min.x, boardSpriteRenderer.bounds.min.y + (i + 1) * 5 * ((boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size)));
                horizontalThickLine.GetComponent<LineRenderer>().SetPosition(i * 2, new Vector3(boardSpriteRenderer.bounds.max.x, boardSpriteRenderer.bounds.min.y + (i + 1) * 5 * ((boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size)));
            }
        }


        verticalLine.GetComponent<LineRenderer>().widthMultiplier = 1.5f / lineWidthMultiplier * (Camera.main.orthographicSize / standardCameraSize);
        verticalLine.GetComponent<LineRenderer>().positionCount = (imageInfo.size + 1) * 2;
        // Vertical lines follow the same zigzag, alternating between bottom-to-top and
        // top-to-bottom.
        for (int i = 0; i < imageInfo.size + 1; i++)
        {
            if (i % 2 == 0)
            {
                verticalLine.GetComponent<LineRenderer>().SetPosition(i * 2, new Vector3(boardSpriteRenderer.bounds.min.x + i * ((boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size), boardSpriteRenderer.bounds.min.y));
                verticalLine.GetComponent<LineRenderer>().SetPosition(i * 2 + 1, new Vector3(boardSpriteRenderer.bounds.min.x + i * ((boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size), boardSpriteRenderer.bounds.max.y));
            }
            else
            {
                verticalLine.GetComponent<LineRenderer>().SetPosition(i * 2 + 1, new Vector3(boardSpriteRenderer.bounds.min.x + i * ((boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size), boardSpriteRenderer.bounds.min.y));
                verticalLine.GetComponent<LineRenderer>().SetPosition(i * 2, new Vector3(boardSpriteRenderer.bounds.min.x + i * ((boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size), boardSpriteRenderer.bounds.max.y));
            }
        }
        verticalThickLine.GetComponent<LineRenderer>().widthMultiplier = 2f / lineWidthMultiplier * (Camera.main.orthographicSize / standardCameraSize);
        verticalThickLine.GetComponent<LineRenderer>().positionCount = (imageInfo.size / 5 - 1) * 2;
        for (int i = 0; i < imageInfo.size / 5 - 1; i++)
        {
            if (i % 2 == 0)
            {
                verticalThickLine.GetComponent<LineRenderer>().SetPosition(i * 2, new Vector3(boardSpriteRenderer.bounds.min.x + (i + 1) * 5 * ((boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size), boardSpriteRenderer.bounds.min.y));
                verticalThickLine.GetComponent<LineRenderer>().SetPosition(i * 2 + 1, new Vector3(boardSpriteRenderer.bounds.min.x + (i + 1) * 5 * ((boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size), boardSpriteRenderer.bounds.max.y));
            }
            else
            {
                verticalThickLine.GetComponent<LineRenderer>().SetPosition(i * 2 + 1, new Vector3(boardSpriteRenderer.bounds.min.x + (i + 1) * 5 * ((boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size), boardSpriteRenderer.bounds.min.y));
                verticalThickLine.GetComponent<LineRenderer>().SetPosition(i * 2, new Vector3(boardSpriteRenderer.bounds.min.x + (i + 1) * 5 * ((boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size), boardSpriteRenderer.bounds.max.y));
            }
        }
        // The outline repeats its first corner as a fifth point so the rectangle closes.
        outLine.GetComponent<LineRenderer>().widthMultiplier = 2f / lineWidthMultiplier * (Camera.main.orthographicSize / standardCameraSize);
        outLine.GetComponent<LineRenderer>().positionCount = 5;
        outLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(boardSpriteRenderer.bounds.min.x, boardSpriteRenderer.bounds.min.y));
        outLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(boardSpriteRenderer.bounds.min.x, boardSpriteRenderer.bounds.max.y));
        outLine.GetComponent<LineRenderer>().SetPosition(2, new Vector3(boardSpriteRenderer.bounds.max.x, boardSpriteRenderer.bounds.max.y));
        outLine.GetComponent<LineRenderer>().SetPosition(3, new Vector3(boardSpriteRenderer.bounds.max.x, boardSpriteRenderer.bounds.min.y));
        outLine.GetComponent<LineRenderer>().SetPosition(4, new Vector3(boardSpriteRenderer.bounds.min.x, boardSpriteRenderer.bounds.min.y));
    }

    /// <summary>
    /// Creates the empty board sprite, sizes and places it, and builds one clue tag per row and per
    /// column from the answer texture. Rows and columns with no filled pixels get a "0" clue and
    /// all their cells crossed out on the board. It needs LoadMapTexture to have run first.
    /// </summary>
    void SetBoard()
    {
        // Set board 
        board.gameObject.SetActive(true);
        // The board texture is size * dpiMultiplier pixels square, so each puzzle cell is a
        // dpiMultiplier-square block. It starts fully transparent.
        Texture2D boardTexture2D = new Texture2D(imageInfo.size * dpiMultiplier, imageInfo.size * dpiMultiplier);
        boardTexture2D.filterMode = FilterMode.Bilinear;
        for (int x = 0; x < boardTexture2D.width; x++)
        {
            for (int y = 0; y < boardTexture2D.height; y++)
            {
                boardTexture2D.SetPixel(x, y, new Color(0, 0, 0, 0));
            }
        }
        boardTexture2D.Apply();

        // Pixels-per-unit is chosen so the sprite's width in world units equals 0.8 of the visible
        // camera width. That width is orthographicSize * aspect * 2.
        boardSpriteRenderer.sprite = Sprite.Create(boardTexture2D, new Rect(0, 0, imageInfo.size * dpiMultiplier, imageInfo.size * dpiMultiplier), new Vector2(0.5f, 0.5f), imageInfo.size * dpiMultiplier / (Camera.main.orthographicSize * ((float)Screen.width / (float)Screen.height) * 2 * 0.8f));
        // Frame and back board scale with the sprite's world width, which is its pixel width
        // divided by pixelsPerUnit, divided by 5.2.
        boardFrame.localScale = new Vector3((imageInfo.size * dpiMultiplier) / (boardSpriteRenderer.sprite.pixelsPerUnit * 5.2f), (imageInfo.size * dpiMultiplier) / (boardSpriteRenderer.sprite.pixelsPerUnit * 5.2f), 1);
        backBoard.localScale = new Vector3((imageInfo.size * dpiMultiplier) / (boardSpriteRenderer.sprite.pixelsPerUnit * 5.2f), (imageInfo.size * dpiMultiplier) / (boardSpriteRenderer.sprite.pixelsPerUnit * 5.2f), 1);
        // Moves the sprite onto the UI anchor before delX and delY are read, because both come
        // from the sprite's bounds.
        ResetBoardPos();

        // World-space width and height of one cell.
        delX = (boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size;
        delY = (boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size;

        // Make horizontal tags
        for (int y = 0; y < imageInfo.size; y++)
        {
            // Each row tag sits at the board's left edge, vertically centred on its row. Rows are
            // counted from the bottom.
            GameObject tempHorizontalTag = Instantiate(horizontalTag, board);
            tempHorizontalTag.transform.localPosition = new Vector3(boardSpriteRenderer.bounds.min.x, boardSpriteRenderer.bounds.min.y + delY * 0.5f + y * delY, 0);
            if (imageInfo.size == 10)
            {
                tempHorizontalTag.transform.localScale = new Vector3(delY * 2 * 0.6f, delY * 2 * 0.6f, 1);
            }
            else
            {
                tempHorizontalTag.transform.localScale = new Vector3(delY * 2 * 0.9f, delY * 2 * 0.9f, 1);
            }

            // Scans the row left to right, collecting lengths of consecutive filled pixels. Each
            // run is written with a trailing space when a blank pixel ends it. For example,
            // filled, filled, blank, filled, blank gives "2 1 " before the trim below.
            int runLength = 0;
            for (int x = 0; x < mapTexture2D.width; x++)
            {
                if (mapTexture2D.GetPixel(x, y).a == imageInfo.blankAlphaValue || mapTexture2D.GetPixel(x, y) == imageInfo.blankColorValue)
                {
                    if (runLength > 0)
                    {
                        tempHorizontalTag.transform.GetChild(0).GetComponent<TextMesh>().text += runLength.ToString() + " ";
                    }
                    runLength = 0;
                }
                else
                {
                    runLength++;
                }
            }
            // If the row ended on a blank pixel, the last run already has a trailing space, which
            // is trimmed. If it ended filled, the final run is still pending and is appended
            // without a separator.
            if (runLength == 0)
            {
                if (tempHorizontalTag.transform.GetChild(0).GetComponent<TextMesh>().text.Length > 0)
                {
                    // If the row/column is not blank row/column
                    tempHorizontalTag.transform.GetChild(0).GetComponent<TextMesh>().text = tempHorizontalTag.transform.GetChild(0).GetComponent<TextMesh>().text.Remove(tempHorizontalTag.transform.GetChild(0).GetComponent<TextMesh>().text.Length - 1);
                }
                else
                {
                    // If the row/column is blank
                    tempHorizontalTag.transform.GetChild(0).GetComponent<TextMesh>().text += "<Color=#56463CFF>0</Color>";
                    // A blank row is crossed out in full on the board texture and recorded as '2'
                    // in mapChecker.
                    for (int x = 0; x < mapTexture2D.width; x++)
                    {
                        boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, xTexture2D.GetPixels());
                        mapChecker[y * imageInfo.size + x] = '2';
                    }
                }
            }
            else
            {
                tempHorizontalTag.transform.GetChild(0).GetComponent<TextMesh>().text += runLength.ToString();
            }
            horizontalNumbers.Add(tempHorizontalTag.transform.GetChild(0).GetComponent<TextMesh>());
        }
        // Make vertical tags
        for (int x = 0; x < imageInfo.size; x++)
        {
            GameObject tempVerticalTag = Instantiate(verticalTag, board);
            tempVerticalTag.transform.localPosition = new Vector3(boardSpriteRenderer.bounds.min.x + delX * 0.5f + x * delX, boardSpriteRenderer.bounds.max.y, 0);
            if (imageInfo.size == 10)
            {
                tempVerticalTag.transform.localScale = new Vector3(delX * 2 * 0.6f, delX * 2 * 0.6f, 1);
            }
            else
            {
                tempVerticalTag.transform.localScale = new Vector3(delX * 2 * 0.9f, delX * 2 * 0.9f, 1);
            }

            // Columns are scanned from the top row down so the clue reads top to bottom. Runs are
            // separated by newlines so the numbers stack vertically above the column.
            int runLength = 0;
            for (int y = mapTexture2D.height - 1; y >= 0; y--)
            {
                if (mapTexture2D.GetPixel(x, y).a == imageInfo.blankAlphaValue || mapTexture2D.GetPixel(x, y) == imageInfo.blankColorValue)
                {
                    if (runLength > 0)
                    {
                        tempVerticalTag.transform.GetChild(0).GetComponent<TextMesh>().text += runLength.ToString() + "\n";
                    }
                    runLength = 0;
                }
                else
                {
                    runLength++;
                }
            }
            if (runLength == 0)
            {
                if (tempVerticalTag.transform.GetChild(0).GetComponent<TextMesh>().text.Length > 0)
                {
                    // If the row/column is not blank row/column
                    tempVerticalTag.transform.GetChild(0).GetComponent<TextMesh>().text = tempVerticalTag.transform.GetChild(0).GetComponent<TextMesh>().text.Remove(tempVerticalTag.transform.GetChild(0).GetComponent<TextMesh>().text.Length - 1);
                }
                else
                {
                    // If the row/column is blank
                    tempVerticalTag.transform.GetChild(0).GetComponent<TextMesh>().text += "<Color=#56463CFF>0</Color>";
                    // A blank column is crossed out and marked '2' in the same way as a blank row.
                    // Cells that lie in both a blank row and a blank column are simply written
                    // twice.
                    for (int y = mapTexture2D.height - 1; y >= 0; y--)
                    {
                        boardSpriteRenderer.sprite.texture.SetPixels(x * dpiMultiplier, y * dpiMultiplier, dpiMultiplier, dpiMultiplier, xTexture2D.GetPixels());
                        mapChecker[y * imageInfo.size + x] = '2';
                    }
                }
            }
            else
            {
                tempVerticalTag.transform.GetChild(0).GetComponent<TextMesh>().text += runLength;
            }
            verticalNumbers.Add(tempVerticalTag.transform.GetChild(0).GetComponent<TextMesh>());
        }
        // One Apply uploads all the crossed-out blocks at once.
        boardSpriteRenderer.sprite.texture.Apply();

        SetMaskPos();
    }

    /// <summary>
    /// Places the board sprite at the world position that matches a UI anchor. The anchor is
    /// projected to the screen through uiCamera and back into the world through the main camera.
    /// The scale is reset so bounds reflect the unscaled sprite.
    /// </summary>
    void ResetBoardPos()
    {
        Vector3 screenPos = uiCamera.WorldToScreenPoint(boardPosOnUI.position);
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
        boardSpriteRenderer.transform.position = worldPos;
        boardSpriteRenderer.transform.localScale = Vector3.one;
        // Caches the board's top-left and bottom-right world corners from the new bounds.
        leftTop.x = boardSpriteRenderer.bounds.min.x;
        leftTop.y = boardSpriteRenderer.bounds.max.y;
        rightBottom.x = boardSpriteRenderer.bounds.max.x;
        rightBottom.y = boardSpriteRenderer.bounds.min.y;
    }
}
