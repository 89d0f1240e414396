/*
 * Drives a drag selection of a straight run of cells on a square grid board. The selection is
 * drawn as a focus rectangle with a line outline, two crosshair lines, a cell-count label and
 * tinted row and column headers. SelectAreaOnKeyDown anchors the selection at the cell stored in
 * initialMousePosOnBoard, caches the cell size in delX and delY, and draws a one-cell selection.
 * The two KeyPressed methods then stretch it along one axis from that anchor to posIndex; they
 * read delX, delY and the anchor without setting them, so they depend on SelectAreaOnKeyDown
 * having run first. PenCancel hides the drawn pieces and resets the headers and drag state.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Ingame : MonoBehaviour
{
    #region Update
    /// <summary>
    /// Undoes what the selection methods display: hides both crosshair lines, the focus area and
    /// the outline, and sets every row and column header background (child 1 of each number's
    /// parent) back to white. It also clears dragMode and sets touchPressedTime to 0.2.
    /// </summary>
    public void PenCancel()
    {
        horizontalFocusLineSpriteRenderer.enabled = false;
        verticalFocusLineSpriteRenderer.enabled = false;
        focusAreaSpriteRenderer.enabled = false;
        areaOutLine.SetActive(false);
        for (int i = 0; i < horizontalNumbers.Count; i++)
        {
            horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
        }

        for (int i = 0; i < verticalNumbers.Count; i++)
        {
            verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
        }
        
        dragMode = DragMode.None;
        
        touchPressedTime = 0.2f;
    }
    private void SelectAreaOnKeyDown()
    {
        // Bounds.Contains tests z as well as x and y, so the world point's z is flattened to 0
        // before the sprite hit tests below.
        var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;
        
        if (PlayerPrefs.GetInt("Magnifying") == (int)ToggleUI.On)
        {
            // When the magnifier handle is pressed, the anchor comes from GetMousePosOnBoard
            // applied to the magnifier camera's position rather than the pointer. Otherwise
            // initialMousePosOnBoard keeps whatever value it already holds.
            if (magnifyingHanddleSpriteRenderer.bounds.Contains(mousePos))
            {
                isMagnifyHandleTouch = true;
                initialMousePosOnBoard = GetMousePosOnBoard(magnifyCamera.transform.position);
            }
        }

        // A component equal to -1, -100 or 100 is rejected, and nothing is drawn. The KeyPressed
        // methods handle -100 and 100 as the first and last column or row, so these values never
        // act as an anchor cell here.
        if (initialMousePosOnBoard.x != -1 && initialMousePosOnBoard.y != -1 && initialMousePosOnBoard.x != -100 && initialMousePosOnBoard.y != -100 && initialMousePosOnBoard.x != 100 && initialMousePosOnBoard.y != 100)
        {
            // Cell size in world units is the board extent divided by imageInfo.size; a board
            // spanning x 0 to 10 with size 10 gives delX 1. Both axes divide by the same size, so
            // the grid is size by size cells.
            delX = (boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size;
            delY = (boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size;
            
            if (PlayerPrefs.GetInt("Magnifying") == (int)ToggleUI.On)
            {
                if (magnifyingGlassSpriteRenderer.bounds.Contains(mousePos))
                {
                    isMagnifyGlassTouch = true;
                    
                    focusAreaSpriteRenderer.enabled = true;
                    // Cell centre is board min plus index times cell size plus half a cell: with
                    // min.x 0, delX 1 and anchor x 3 the centre is 3.5. Scale one makes the focus
                    // area exactly one cell.
                    focusAreaSpriteRenderer.transform.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f);
                    focusAreaSpriteRenderer.transform.localScale = Vector3.one;
                    areaOutLine.SetActive(true);
                    // The outline visits the corners bottom-left, top-left, top-right,
                    // bottom-right, then returns left of the start by half the line width, so the
                    // closing segment runs past the first corner and covers it.
                    areaOutLine.GetComponent<LineRenderer>().positionCount = 5;
                    areaOutLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.min.y));
                    areaOutLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.max.y));
                    areaOutLine.GetComponent<LineRenderer>().SetPosition(2, new Vector3(focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.max.y));
                    areaOutLine.GetComponent<LineRenderer>().SetPosition(3, new Vector3(focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.min.y));
                    areaOutLine.GetComponent<LineRenderer>().SetPosition(4, new Vector3(focusAreaSpriteRenderer.bounds.min.x - areaOutLine.GetComponent<LineRenderer>().widthMultiplier * 0.5f,
                        focusAreaSpriteRenderer.bounds.min.y));
                }
                else
                {
                    // A press outside the glass leaves the focus area hidden and only moves the
                    // magnifier: the FollowingTarget2D destination becomes the anchor cell's
                    // centre, keeping the camera's current local z.
                    magnifyCamera.GetComponent<FollowingTarget2D>().destination = new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);
                }
            }
            else
            {
                // With magnification off, the one-cell focus area and its outline are drawn the
                // same way as in the glass branch above.
                focusAreaSpriteRenderer.enabled = true;
                focusAreaSpriteRenderer.transform.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f);
                focusAreaSpriteRenderer.transform.localScale = Vector3.one;
                areaOutLine.SetActive(true);
                areaOutLine.GetComponent<LineRenderer>().positionCount = 5;
                areaOutLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.min.y));
                areaOutLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.max.y));
                areaOutLine.GetComponent<LineRenderer>().SetPosition(2, new Vector3(focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.max.y));
                areaOutLine.GetComponent<LineRenderer>().SetPosition(3, new Vector3(focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.min.y));
                areaOutLine.GetComponent<LineRenderer>().SetPosition(4, new Vector3(focusAreaSpriteRenderer.bounds.min.x - areaOutLine.GetComponent<LineRenderer>().widthMultiplier * 0.5f,
                    focusAreaSpriteRenderer.bounds.min.y));
            }
            
            // The horizontal line is centred on the board's x midpoint at the anchor row's centre,
            // and the vertical line is centred on the board's y midpoint at the anchor column's
            // centre.
            horizontalFocusLineSpriteRenderer.transform.position = new Vector3((boardSpriteRenderer.bounds.min.x + boardSpriteRenderer.bounds.max.x) * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f);
            verticalFocusLineSpriteRenderer.transform.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, (boardSpriteRenderer.bounds.min.y + boardSpriteRenderer.bounds.max.y) * 0.5f);
            horizontalFocusLineSpriteRenderer.enabled = true;
            verticalFocusLineSpriteRenderer.enabled = true;

            // The label starts at the anchor cell's lower-left corner. With ControlPad on, a
            // half-cell offset puts it on the cell centre. Otherwise it sits half a cell left and
            // one and a half cells up. Example with delX and delY 1 and corner (3, 2): on gives
            // (3.5, 2.5), off gives (2.5, 3.5).
            areaCount.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y) + (PlayerPrefs.GetInt("ControlPad") == (int)ToggleUI.On ? new Vector3(delX * 0.5f, delY * 0.5f) : new Vector3(-delX * 0.5f, delY * 1.5f));
            // A fresh selection always counts a single cell.
            areaCount.GetChild(0).GetComponent<TextMesh>().text = "1";

            // horizontalNumbers are indexed by row (y) and verticalNumbers by column (x). Only the
            // anchor's row and column headers receive the highlight colour, and all others are
            // reset to white. The int cast truncates the float index.
            for (int i = 0; i < horizontalNumbers.Count; i++)
            {
                if (i == (int) initialMousePosOnBoard.y)
                {
                    horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(0xFF, 0xE0, 0xBF, 0xFF);
                }
                else
                {
                    horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
                }
            }

            for (int i = 0; i < verticalNumbers.Count; i++)
            {
                if (i == (int) initialMousePosOnBoard.x)
                {
                    verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(0xFF, 0xE0, 0xBF, 0xFF);
                } 
                else
                {
                    verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
                }
            }
            
            // Clears the drag direction so a direction from an earlier drag does not carry over to
            // this press.
            mouseDirection  = MouseDirection.None;
        }
    }

    /// <summary>
    /// Stretches the selection within the anchor row from the anchor column to posIndex.x;
    /// posIndex.y is ignored and the height stays one row. It moves the vertical line and focus
    /// area, retints the column headers, updates the count and then rebuilds the outline.
    /// </summary>
    private void SelectAreaOnKeyPressedLeftAndRight(Vector2 posIndex)
    {
        // -100 is handled as the first column, so the run spans column 0 through the anchor.
        if (posIndex.x == -100f)
        {
            verticalFocusLineSpriteRenderer.transform.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * 0.5f, (boardSpriteRenderer.bounds.min.y + boardSpriteRenderer.bounds.max.y) * 0.5f);
            // Centre is half of (anchor + 1) cells from the left edge, and width is anchor + 1
            // cells. With min.x 0, delX 1 and anchor 3, the centre is 2 and the width is 4,
            // covering x 0 to 4.
            focusAreaSpriteRenderer.transform.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * (initialMousePosOnBoard.x + 1) * 0.5f, boardSpriteRenderer.bounds.min.y + delY * (initialMousePosOnBoard.y) + delY * 0.5f);
            focusAreaSpriteRenderer.transform.localScale = new Vector3((initialMousePosOnBoard.x + 1f), 1, 1f);
            
            for (int i = 0; i < verticalNumbers.Count; i++)
            {
                if (i == 0 )
                {
                    verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(0xFF, 0xE0, 0xBF, 0xFF);
                } 
                else
                {
                    verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
                }
            }
            
            // The label is activated here, then placed on column 0 of the anchor row with the same
            // ControlPad offsets as in SelectAreaOnKeyDown.
            areaCount.gameObject.SetActive(true);
            areaCount.position = new Vector3(boardSpriteRenderer.bounds.min.x, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y) + (PlayerPrefs.GetInt("ControlPad") == (int)ToggleUI.On ? new Vector3(delX * 0.5f, delY * 0.5f) : new Vector3(-delX * 0.5f, delY * 1.5f));
            areaCount.GetChild(0).GetComponent<TextMesh>().text = (initialMousePosOnBoard.x + 1).ToString();
        }
        else if (posIndex.x == 100f)
        {
            verticalFocusLineSpriteRenderer.transform.position = new Vector3(boardSpriteRenderer.bounds.max.x - delX * 0.5f, (boardSpriteRenderer.bounds.min.y + boardSpriteRenderer.bounds.max.y) * 0.5f);
            // Centre is the midpoint between the anchor column's left edge and the board's right
            // edge, and width is size - anchor cells. With a board from 0 to 10, size 10 and
            // anchor 3, the centre is 6.5 and the width is 7, covering 3 to 10.
            focusAreaSpriteRenderer.transform.position = new Vector3((boardSpriteRenderer.bounds.max.x + boardSpriteRenderer.bounds.min.x + delX * (initialMousePosOnBoard.x)) * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f);
            focusAreaSpriteRenderer.transform.localScale = new Vector3((imageInfo.size - initialMousePosOnBoard.x), 1, 1f);
            
            for (int i = 0; i < verticalNumbers.Count; i++)
            {
                if (i == verticalNumbers.Count - 1)
                {
                    verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(0xFF, 0xE0, 0xBF, 0xFF);
                }
                else
                {
                    verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
                }
            }
            
            areaCount.gameObject.SetActive(true);
            areaCount.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * (imageInfo.size - 1), boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y) + (PlayerPrefs.GetInt("ControlPad") == (int)ToggleUI.On ? new Vector3(delX * 0.5f, delY * 0.5f) : new Vector3(-delX * 0.5f, delY * 1.5f));
            // For an anchor inside the board, |anchor - size| equals size - anchor, which is 7 in
            // the example above and matches the width.
            areaCount.GetChild(0).GetComponent<TextMesh>().text = Mathf.Abs(initialMousePosOnBoard.x - imageInfo.size).ToString();

        }
        else
        {
            // Otherwise posIndex.x is a column index, and the vertical line follows that column's
            // centre.
            verticalFocusLineSpriteRenderer.transform.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * posIndex.x + delX * 0.5f, (boardSpriteRenderer.bounds.min.y + boardSpriteRenderer.bounds.max.y) * 0.5f);
            // Centre is the midpoint of the anchor and target cell centres, which works on either
            // side of the anchor. With delX 1, anchor 3 and target 6: 4.5 + 0.5 = 5, width 4,
            // covering 3 to 7. With target 1: 2.5, width 3, covering 1 to 4.
            focusAreaSpriteRenderer.transform.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * (initialMousePosOnBoard.x + posIndex.x) * 0.5f + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f);
            focusAreaSpriteRenderer.transform.localScale = new Vector3(Mathf.Abs(posIndex.x - initialMousePosOnBoard.x) + 1, 1, 1f);

            for (int i = 0; i < verticalNumbers.Count; i++)
            {
                if (i == (int) posIndex.x)
                {
                    verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(0xFF, 0xE0, 0xBF, 0xFF);
                }
                else
                {
                    verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
                }
            }

            areaCount.gameObject.SetActive(true);
            // The label follows the moving end of the run, not the anchor.
            areaCount.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * posIndex.x, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y) + (PlayerPrefs.GetInt("ControlPad") == (int)ToggleUI.On ? new Vector3(delX * 0.5f, delY * 0.5f) : new Vector3(-delX * 0.5f, delY * 1.5f));
            areaCount.GetChild(0).GetComponent<TextMesh>().text = (Mathf.Abs(initialMousePosOnBoard.x - posIndex.x) + 1).ToString();
        }
        
        // The outline is rebuilt from the focus area's bounds after the scale change. It is not
        // activated here, so it shows only if SelectAreaOnKeyDown switched it on.
        areaOutLine.GetComponent<LineRenderer>().positionCount = 5;
        areaOutLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.min.y));
        areaOutLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.max.y));
        areaOutLine.GetComponent<LineRenderer>().SetPosition(2, new Vector3(focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.max.y));
        areaOutLine.GetComponent<LineRenderer>().SetPosition(3, new Vector3(focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.min.y));
        areaOutLine.GetComponent<LineRenderer>().SetPosition(4, new Vector3(focusAreaSpriteRenderer.bounds.min.x - areaOutLine.GetComponent<LineRenderer>().widthMultiplier * 0.5f, focusAreaSpriteRenderer.bounds.min.y));
    }

    /// <summary>
    /// Vertical counterpart of SelectAreaOnKeyPressedLeftAndRight. It stretches the selection
    /// within the anchor column from the anchor row to posIndex.y, keeping the width at one column,
    /// and updates the horizontal line, row headers, count and outline.
    /// </summary>
    private void SelectAreaOnKeyPressedUpAndDown(Vector2 posIndex)
    {
        // -100 is handled as the bottom row (row 0 at bounds.min.y), so the run spans row 0
        // through the anchor.
        if (posIndex.y == -100f)
        {
            horizontalFocusLineSpriteRenderer.transform.position = new Vector3((boardSpriteRenderer.bounds.min.x + boardSpriteRenderer.bounds.max.x) * 0.5f, boardSpriteRenderer.bounds.min.y + delY * 0.5f);
            // Centre is half of (anchor + 1) cells above the bottom edge, and height is anchor +
            // 1. With min.y 0, delY 1 and anchor row 2, the centre is 1.5 and the height is 3,
            // covering y 0 to 3.
            focusAreaSpriteRenderer.transform.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * (initialMousePosOnBoard.x) + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * (initialMousePosOnBoard.y + 1) * 0.5f);
            focusAreaSpriteRenderer.transform.localScale = new Vector3(1f, (initialMousePosOnBoard.y + 1), 1f);
            
            for (int i = 0; i < horizontalNumbers.Count; i++)
            {
                if (i == 0 )
                {
                    horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(0xFF, 0xE0, 0xBF, 0xFF);
                } 
                else
                {
                    horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
                }
            }
            
            areaCount.gameObject.SetActive(true);
            areaCount.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x, boardSpriteRenderer.bounds.min.y) + (PlayerPrefs.GetInt("ControlPad") == (int)ToggleUI.On ? new Vector3(delX * 0.5f, delY * 0.5f) : new Vector3(-delX * 0.5f, delY * 1.5f));
            areaCount.GetChild(0).GetComponent<TextMesh>().text = (initialMousePosOnBoard.y + 1).ToString();
        }
        else if (posIndex.y == 100f)
        {
            horizontalFocusLineSpriteRenderer.transform.position = new Vector3((boardSpriteRenderer.bounds.min.x + boardSpriteRenderer.bounds.max.x) * 0.5f, boardSpriteRenderer.bounds.max.y - delY * 0.5f);
            // Centre is the midpoint between the anchor row's bottom edge and the board's top
            // edge. With a board from 0 to 10, size 10 and anchor 2, the centre is 6 and the
            // height is 8, covering 2 to 10.
            focusAreaSpriteRenderer.transform.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, (boardSpriteRenderer.bounds.max.y + boardSpriteRenderer.bounds.min.y + delY*(initialMousePosOnBoard.y)) * 0.5f);
            focusAreaSpriteRenderer.transform.localScale = new Vector3(1f, (imageInfo.size - initialMousePosOnBoard.y), 1f);
            
            for (int i = 0; i < horizontalNumbers.Count; i++)
            {
                if (i == horizontalNumbers.Count - 1)
                {
                    horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(0xFF, 0xE0, 0xBF, 0xFF);
                }
                else
                {
                    horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
                }
            }

            areaCount.gameObject.SetActive(true);
            areaCount.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x, boardSpriteRenderer.bounds.min.y + delY * (imageInfo.size - 1)) + (PlayerPrefs.GetInt("ControlPad") == (int)ToggleUI.On ? new Vector3(delX * 0.5f, delY * 0.5f) : new Vector3(-delX * 0.5f, delY * 1.5f));
            // For an anchor inside the board this equals size - anchor, the same as the height set
            // above.
            areaCount.GetChild(0).GetComponent<TextMesh>().text = Mathf.Abs(initialMousePosOnBoard.y - imageInfo.size).ToString();
        }
        else
        {
            horizontalFocusLineSpriteRenderer.transform.position = new Vector3((boardSpriteRenderer.bounds.min.x + boardSpriteRenderer.bounds.max.x) * 0.5f, boardSpriteRenderer.bounds.min.y + delY * posIndex.y + delY * 0.5f);
            // Centre is the midpoint of the anchor and target row centres, so a target above or
            // below works alike. With delY 1, anchor 2 and target 5: 3.5 + 0.5 = 4, height 4,
            // covering rows 2 to 5.
            focusAreaSpriteRenderer.transform.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * (initialMousePosOnBoard.y + posIndex.y) * 0.5f + delY * 0.5f);
            focusAreaSpriteRenderer.transform.localScale = new Vector3(1f, Mathf.Abs(posIndex.y - initialMousePosOnBoard.y) + 1, 1);
            for (int i = 0; i < horizontalNumbers.Count; i++)
            {
                if (i == (int) posIndex.y)
                {
                    horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(0xFF, 0xE0, 0xBF, 0xFF);
                } 
                else
                {
                    horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
                }
            }
            
            areaCount.gameObject.SetActive(true);
            // The label tracks the moving end row, in the anchor's column.
            areaCount.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x, boardSpriteRenderer.bounds.min.y + delY * posIndex.y) + (PlayerPrefs.GetInt("ControlPad") == (int)ToggleUI.On ? new Vector3(delX * 0.5f, delY * 0.5f) : new Vector3(-delX * 0.5f, delY * 1.5f));
            areaCount.GetChild(0).GetComponent<TextMesh>().text = (Mathf.Abs(initialMousePosOnBoard.y - posIndex.y) + 1).ToString();
        }
        
        // Same closing outline as above, redrawn from the resized focus area's bounds.
        areaOutLine.GetComponent<LineRenderer>().positionCount = 5;
        areaOutLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.min.y));
        areaOutLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.max.y));
        areaOutLine.GetComponent<LineRenderer>().SetPosition(2, new Vector3(focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.max.y));
        areaOutLine.GetComponent<LineRenderer>().SetPosition(3, new Vector3(focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.min.y));
        areaOutLine.GetComponent<LineRenderer>().SetPosition(4, new Vector3(focusAreaSpriteRenderer.bounds.min.x - areaOutLine.GetComponent<LineRenderer>().widthMultiplier * 0.5f, focusAreaSpriteRenderer.bounds.min.y));
    }
    #endregion
}
