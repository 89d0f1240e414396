/*
 * Snaps the selection visuals to the single board cell at initialMousePosOnBoard. Each cell center
 * is the board sprite's lower-left bound plus delX/delY per cell index plus half a cell. The focus
 * lines, one-cell focus area, number highlights, count label and outline all use that cell. The
 * outline is drawn from the focus area's bounds, so the area is moved and rescaled first.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class Ingame : MonoBehaviour
{
    void SelectAreaOnKeyPressedOrigin()
    {
        // The line is centered across the board and placed on row y, e.g. min.y 0, delY 1, row 3
        // gives y 3.5.
        horizontalFocusLineSpriteRenderer.transform.position = 
            new Vector3((boardSpriteRenderer.bounds.min.x + boardSpriteRenderer.bounds.max.x) * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f);
        verticalFocusLineSpriteRenderer.transform.position = 
            new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, (boardSpriteRenderer.bounds.min.y + boardSpriteRenderer.bounds.max.y) * 0.5f);
        focusAreaSpriteRenderer.transform.position = 
            new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f);
        // Scale is reset before the outline below reads the area's bounds.
        focusAreaSpriteRenderer.transform.localScale = Vector3.one;

        for (int i = 0; i < horizontalNumbers.Count; i++)
        {
            // The coordinate is truncated to an index. The matching number's backdrop, the second
            // child of its parent, is tinted and all others go white.
            if (i == (int)initialMousePosOnBoard.y)
            {
                horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(255, 224, 191, 255);
            }
            else
            {
                horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
            }
        }
        for (int i = 0; i < verticalNumbers.Count; i++)
        {
            if (i == (int)initialMousePosOnBoard.x)
            {
                verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(255, 224, 191, 255);
            }
            else
            {
                verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
            }
        }
        // With ControlPad 1 the label sits at the cell center; otherwise it sits half a cell left
        // and 1.5 cells up.
        areaCount.position = new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y) 
            + (PlayerPrefs.GetInt("ControlPad") == 1 ? new Vector3(delX * 0.5f, delY * 0.5f) : new Vector3(- delX * 0.5f, delY * 1.5f));
        areaCount.GetChild(0).GetComponent<TextMesh>().text = "1";

        // Five points trace the rectangle from the lower-left corner and return to it.
        areaOutLine.GetComponent<LineRenderer>().positionCount = 5;
        areaOutLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.min.y));
        areaOutLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.max.y));
        areaOutLine.GetComponent<LineRenderer>().SetPosition(2, new Vector3(focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.max.y));
        areaOutLine.GetComponent<LineRenderer>().SetPosition(3, new Vector3(focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.min.y));
        // The end point reaches half a line width further left so the closing segment covers the
        // first corner.
        areaOutLine.GetComponent<LineRenderer>().SetPosition(4, new Vector3(focusAreaSpriteRenderer.bounds.min.x - areaOutLine.GetComponent<LineRenderer>().widthMultiplier * 0.5f, focusAreaSpriteRenderer.bounds.min.y));
    }
}
