/*
 * Maps the board sprite's world bounds onto its grid of imageInfo.size by imageInfo.size cells and
 * keeps the decorations around it in step. ResizeTag derives the cell size delX/delY from the
 * current bounds, lays out the row and column tags, then places the every-fifth-cell guide
 * numbers. The mouse lookups refresh that same cell size while turning a world point into column
 * and row indices, with -100 or 100 for points off the board. OnControlPadAndMagnifyingOnBoard
 * draws the focus cross, square and tag highlight for one cell; OffControlPadAndMagnifyingOnBoard
 * removes them. ClampBoard and SetMaskPos keep a panned board covering its frame, with the masks
 * on its edges.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class Ingame : MonoBehaviour {
    /// <summary>
    /// Guide numbers show only while the board's x scale is not exactly 1. The vertical set steps
    /// right from the left edge and the horizontal set steps down from the top edge, five cells
    /// apart: with delX 0.4, guide i=1 sits 2 × 5 × 0.4 = 4 units right of bounds.min.x. This needs
    /// delX/delY to already match the current bounds.
    /// </summary>
    void SetPositionGuideNumber () {
        for (int i = 0; i < verticalGuideNumber.Count; i++) {
            if (boardSpriteRenderer.transform.localScale.x == 1) {
                verticalGuideNumber[i].gameObject.SetActive (false);
            } else {
                verticalGuideNumber[i].gameObject.SetActive (true);
            }
            verticalGuideNumber[i].transform.localPosition = new Vector3 (boardSpriteRenderer.bounds.min.x + (i + 1) * delX * 5,
                verticalGuideNumber[i].transform.localPosition.y);
        }

        for (int i = 0; i < horizontalGuideNumber.Count; i++) {
            if (boardSpriteRenderer.transform.localScale.x == 1) {
                horizontalGuideNumber[i].gameObject.SetActive (false);
            } else {
                horizontalGuideNumber[i].gameObject.SetActive (true);
            }
            horizontalGuideNumber[i].transform.localPosition = new Vector3 (horizontalGuideNumber[i].transform.localPosition.x,
                boardSpriteRenderer.bounds.max.y - (i + 1) * delY * 5);
        }
    }

    /// <summary>
    /// Pins each mask to the board's left edge, top edge or top-left corner and keeps its other
    /// coordinate, so the masks follow the board after a pan or zoom.
    /// </summary>
    void SetMaskPos () {
        boardMaskLeft.transform.localPosition = new Vector3 (boardSpriteRenderer.bounds.min.x, boardMaskLeft.transform.localPosition.y);
        boardMaskTop.transform.localPosition = new Vector3 (boardMaskTop.transform.localPosition.x, boardSpriteRenderer.bounds.max.y);
        boardMaskTopLeft.transform.localPosition = new Vector3 (boardSpriteRenderer.bounds.min.x, boardSpriteRenderer.bounds.max.y);
    }

    /// <summary>
    /// Keeps the board covering the rectangle from leftTop to rightBottom. An edge that has moved
    /// inward past that rectangle is snapped back by putting the centre half a board size from the
    /// limit: width 12, leftTop.x 0 and min.x 0.5 give a centre of 6, so the left edge lands on 0.
    /// On a board narrower than the rectangle, both horizontal tests can fire, and the second one
    /// decides.
    /// </summary>
    void ClampBoard () {
        if (boardSpriteRenderer.bounds.min.x > leftTop.x) {
            boardSpriteRenderer.transform.position = new Vector3 (leftTop.x + boardSpriteRenderer.bounds.size.x * .5f,
                boardSpriteRenderer.transform.position.y);
        }
        if (boardSpriteRenderer.bounds.max.x < rightBottom.x) {
            boardSpriteRenderer.transform.position = new Vector3 (rightBottom.x - boardSpriteRenderer.bounds.size.x * .5f,
                boardSpriteRenderer.transform.position.y);
        }
        // y grows upward, so leftTop.y is the upper limit and rightBottom.y is the lower one.
        if (boardSpriteRenderer.bounds.max.y < leftTop.y) {
            boardSpriteRenderer.transform.position = new Vector3 (boardSpriteRenderer.transform.position.x,
                leftTop.y - boardSpriteRenderer.bounds.size.y * 0.5f);
        }
        if (boardSpriteRenderer.bounds.min.y > rightBottom.y) {
            boardSpriteRenderer.transform.position = new Vector3 (boardSpriteRenderer.transform.position.x,
                rightBottom.y + boardSpriteRenderer.bounds.size.y * 0.5f);
        }
    }
    
    void OnControlPadAndMagnifyingOnBoard () {
        // -1 means no cell, and ±100 marks an off-board axis. Either value on either axis falls
        // back to column 0, row size-1. Rows count from the bottom, so that is the top-left cell.
        if (initialMousePosOnBoard.x == -1 || initialMousePosOnBoard.y == -1 ||
            initialMousePosOnBoard.x == -100 || initialMousePosOnBoard.y == -100 ||
            initialMousePosOnBoard.x == 100 || initialMousePosOnBoard.y == 100) {
            initialMousePosOnBoard = new Vector2 (0, imageInfo.size - 1);
        }

        // Each line spans the board centre on one axis and sits on the cell centre on the other:
        // min.y -3, delY 0.4 and row 2 give -3 + 0.8 + 0.2 = -2.0. The focus sprites have centred
        // pivots, so setting their position to the centre aligns them.
        horizontalFocusLineSpriteRenderer.transform.position = new Vector3 ((boardSpriteRenderer.bounds.min.x + boardSpriteRenderer.bounds.max.x) * .5f,
            (boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y) + delY * .5f);
        verticalFocusLineSpriteRenderer.transform.position = new Vector3 ((boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x) + delX * .5f,
            (boardSpriteRenderer.bounds.min.y + boardSpriteRenderer.bounds.max.y) * .5f);
        horizontalFocusLineSpriteRenderer.enabled = true;
        verticalFocusLineSpriteRenderer.enabled = true;
        // A stored value of 0, or no key at all (GetInt then returns 0), adds the one-cell focus
        // square and its white outline.
        if (PlayerPrefs.GetInt ("Magnifying") == 0) {
            focusAreaSpriteRenderer.enabled = true;
            focusAreaSpriteRenderer.transform.position = new Vector3 ((boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x) + delX * .5f,
                (boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y) + delY * .5f);
            focusAreaSpriteRenderer.transform.localScale = Vector3.one;

            areaOutLine.SetActive (true);
            // Five points run round the square and back to the first corner. The last point is
            // pulled left by half the line width so that the closing stroke covers that corner.
            areaOutLine.GetComponent<LineRenderer> ().positionCount = 5;
            areaOutLine.GetComponent<LineRenderer> ().SetPosition (0, new Vector3 (
                focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.min.y));
            areaOutLine.GetComponent<LineRenderer> ().SetPosition (1, new Vector3 (
                focusAreaSpriteRenderer.bounds.min.x, focusAreaSpriteRenderer.bounds.max.y));
            areaOutLine.GetComponent<LineRenderer> ().SetPosition (2, new Vector3 (
                focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.max.y));
            areaOutLine.GetComponent<LineRenderer> ().SetPosition (3, new Vector3 (
                focusAreaSpriteRenderer.bounds.max.x, focusAreaSpriteRenderer.bounds.min.y));
            areaOutLine.GetComponent<LineRenderer> ().SetPosition (4, new Vector3 (
                focusAreaSpriteRenderer.bounds.min.x - (areaOutLine.GetComponent<LineRenderer> ().widthMultiplier * .5f), focusAreaSpriteRenderer.bounds.min.y));
        }

        // The tag whose index equals the focused row (and, below, the focused column) gets the
        // highlight colour on its parent's second child. All other tags are reset to white, which
        // clears any earlier highlight.
        for (int i = 0; i < horizontalNumbers.Count; i++) {
            if (i == (int) initialMousePosOnBoard.y) {
                horizontalNumbers[i].transform.parent.GetChild (1).GetComponent<SpriteRenderer> ().color = new Color32 (255, 224, 191, 255);
            } else {
                horizontalNumbers[i].transform.parent.GetChild (1).GetComponent<SpriteRenderer> ().color = Color.white;
            }
        }

        for (int i = 0; i < verticalNumbers.Count; i++) {
            if (i == (int) initialMousePosOnBoard.x) {
                verticalNumbers[i].transform.parent.GetChild (1).GetComponent<SpriteRenderer> ().color = new Color32 (255, 224, 191, 255);
            } else {
                verticalNumbers[i].transform.parent.GetChild (1).GetComponent<SpriteRenderer> ().color = Color.white;
            }
        }
    }

    /// <summary>
    /// Hides everything the On method shows and whitens every tag. initialMousePosOnBoard is left
    /// as it is.
    /// </summary>
    void OffControlPadAndMagnifyingOnBoard () {
        horizontalFocusLineSpriteRenderer.enabled = false;
        verticalFocusLineSpriteRenderer.enabled = false;
        focusAreaSpriteRenderer.enabled = false;
        areaOutLine.SetActive (false);

        for (int i = 0; i < horizontalNumbers.Count; i++) {
            horizontalNumbers[i].transform.parent.GetChild (1).GetComponent<SpriteRenderer> ().color = Color.white;
        }
        for (int i = 0; i < verticalNumbers.Count; i++) {
            verticalNumbers[i].transform.parent.GetChild (1).GetComponent<SpriteRenderer> ().color = Color.white;
        }
    }

    /// <summary>
    /// A 6-unit-wide board of size 15 gives delX 0.4. Each row tag then goes to its row centre
    /// counted from the bottom, and each column tag to its column centre counted from the left.
    /// </summary>
    void ResizeTag () {
        delX = (boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size;
        delY = (boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size;

        for (int i = 0; i < horizontalNumbers.Count; i++) {
            horizontalNumbers[i].transform.parent.localPosition = new Vector3 (horizontalNumbers[i].transform.parent.localPosition.x,
                boardSpriteRenderer.bounds.min.y + delY * .5f + delY * i);
            // Only boards of 15 or more cells rescale the tags, to 1.8 × delY capped at 0.75: delY
            // 0.3 gives 0.54, and delY 0.5 gives 0.9, which is capped to 0.75.
            if (imageInfo.size >= 15) {
                horizontalNumbers[i].transform.parent.localScale = new Vector3 (delY * 2 * 0.9f, delY * 2 * 0.9f, 1);
                if (horizontalNumbers[i].transform.parent.localScale.x > 0.75f) {
                    horizontalNumbers[i].transform.parent.localScale = new Vector3 (0.75f, 0.75f, 1);
                }
            }
        }

        for (int i = 0; i < verticalNumbers.Count; i++) {
            verticalNumbers[i].transform.parent.localPosition = new Vector3 (boardSpriteRenderer.bounds.min.x + delX * .5f + delX * i,
                verticalNumbers[i].transform.parent.localPosition.y);
            if (imageInfo.size >= 15) {
                verticalNumbers[i].transform.parent.localScale = new Vector3 (delY * 2 * 0.9f, delY * 2 * 0.9f, 1);
                if (verticalNumbers[i].transform.parent.localScale.x > 0.75f) {
                    verticalNumbers[i].transform.parent.localScale = new Vector3 (0.75f, 0.75f, 1);
                }
            }
        }

        // Must come after the delX/delY update above, because guide placement reads those values.
        SetPositionGuideNumber ();
    }

    /// <summary>
    /// Column = (int)((x - min.x) / delX) and row = (int)((y - min.y) / delY), so row 0 is the
    /// bottom row. For example, min.x -3, delX 0.4 and x -2.1 give 0.9 / 0.4, which is column 2. A
    /// point exactly on the right or top edge yields size. Off the board, an axis becomes -100
    /// (left or below) or 100 (right or above). delX and delY are rewritten along the way.
    /// </summary>
    Vector2 GetMousePosOnBoard () {
        Vector2 mousePosOnBoard = new Vector2 (-1, -1);
        Vector3 mousePosOnWorld = Camera.main.ScreenToWorldPoint (Input.mousePosition);
        if ((mousePosOnWorld.x >= boardSpriteRenderer.bounds.min.x) && (mousePosOnWorld.x <= boardSpriteRenderer.bounds.max.x)) {
            float relativePosXOnBoard = mousePosOnWorld.x - boardSpriteRenderer.bounds.min.x;
            delX = (boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size;
            mousePosOnBoard.x = (int) (relativePosXOnBoard / delX);
        } else {
            if (mousePosOnWorld.x < boardSpriteRenderer.bounds.min.x) {
                mousePosOnBoard.x = -100;
            } else if (mousePosOnWorld.x > boardSpriteRenderer.bounds.max.x) {
                mousePosOnBoard.x = 100;
            }
        }
        if ((mousePosOnWorld.y >= boardSpriteRenderer.bounds.min.y) && (mousePosOnWorld.y <= boardSpriteRenderer.bounds.max.y)) {
            float relativePosYOnBoard = mousePosOnWorld.y - boardSpriteRenderer.bounds.min.y;
            delY = (boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size;
            mousePosOnBoard.y = (int) (relativePosYOnBoard / delY);
        } else {
            if (mousePosOnWorld.y < boardSpriteRenderer.bounds.min.y) {
                mousePosOnBoard.y = -100;
            } else if (mousePosOnWorld.y > boardSpriteRenderer.bounds.max.y) {
                mousePosOnBoard.y = 100;
            }
        }
        return mousePosOnBoard;
    }
    /// <summary>
    /// Same mapping, for a world point the caller already has.
    /// </summary>
    Vector2 GetMousePosOnBoard (Vector3 mousePosOnWorld) {
        Vector2 mousePosOnBoard = new Vector2 (-1, -1);
        if ((mousePosOnWorld.x >= boardSpriteRenderer.bounds.min.x) && (mousePosOnWorld.x <= boardSpriteRenderer.bounds.max.x)) {
            float relativePosXOnBoard = mousePosOnWorld.x - boardSpriteRenderer.bounds.min.x;
            delX = (boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size;
            mousePosOnBoard.x = (int) (relativePosXOnBoard / delX);
        } else {
            if (mousePosOnWorld.x < boardSpriteRenderer.bounds.min.x) {
                mousePosOnBoard.x = -100;
            } else if (mousePosOnWorld.x > boardSpriteRenderer.bounds.max.x) {
                mousePosOnBoard.x = 100;
            }
        }
        if ((mousePosOnWorld.y >= boardSpriteRenderer.bounds.min.y) && (mousePosOnWorld.y <= boardSpriteRenderer.bounds.max.y)) {
            float relativePosYOnBoard = mousePosOnWorld.y - boardSpriteRenderer.bounds.min.y;
            delY = (boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size;
            mousePosOnBoard.y = (int) (relativePosYOnBoard / delY);
        } else {
            if (mousePosOnWorld.y < boardSpriteRenderer.bounds.min.y) {
                mousePosOnBoard.y = -100;
            } else if (mousePosOnWorld.y > boardSpriteRenderer.bounds.max.y) {
                mousePosOnBoard.y = 100;
            }
        }
        return mousePosOnBoard;
    }

    /// <summary>
    /// Returns a clamped world point, not cell indices. The pointer is raised by 0.75 × the
    /// magnifier child's scale (1.25 gives 0.9375 units) and then clamped into the board bounds.
    /// </summary>
    Vector2 GetMagnifyPosOnBoard () {
        Vector2 mousePosOnBoard = new Vector2 (-1, -1);
        Vector3 mousePosOnWorld = Camera.main.ScreenToWorldPoint (Input.mousePosition) + Vector3.up * 0.75f * magnifyCamera.transform.GetChild (0).localScale.x;
        mousePosOnBoard = new Vector3 (
            Mathf.Clamp (mousePosOnWorld.x, boardSpriteRenderer.bounds.min.x, boardSpriteRenderer.bounds.max.x),
            Mathf.Clamp (mousePosOnWorld.y, boardSpriteRenderer.bounds.min.y, boardSpriteRenderer.bounds.max.y));
        return mousePosOnBoard;
    }
}
