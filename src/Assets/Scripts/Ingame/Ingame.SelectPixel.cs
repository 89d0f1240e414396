/*
 * Turns mouse and touch input into board actions each time SelectPixel runs: two-finger pinch
 * zoom, dragging the board, and selecting a run of cells that is filled or marked when the press
 * ends. Nothing runs while uiBack is interactable. Two PlayerPrefs flags choose one of three
 * schemes: a control pad where a press only sets the focus cell, a magnifying glass whose camera
 * follows the selection or is dragged by its handle, and a default drag-and-zoom scheme that tells
 * a board move from a cell selection by distance and hold time. Each scheme has a mouse path for
 * touchCount 0 and a touch path keyed on the first touch's phase. All of them share fields such as
 * initialMousePosOnBoard, mouseDirection, dragMode and prevMousePosOnBoard across calls. A
 * selection starts with SelectAreaOnKeyDown, grows through the direction-specific
 * SelectAreaOnKeyPressed calls while held, and ends with FillPixelOnKeyUp or FillXOnKeyUp on
 * release.
 */
using UnityEngine;
using System.Linq;
using static Declaration;
using System;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public partial class Ingame : MonoBehaviour
{

    #region BOARD TOUCH & DRAG
    /// <summary>
    /// Reads this frame's Unity input (GetKeyDown, GetKey, GetKeyUp, touch phases) and
    /// Time.deltaTime, so it gives correct results only when called once per frame. It returns
    /// nothing; its whole effect is on board transform, magnifier camera, UI objects and the
    /// gesture fields, which carry a press, hold and release sequence from one call to the next.
    /// </summary>
    void SelectPixel()
    {

        // While uiBack is interactable the method does nothing at all, not even resetting gesture
        // fields, so a gesture in progress is simply frozen and resumes from the same state once
        // uiBack stops being interactable.
        if (!uiBack.interactable)
        {

            // double touch mode
            if (Input.touchCount > 1)
            {

                // Marks that a second finger was seen. The single-touch branch below skips all
                // selection while this is true and clears it only at its very end, so the first
                // frame after the finger count falls back to one or zero is ignored as well.
                isMultiTouch = true;

                // Selection by Control Pad
                if (PlayerPrefs.GetInt(Strings.CONTROL_PAD) == 0)
                {

                    // Not show magnify glass
                    if (PlayerPrefs.GetInt(Strings.MAGNIFYING) == 0)
                    {

                        // Only touches[0] and touches[1] are used; any further fingers have no
                        // effect on the zoom.
                        Touch[] touches = Input.touches;

                        // Resize picture
                        if (initTouchDist != 0 && Mathf.Abs(Vector2.Distance(touches[0].position, touches[1].position) - initTouchDist) > scaleThreshold)
                        {

                            // Zoom tutorial step 0
                            if (zoomTuto.activeSelf && zoomTuto.GetComponent<Animator>().GetInteger("Step") == 0)
                            {

                                // The first pinch that passes scaleThreshold advances the zoom
                                // tutorial from step 0; the board-move path below advances it from
                                // step 1 and the selection path hides it at step 2, so the
                                // tutorial follows pinch, then drag, then select.
                                zoomTuto.GetComponent<OptionZoom>().Next();

                            }


                            // The scale grows by the change in finger distance since the previous
                            // frame, because initTouchDist is rewritten every frame below.
                            // Example: fingers go from 400 to 430 pixels apart with deltaTime
                            // 0.016, so 30 * 0.016 * 0.1 = 0.048 is added to both x and y; the
                            // two-argument Vector3 leaves z unchanged. Pinching in gives a
                            // negative difference and shrinks the board.
                            boardSpriteRenderer.transform.localScale +=
                                new Vector3((Vector2.Distance(touches[0].position, touches[1].position) - initTouchDist) * Time.deltaTime * 0.1f,
                                            (Vector2.Distance(touches[0].position, touches[1].position) - initTouchDist) * Time.deltaTime * 0.1f);

                            // Min 1
                            if (boardSpriteRenderer.transform.localScale.x < 1)
                            {
                                // Lower bound: the board is never smaller than its unzoomed size,
                                // and the reset writes exactly Vector3.one, which the
                                // drag-and-zoom scheme later compares against with == to detect
                                // the unzoomed state.
                                boardSpriteRenderer.transform.localScale = Vector3.one;
                            }

                            // Max 3, or 2 for small images
                            if (imageInfo.size >= 30)
                            {

                                // Images with size 30 or more may zoom to 3x; for example a
                                // 40-cell image at scale 3.2 is cut back to 3.
                                if (boardSpriteRenderer.transform.localScale.x > 3)
                                {
                                    boardSpriteRenderer.transform.localScale = Vector3.one * 3;
                                }

                            }
                            else
                            {

                                if (boardSpriteRenderer.transform.localScale.x > 2)
                                {
                                    // Images under 30 cells are capped at 2x; for example a
                                    // 15-cell image pinched to 2.4 is set back to exactly 2 on all
                                    // axes.
                                    boardSpriteRenderer.transform.localScale = Vector3.one * 2;
                                }

                            }

                            // Keeps the board point that lay under the first finger at pinch start
                            // fixed in the world while the scale changes. initTouchVector[1] is
                            // the anchor-to-centre offset divided by the start scale, so
                            // multiplying it by the new scale rescales that offset. Example:
                            // anchor (1, 2), board centre (3, 2) at scale 1 gives offset (2, 0);
                            // at scale 1.5 the centre moves to (4, 2).
                            boardSpriteRenderer.transform.position = initTouchVector[0] + initTouchVector[1] * boardSpriteRenderer.transform.localScale.x;

                            // Every move or rescale of the board in this method is followed by the
                            // same ClampBoard, DrawLine, ResizeTag sequence, so the clamped
                            // position is what the lines and tags are drawn from; a new move path
                            // should keep that sequence.
                            ClampBoard();

                            DrawLine();

                            ResizeTag();

                        }

                        // Stored every frame, even when no resize happened, so the next frame
                        // compares against this frame's distance. On the first two-finger frame
                        // initTouchDist is still 0 from the single-touch reset, which is why the
                        // resize test above is skipped then.
                        initTouchDist = Vector2.Distance(touches[0].position, touches[1].position);

                        // Vector2.zero is used as the "anchor not captured yet" marker; the
                        // single-touch branch writes it back so each new pinch captures a fresh
                        // anchor on its first frame.
                        if(initTouchVector[0] == Vector2.zero)
                        {

                            initTouchVector[0] = Camera.main.ScreenToWorldPoint(touches[0].position);
                            initTouchVector[1] = ((Vector2)boardSpriteRenderer.transform.position - initTouchVector[0]) / boardSpriteRenderer.transform.localScale.x;
                            
                        }

                        // The row and column focus lines are hidden while pinching, since their
                        // cells would no longer match the moving board.
                        horizontalFocusLineSpriteRenderer.enabled = false;
                        verticalFocusLineSpriteRenderer.enabled = false;

                    }

                    // From here the steps run for any two-finger input under the non-control-pad
                    // schemes, magnifier included, so a second finger always cancels the selection
                    // preview even when no zoom happens.
                    focusAreaSpriteRenderer.enabled = false;
                    areaOutLine.SetActive(false);

                    for (int i = 0; i < horizontalNumbers.Count; i++)
                    {
                        // Each number tag's background is taken as child index 1 of the tag's
                        // parent and set back to white, which depends on that hierarchy order; the
                        // vertical loop below does the same for column tags.
                        horizontalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
                    }

                    for (int i = 0; i < verticalNumbers.Count; i++)
                    {
                        verticalNumbers[i].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
                    }

                    // The drag state and long-press timer go back to the same values the release
                    // code uses, so the next single touch starts a fresh gesture.
                    dragMode = DragMode.None;

                    touchPressedTime = 0.2f;

                    areaCount.gameObject.SetActive(false);

                    // Init Touch
                    initialMousePosOnBoard = Vector2.one * -1;
                    // With initialMousePosOnBoard set to (-1, -1) just above, the finger left on
                    // screen after a pinch cannot select or move the board: every hold branch
                    // needs x >= 0 or x != -1. initialMousePos is still set from the first touch
                    // so a later move threshold has a start point.
                    initialMousePos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);

                }

            }
            else
            {

                // Init Touch
                initTouchVector[0] = Vector2.zero;
                // Clearing the distance here makes the next pinch's first frame only record, never
                // resize, because the resize test needs initTouchDist != 0.
                initTouchDist = 0;

                // Zoom mode, not select mode
                if (!isMultiTouch)
                {

                    #region ControlPad

                    // The control pad setting is checked first, so when it is 1 the magnifier
                    // setting is ignored entirely.
                    if (PlayerPrefs.GetInt(Strings.CONTROL_PAD) == 1)
                    {

                        // Over UI
                        if (!EventSystem.current.IsPointerOverGameObject(0) && !EventSystem.current.IsPointerOverGameObject(-1))
                        {

                            // Left click mode PC
                            if (Input.touchCount == 0)
                            {

                                // Only the press is handled in control pad mode; holding or
                                // releasing the button does nothing in this method.
                                if (Input.GetKeyDown(KeyCode.Mouse0))
                                {

                                    // GetMousePosOnBoard returns cell indices, and the code treats
                                    // -1, -100 and 100 on either axis as no usable cell; only a
                                    // press on a real cell plays the sound and starts a selection.
                                    Vector2 point = GetMousePosOnBoard();

                                    // Point on initial board position
                                    if (point.x != -1 && point.y != -1 && point.x != -100 && point.y != -100 && point.x != 100 && point.y != 100)
                                    {
                                        
                                        SoundManager.Instance.PlaySFX(Strings.SFX_PIXEL_SELECT);

                                        initialMousePosOnBoard = point;

                                        // The same cell is stored both as the selection start and
                                        // as controlPadFocusPosIndex, so both begin at the pressed
                                        // cell.
                                        controlPadFocusPosIndex = initialMousePosOnBoard;

                                        // SelectAreaOnKeyDown runs after initialMousePosOnBoard is
                                        // set, and every other scheme calls it in the same order.
                                        SelectAreaOnKeyDown();

                                    }

                                }

                            }
                            else
                            {

                                // Select phase on mobile
                                TouchPhase touchPhase = Input.touches[0].phase;

                                // Touch began
                                if (touchPhase == TouchPhase.Began)
                                {

                                    // On touch devices only the Began phase acts in this mode;
                                    // moving or lifting the finger does nothing here.
                                    Vector2 point = GetMousePosOnBoard();

                                    if (point.x != -1 && point.y != -1 && point.x != -100 && point.y != -100 && point.x != 100 && point.y != 100)
                                    {
                                        
                                        SoundManager.Instance.PlaySFX(Strings.SFX_PIXEL_SELECT);

                                        initialMousePosOnBoard = point;

                                        controlPadFocusPosIndex = initialMousePosOnBoard;

                                        // Same start as the mouse path above: sound, start cell,
                                        // control pad focus cell, then SelectAreaOnKeyDown.
                                        SelectAreaOnKeyDown();

                                    }

                                }

                            }

                        }

                    }

                    #endregion

                    #region MagnifyGlass

                    else if (PlayerPrefs.GetInt(Strings.MAGNIFYING) == 1)
                    {

                        // Touch didn't use mobile
                        if (Input.touchCount == 0)
                        {

                            // Magnifier scheme with a mouse: a press checks UI and masks, a hold
                            // drives either a glass selection or a handle drag, and the release
                            // commits.
                            if (Input.GetKeyDown(KeyCode.Mouse0))
                            {

                                Vector3 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                // The world point is moved to the z = 0 plane instead of the
                                // camera's depth before it is tested against the mask renderers'
                                // bounds.
                                clickPos.z = 0;

                                // Over UI
                                if (!EventSystem.current.IsPointerOverGameObject(0) && !EventSystem.current.IsPointerOverGameObject(-1))
                                {

                                    // Mask
                                    if (!(boardMaskTopLeft.bounds.Contains(clickPos) ||
                                       boardMaskLeft.bounds.Contains(clickPos) ||
                                       boardMaskTop.bounds.Contains(clickPos) ||
                                       boardMaskBottom.bounds.Contains(clickPos)))
                                    {

                                        // The four boardMask renderers cover screen areas next to
                                        // the board; a press inside any of them, or over UI, never
                                        // starts a selection. Unlike the control pad scheme, no
                                        // sound plays on this press.
                                        initialMousePosOnBoard = GetMousePosOnBoard();

                                        SelectAreaOnKeyDown();

                                    }
                                    else
                                    {

                                        // (-1, -1) fails the validity tests in the hold and
                                        // release code, so a press on a mask starts no selection
                                        // for the rest of this press.
                                        initialMousePosOnBoard = new Vector2(-1, -1);

                                    }

                                }
                                else
                                {
                                    initialMousePosOnBoard = new Vector2(-1, -1);
                                }

                            }
                            else if (Input.GetKey(KeyCode.Mouse0))
                            {

                                // isMagnifyGlassTouch and isMagnifyHandleTouch are only cleared in
                                // this method, never set; while neither is true, holding the
                                // button does nothing here.
                                if (isMagnifyGlassTouch)
                                {

                                    Vector2 point = GetMousePosOnBoard();

                                    // Both the start cell and the current cell must be free of the
                                    // -1, -100 and 100 values; if the start is bad, the selection
                                    // and direction steps are skipped, though the pencil cancel
                                    // and sound steps below still run.
                                    if (initialMousePosOnBoard.x != -1 &&
                                    initialMousePosOnBoard.y != -1 &&
                                    initialMousePosOnBoard.x != -100 &&
                                    initialMousePosOnBoard.y != -100 &&
                                    initialMousePosOnBoard.x != 100 &&
                                    initialMousePosOnBoard.y != 100)
                                    {

                                        if (point.x != -1 &&
                                        point.y != -1 &&
                                        point.x != -100 &&
                                        point.y != -100 &&
                                        point.x != 100 &&
                                        point.y != 100)
                                        {

                                            // Magnify Glass Move 2D
                                            magnifyCamera.GetComponent<FollowingTarget2D>().destination =
                                                new Vector3(boardSpriteRenderer.bounds.min.x + delX * point.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * point.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                            // The camera destination is the centre of the
                                            // pointer's cell: min + del * index + del / 2.
                                            // Example: bounds.min.x -3, delX 0.4, cell 5 gives -3
                                            // + 2 + 0.2 = -0.8. The point is then read again from
                                            // the camera's current position, so the selection
                                            // follows where the glass is now, which can lag the
                                            // pointer while the camera moves.
                                            point = GetMousePosOnBoard(magnifyCamera.transform.position);

                                        }


                                        // Init drag mouse position and direction
                                        if (mouseDirection == MouseDirection.None)
                                        {

                                            // Init direction with X
                                            if (point.x < initialMousePosOnBoard.x)
                                            {

                                                // The direction is chosen on the first change of
                                                // cell, x before y, so a diagonal step from (5, 5)
                                                // to (7, 6) locks Right; a step that changes only y
                                                // picks Down or Up. With no change, it stays None.
                                                mouseDirection = MouseDirection.Left;

                                            }
                                            else if (point.x > initialMousePosOnBoard.x)
                                            {

                                                mouseDirection = MouseDirection.Right;

                                            }
                                            else if (point.y < initialMousePosOnBoard.y)
                                            {

                                                mouseDirection = MouseDirection.Down;

                                            }
                                            else if (point.y > initialMousePosOnBoard.y)
                                            {
                                                
                                                mouseDirection = MouseDirection.Up;

                                            }

                                        }
                                        else if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                        {

                                            // A horizontal lock is released only when the cell is
                                            // back in the starting column. Example: Right from x
                                            // 5, dragged to 8 and back to 5, returns to None, and
                                            // the next frame may lock Up or Down instead.
                                            if (point.x == initialMousePosOnBoard.x)
                                            {

                                                mouseDirection = MouseDirection.None;

                                            }

                                        }
                                        else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                        {
                                            
                                            // A vertical lock likewise ends only when the row
                                            // equals the starting row again.
                                            if (point.y == initialMousePosOnBoard.y)
                                            {

                                                mouseDirection = MouseDirection.None;

                                            }
                                            
                                        }

                                        if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                        {
                                            // The locked axis picks which SelectAreaOnKeyPressed
                                            // method receives the current cell, so the selection
                                            // grows along one line; with no direction,
                                            // SelectAreaOnKeyPressedOrigin handles the single
                                            // start cell.
                                            SelectAreaOnKeyPressedLeftAndRight(point);

                                        }
                                        else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                        {
                                            
                                            SelectAreaOnKeyPressedUpAndDown(point);

                                        }
                                        else
                                        {

                                            SelectAreaOnKeyPressedOrigin();

                                        }

                                    }

                                    // Pencil cancel
                                    penCancel.SetActive(true);
                                    // The pencil cancel object is shown and faded to alpha 0.5
                                    // over 0.1 seconds by DOTween; this runs on every held frame,
                                    // so a new fade starts each frame.
                                    penCancel.GetComponent<Image>().DOFade(0.5f, 0.1f);

                                    // The sound plays only when the cell differs from the previous
                                    // frame's cell, so a still pointer stays silent; the release
                                    // resets prevMousePosOnBoard to (-1, -1) so the next press
                                    // sounds on its first cell.
                                    if (prevMousePosOnBoard != point)
                                    {

                                        SoundManager.Instance.PlaySFX(Strings.SFX_PIXEL_SELECT);

                                    }

                                    prevMousePosOnBoard = point;

                                }
                                else if (isMagnifyHandleTouch)
                                {

                                    // In a handle drag the point is compared with the board's
                                    // world bounds, so GetMagnifyPosOnBoard gives a world position
                                    // here, not a cell index; (-1, -1) means no position this
                                    // frame.
                                    Vector2 point = GetMagnifyPosOnBoard();

                                    if (point.x != -1 && point.y != -1)
                                    {

                                        // Restrict on Board
                                        // Left
                                        if (point.x < boardSpriteRenderer.bounds.min.x)
                                        {

                                            // These four checks keep the handle target inside the
                                            // board rectangle: left and bottom go to bounds.min,
                                            // right and top go just under bounds.max.
                                            point.x = boardSpriteRenderer.bounds.min.x;

                                        }

                                        // Bottom
                                        if (point.y < boardSpriteRenderer.bounds.min.y)
                                        {

                                            point.y = boardSpriteRenderer.bounds.min.y;

                                        }

                                        // Right
                                        if (point.x > boardSpriteRenderer.bounds.max.x)
                                        {

                                            point.x = boardSpriteRenderer.bounds.max.x - float.Epsilon;

                                        }

                                        // Top
                                        if (point.y > boardSpriteRenderer.bounds.max.y)
                                        {

                                            point.y = boardSpriteRenderer.bounds.max.y - float.Epsilon;

                                        }

                                        // Unlike the glass drag, the destination here is the raw
                                        // world point and not snapped to a cell centre, so the
                                        // glass follows the handle smoothly.
                                        magnifyCamera.GetComponent<FollowingTarget2D>().destination =
                                                new Vector3(point.x, point.y, magnifyCamera.transform.localPosition.z);

                                        // The start cell becomes the cell under the camera's
                                        // current position, so a later glass drag starts from
                                        // where the glass is.
                                        initialMousePosOnBoard = GetMousePosOnBoard(magnifyCamera.transform.position);

                                    }

                                    // Called every held frame, even when the handle point was
                                    // invalid, so the preview of the single cell keeps tracking
                                    // the glass.
                                    SelectAreaOnKeyPressedOrigin();

                                }

                            }
                            else if (Input.GetKeyUp(KeyCode.Mouse0))
                            {

                                // Reset prev Pos
                                prevMousePosOnBoard = Vector2.one * -1;

                                // The width and height counter is hidden on every release,
                                // whichever drag was active.
                                areaCount.gameObject.SetActive(false);

                                if (isMagnifyGlassTouch)
                                {
                                    // Not over UI
                                    if (!EventSystem.current.currentSelectedGameObject)
                                    {

                                        // The end cell is read from the pointer, not from the
                                        // camera.
                                        Vector2 point = GetMousePosOnBoard();

                                        // Original board, double touch
                                        if (initialMousePosOnBoard.x >= 0 &&
                                       initialMousePosOnBoard.x < 100 &&
                                       initialMousePosOnBoard.y >= 0 &&
                                       initialMousePosOnBoard.y < 100 &&
                                       point != new Vector2(-1, -1))
                                        {

                                            // The start must lie in [0, 100) on both axes, which
                                            // rejects all three of -1, -100 and 100 at once, and
                                            // the end must not be exactly (-1, -1).
                                            // isFillRightCheck then chooses FillPixelOnKeyUp
                                            // followed by CheckRowAndColumn, or FillXOnKeyUp with
                                            // no row and column check.
                                            if (isFillRightCheck)
                                            {

                                                FillPixelOnKeyUp(point);

                                                CheckRowAndColumn();

                                            }
                                            else
                                            {

                                                FillXOnKeyUp(point);

                                            }

                                            // Clamps the end cell into the image. Example: size
                                            // 20, a point of (23, -100) becomes (19, 0). Only the
                                            // camera snap and the next start cell use the clamped
                                            // value; the fill above already received the unclamped
                                            // point.
                                            point = new Vector2(Mathf.Clamp(point.x, 0, imageInfo.size - 1), Mathf.Clamp(point.y, 0, imageInfo.size - 1));

                                            // Magnify glass animation
                                            if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                            {

                                                // After a horizontal drag the camera lands on the
                                                // end column of the line but stays on the start row;
                                                // a vertical drag below does the opposite, and no
                                                // direction keeps the camera on the start cell.
                                                magnifyCamera.transform.localPosition =
                                                    new Vector3(boardSpriteRenderer.bounds.min.x + delX * point.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                            }
                                            else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                            {

                                                magnifyCamera.transform.localPosition =
                                                    new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * point.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                            }
                                            else
                                            {

                                                magnifyCamera.transform.localPosition =
                                                    new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                            }

                                            // Texture2D.Apply uploads pixel changes made on the
                                            // CPU side to the GPU, so the fill becomes visible
                                            // only after this call.
                                            boardSpriteRenderer.sprite.texture.Apply();

                                            // The clamped end cell becomes the new start and the
                                            // direction lock is cleared, ready for the next drag.
                                            initialMousePosOnBoard = point;
                                            mouseDirection = MouseDirection.None;

                                        }

                                        // Hide focus
                                        focusAreaSpriteRenderer.enabled = false;

                                        // The focus and outline are hidden whether or not a fill
                                        // happened, as long as no UI object is selected.
                                        areaOutLine.SetActive(false);

                                        // Other inits
                                        isMagnifyGlassTouch = false;

                                        // Pencil cancel
                                        penCancel.SetActive(false);

                                        // Camera to area and magnify glass to double touch area
                                        initialMousePosOnBoard = GetMousePosOnBoard(magnifyCamera.transform.position);
                                        
                                        // The start cell is taken again from the camera position,
                                        // then the glass is placed on that cell's centre.
                                        magnifyCamera.GetComponent<FollowingTarget2D>().destination =
                                                new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                        // Writing the same value to the destination and to
                                        // localPosition leaves no distance between them, so the
                                        // glass sits on the cell centre at once instead of moving
                                        // toward it.
                                        magnifyCamera.transform.localPosition =
                                                new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                    }

                                }
                                else if (isMagnifyHandleTouch)
                                {

                                    // Ending a handle drag clears the flag first, then snaps the
                                    // glass onto a cell.
                                    isMagnifyHandleTouch = false;

                                    // Camera to area and magnify glass to double touch area
                                    initialMousePosOnBoard = GetMousePosOnBoard(magnifyCamera.transform.position);

                                    // These four checks keep the cell inside the image: anything
                                    // below 0, including -1 or -100, becomes 0, and anything above
                                    // size - 1, including 100, becomes size - 1. Example: size 15
                                    // with the camera past the right edge giving 100 becomes 14.
                                    if (initialMousePosOnBoard.x < 0)
                                    {

                                        initialMousePosOnBoard.x = 0;

                                    }

                                    if (initialMousePosOnBoard.y < 0)
                                    {

                                        initialMousePosOnBoard.y = 0;

                                    }

                                    if (initialMousePosOnBoard.x > imageInfo.size - 1)
                                    {

                                        initialMousePosOnBoard.x = imageInfo.size - 1;

                                    }

                                    if (initialMousePosOnBoard.y > imageInfo.size - 1)
                                    {

                                        initialMousePosOnBoard.y = imageInfo.size - 1;

                                    }

                                    // Destination and position are set to the same cell centre, so
                                    // the glass snaps there immediately.
                                    magnifyCamera.GetComponent<FollowingTarget2D>().destination =
                                            new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                    magnifyCamera.transform.localPosition =
                                            new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                    // Refreshes the single-cell preview at the snapped glass cell.
                                    SelectAreaOnKeyPressedOrigin();

                                }

                            }

                        }
                        else
                        {   // Mobile

                            // Select phase on mobile
                            TouchPhase touchPhase = Input.touches[0].phase;

                            // Touch began
                            switch (touchPhase)
                            {

                                // Touch version of the magnifier press; it differs from the mouse
                                // path only in being keyed on the first touch's phase.
                                case TouchPhase.Began:

                                    // Input.mousePosition is used even on touch devices; Unity by
                                    // default drives it from the first touch.
                                    Vector3 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                    clickPos.z = 0;

                                    // Over UI
                                    if (!EventSystem.current.IsPointerOverGameObject(0) && !EventSystem.current.IsPointerOverGameObject(-1))
                                    {

                                        // Mask
                                        if (!(boardMaskTopLeft.bounds.Contains(clickPos) ||
                                           boardMaskLeft.bounds.Contains(clickPos) ||
                                           boardMaskTop.bounds.Contains(clickPos) ||
                                           boardMaskBottom.bounds.Contains(clickPos)))
                                        {

                                            initialMousePosOnBoard = GetMousePosOnBoard();

                                            // As in the mouse path, the press starts the selection
                                            // without a sound.
                                            SelectAreaOnKeyDown();

                                        }
                                        else
                                        {

                                            // A press on a mask marks the start as invalid, so
                                            // hold and release skip the selection.
                                            initialMousePosOnBoard = new Vector2(-1, -1);

                                        }

                                    }
                                    else
                                    {
                                        initialMousePosOnBoard = new Vector2(-1, -1);
                                    }

                                    break;

                                case TouchPhase.Stationary:
                                // Stationary is handled with Moved, so the selection and glass
                                // keep updating while the finger rests; unlike the mouse path, no
                                // pencil cancel object is shown here.
                                case TouchPhase.Moved:

                                    if (isMagnifyGlassTouch)
                                    {

                                        Vector2 point = GetMousePosOnBoard();

                                        if (initialMousePosOnBoard.x != -1 &&
                                        initialMousePosOnBoard.y != -1 &&
                                        initialMousePosOnBoard.x != -100 &&
                                        initialMousePosOnBoard.y != -100 &&
                                        initialMousePosOnBoard.x != 100 &&
                                        initialMousePosOnBoard.y != 100)
                                        {

                                            if (point.x != -1 &&
                                            point.y != -1 &&
                                            point.x != -100 &&
                                            point.y != -100 &&
                                            point.x != 100 &&
                                            point.y != 100)
                                            {

                                                // Magnify Glass Move 2D
                                                magnifyCamera.GetComponent<FollowingTarget2D>().destination =
                                                new Vector3(boardSpriteRenderer.bounds.min.x + delX * point.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * point.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                                // As on the mouse path, the cell is read again from
                                                // the camera, so the selection follows the glass.
                                                point = GetMousePosOnBoard(magnifyCamera.transform.position);

                                            }


                                            // Init drag mouse position and direction
                                            if (mouseDirection == MouseDirection.None)
                                            {

                                                // Init direction with X
                                                if (point.x < initialMousePosOnBoard.x)
                                                {

                                                    // Same x-first choice of direction as the mouse
                                                    // path: the first column change locks Left or Right,
                                                    // otherwise a row change locks Down or Up.
                                                    mouseDirection = MouseDirection.Left;

                                                }
                                                else if (point.x > initialMousePosOnBoard.x)
                                                {

                                                    mouseDirection = MouseDirection.Right;

                                                }
                                                else if (point.y < initialMousePosOnBoard.y)
                                                {

                                                    mouseDirection = MouseDirection.Down;

                                                }
                                                else if (point.y > initialMousePosOnBoard.y)
                                                {
                                                    mouseDirection = MouseDirection.Up;

                                                }

                                            }
                                            else if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                            {

                                                // The horizontal lock ends only on returning to the
                                                // start column.
                                                if (point.x == initialMousePosOnBoard.x)
                                                {

                                                    mouseDirection = MouseDirection.None;

                                                }

                                            }
                                            else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                            {
                                                
                                                // The vertical lock ends only on returning to the
                                                // start row.
                                                if (point.y == initialMousePosOnBoard.y)
                                                {

                                                    mouseDirection = MouseDirection.None;

                                                }
                                                
                                            }

                                            if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                            {

                                                // The locked axis chooses the grow method; the
                                                // direction and method pairing matches the mouse
                                                // path.
                                                SelectAreaOnKeyPressedLeftAndRight(point);

                                            }
                                            else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                            {

                                                SelectAreaOnKeyPressedUpAndDown(point);

                                            }
                                            else
                                            {

                                                SelectAreaOnKeyPressedOrigin();

                                            }

                                        }

                                        // One sound per change of cell, as on the mouse path.
                                        if (prevMousePosOnBoard != point)
                                        {

                                            SoundManager.Instance.PlaySFX(Strings.SFX_PIXEL_SELECT);

                                        }

                                        prevMousePosOnBoard = point;

                                    }
                                    else if (isMagnifyHandleTouch)
                                    {

                                        // Handle drag on touch, identical to the mouse version:
                                        // clamp to the board, move the glass to the raw point,
                                        // take the start cell from the camera.
                                        Vector2 point = GetMagnifyPosOnBoard();

                                        if (point.x != -1 && point.y != -1)
                                        {

                                            // Restrict on Board
                                            // Left
                                            if (point.x < boardSpriteRenderer.bounds.min.x)
                                            {

                                                // Left and bottom overshoot is pulled back to the
                                                // board's minimum corner.
                                                point.x = boardSpriteRenderer.bounds.min.x;

                                            }

                                            // Bottom
                                            if (point.y < boardSpriteRenderer.bounds.min.y)
                                            {

                                                point.y = boardSpriteRenderer.bounds.min.y;

                                            }

                                            // Right
                                            if (point.x > boardSpriteRenderer.bounds.max.x)
                                            {

                                                // Right and top overshoot is pulled back under the
                                                // board's maximum corner.
                                                point.x = boardSpriteRenderer.bounds.max.x - float.Epsilon;

                                            }

                                            // Top
                                            if (point.y > boardSpriteRenderer.bounds.max.y)
                                            {

                                                point.y = boardSpriteRenderer.bounds.max.y - float.Epsilon;

                                            }

                                            magnifyCamera.GetComponent<FollowingTarget2D>().destination =
                                                new Vector3(point.x, point.y, magnifyCamera.transform.localPosition.z);

                                            // The next glass drag starts from the cell under the
                                            // glass.
                                            initialMousePosOnBoard = GetMousePosOnBoard(magnifyCamera.transform.position);

                                        }

                                        // The preview follows the glass every frame of the handle
                                        // drag.
                                        SelectAreaOnKeyPressedOrigin();

                                    }

                                    break;

                                // Touch release of the magnifier; unlike the mouse release it has
                                // no check for a selected UI object and hides no pencil cancel
                                // object.
                                case TouchPhase.Ended:

                                    areaCount.gameObject.SetActive(false);

                                    // The fill step needs a valid start cell and an end other than
                                    // exactly (-1, -1), the same rule as the mouse release.
                                    if (isMagnifyGlassTouch)
                                    {

                                        Vector2 point = GetMousePosOnBoard();

                                        // Original board, double touch
                                        if (initialMousePosOnBoard.x >= 0 &&
                                       initialMousePosOnBoard.x < 100 &&
                                       initialMousePosOnBoard.y >= 0 &&
                                       initialMousePosOnBoard.y < 100 &&
                                       point != new Vector2(-1, -1))
                                        {

                                            // FillPixelOnKeyUp is followed by CheckRowAndColumn;
                                            // FillXOnKeyUp is not.
                                            if (isFillRightCheck)
                                            {

                                                FillPixelOnKeyUp(point);

                                                CheckRowAndColumn();

                                            }
                                            else
                                            {

                                                FillXOnKeyUp(point);

                                            }

                                            // Clamps the end cell into the image, as on the mouse
                                            // path.
                                            point = new Vector2(Mathf.Clamp(point.x, 0, imageInfo.size - 1), Mathf.Clamp(point.y, 0, imageInfo.size - 1));

                                            // Magnify glass animation
                                            if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                            {

                                                // Horizontal drag: the glass goes to the end column
                                                // on the start row.
                                                magnifyCamera.transform.localPosition =
                                                    new Vector3(boardSpriteRenderer.bounds.min.x + delX * point.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                            }
                                            else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                            {

                                                // Vertical drag: the glass goes to the start column
                                                // on the end row.
                                                magnifyCamera.transform.localPosition =
                                                    new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * point.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                            }
                                            else
                                            {

                                                // No direction: the glass goes back to the start
                                                // cell.
                                                magnifyCamera.transform.localPosition =
                                                    new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                            }

                                            // Uploads the filled pixels to the GPU so the change
                                            // shows.
                                            boardSpriteRenderer.sprite.texture.Apply();

                                            initialMousePosOnBoard = point;
                                            // The end cell becomes the next start, and the axis
                                            // lock is cleared.
                                            mouseDirection = MouseDirection.None;

                                        }

                                        // Hide focus
                                        focusAreaSpriteRenderer.enabled = false;

                                        // The focus and outline are cleared after every glass
                                        // release.
                                        areaOutLine.SetActive(false);

                                        // Other inits
                                        isMagnifyGlassTouch = false;

                                        // Camera to area and magnify glass to double touch area
                                        initialMousePosOnBoard = GetMousePosOnBoard(magnifyCamera.transform.position);

                                        // Glass is re-centred on the cell under it; setting both
                                        // destination and position means it snaps without moving.
                                        magnifyCamera.GetComponent<FollowingTarget2D>().destination =
                                                new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                        magnifyCamera.transform.localPosition =
                                                new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                    }
                                    else if (isMagnifyHandleTouch)
                                    {

                                        // Touch handle release clears the flag and snaps the glass
                                        // onto a cell inside the image.
                                        isMagnifyHandleTouch = false;

                                        // Camera to area and magnify glass to double touch area
                                        initialMousePosOnBoard = GetMousePosOnBoard(magnifyCamera.transform.position);

                                        // Same clamping as the mouse release: values below 0
                                        // become 0, values above size - 1 become size - 1.
                                        if (initialMousePosOnBoard.x < 0)
                                        {

                                            initialMousePosOnBoard.x = 0;

                                        }

                                        if (initialMousePosOnBoard.y < 0)
                                        {

                                            initialMousePosOnBoard.y = 0;

                                        }

                                        if (initialMousePosOnBoard.x > imageInfo.size - 1)
                                        {

                                            initialMousePosOnBoard.x = imageInfo.size - 1;

                                        }

                                        if (initialMousePosOnBoard.y > imageInfo.size - 1)
                                        {

                                            initialMousePosOnBoard.y = imageInfo.size - 1;

                                        }

                                        // Destination and position match, so the glass snaps at
                                        // once.
                                        magnifyCamera.GetComponent<FollowingTarget2D>().destination =
                                                new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                        magnifyCamera.transform.localPosition =
                                                new Vector3(boardSpriteRenderer.bounds.min.x + delX * initialMousePosOnBoard.x + delX * 0.5f, boardSpriteRenderer.bounds.min.y + delY * initialMousePosOnBoard.y + delY * 0.5f, magnifyCamera.transform.localPosition.z);

                                        // The preview shows the single snapped cell.
                                        SelectAreaOnKeyPressedOrigin();

                                    }

                                    break;

                            }

                        }

                    }

                    #endregion

                    #region Drag and zoom

                    else
                    {

                        // Touch didn't use mobile
                        if (Input.touchCount == 0)
                        {

                            // Default scheme with a mouse. A press only records where it started;
                            // the hold then decides between selecting cells and moving the board.
                            if (Input.GetKeyDown(KeyCode.Mouse0))
                            {

                                // The press position is brought to z = 0 for the mask tests, as in
                                // the other schemes.
                                Vector3 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                clickPos.z = 0;

                                // Over UI
                                if (!EventSystem.current.IsPointerOverGameObject(0) && !EventSystem.current.IsPointerOverGameObject(-1))
                                {

                                    // Mask
                                    if (!(boardMaskTopLeft.bounds.Contains(clickPos) ||
                                        boardMaskLeft.bounds.Contains(clickPos) ||
                                        boardMaskTop.bounds.Contains(clickPos) ||
                                        boardMaskBottom.bounds.Contains(clickPos)))
                                    {
                                        // Mouse position
                                        // Portrait & Landscape
                                        initialMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                        // initialMousePos, in world units, is the start point for
                                        // the move threshold and the board drag;
                                        // initialMousePosOnBoard is the start cell.
                                        initialMousePosOnBoard = GetMousePosOnBoard();

                                    }
                                    else
                                    {

                                        // A press on a mask or over UI stores the invalid start,
                                        // so neither a move nor a selection can follow on this
                                        // press.
                                        initialMousePosOnBoard = new Vector2(-1, -1);

                                    }

                                }
                                else
                                {
                                    initialMousePosOnBoard = new Vector2(-1, -1);
                                }

                            }
                            else if (Input.GetKey(KeyCode.Mouse0))
                            {

                                // An exact Vector3.one scale means the board is not zoomed; the
                                // pinch clamp writes exactly that value at the minimum. Unzoomed,
                                // a hold always selects cells and never moves the board.
                                if (boardSpriteRenderer.transform.localScale == Vector3.one)
                                {

                                    // PIXEL SELECT
                                    if (initialMousePosOnBoard.x >= 0 &&
                                   initialMousePosOnBoard.x < 100 &&
                                   initialMousePosOnBoard.y >= 0 &&
                                   initialMousePosOnBoard.y < 100 &&
                                   dragMode == DragMode.None)
                                    {

                                        // The first held frame with a valid start and no drag mode
                                        // starts the selection at once, with a sound, because
                                        // there is no zoomed board to move.
                                        SoundManager.Instance.PlaySFX(Strings.SFX_PIXEL_SELECT);

                                        // Setting PixelSelect here means the next held frames go
                                        // to the growing branch below instead of starting again.
                                        dragMode = DragMode.PixelSelect;

                                        // The mask test is repeated with the current pointer,
                                        // which may have moved since the press.
                                        Vector3 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                        clickPos.z = 0;

                                        // Mask
                                        if (!(boardMaskTopLeft.bounds.Contains(clickPos) ||
                                            boardMaskLeft.bounds.Contains(clickPos) ||
                                            boardMaskTop.bounds.Contains(clickPos) ||
                                            boardMaskBottom.bounds.Contains(clickPos)))
                                        {

                                            initialMousePosOnBoard = GetMousePosOnBoard();

                                            // The start cell is read again and the selection
                                            // begins there.
                                            SelectAreaOnKeyDown();

                                        }
                                        else
                                        {
                                            // If the pointer has moved onto a mask, the start
                                            // becomes invalid, so the growing branch below does
                                            // nothing for the rest of the hold.
                                            initialMousePosOnBoard = new Vector2(-1, -1);
                                        }

                                        // Pencil cancel
                                        penCancel.SetActive(true);
                                        // The pencil cancel object fades in to half alpha over 0.1
                                        // seconds while the selection is active.
                                        penCancel.GetComponent<Image>().DOFade(0.5f, 0.1f);

                                        // Count width & height of area
                                        areaCount.gameObject.SetActive(true);

                                    }
                                    else
                                    {
                                        // PIXEL SELECT with Init Area
                                        if (initialMousePosOnBoard.x != -1 && initialMousePosOnBoard.y != -1)
                                        {

                                            // Later held frames grow the selection from the stored
                                            // start cell.
                                            Vector2 point = GetMousePosOnBoard();

                                            if (initialMousePosOnBoard.x != -1 &&
                                            initialMousePosOnBoard.y != -1 &&
                                            initialMousePosOnBoard.x != -100 &&
                                            initialMousePosOnBoard.y != -100 &&
                                            initialMousePosOnBoard.x != 100 &&
                                            initialMousePosOnBoard.y != 100)
                                            {

                                                // Init drag mouse position and direction
                                                if (mouseDirection == MouseDirection.None)
                                                {

                                                    // Init direction with X
                                                    if (point.x < initialMousePosOnBoard.x)
                                                    {

                                                        // x before y: the first column change locks Left or
                                                        // Right, otherwise a row change locks Down or Up.
                                                        mouseDirection = MouseDirection.Left;

                                                    }
                                                    else if (point.x > initialMousePosOnBoard.x)
                                                    {

                                                        mouseDirection = MouseDirection.Right;

                                                    }
                                                    else if (point.y < initialMousePosOnBoard.y)
                                                    {

                                                        mouseDirection = MouseDirection.Down;

                                                    }
                                                    else if (point.y > initialMousePosOnBoard.y)
                                                    {
                                                        
                                                        mouseDirection = MouseDirection.Up;

                                                    }

                                                }
                                                else if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                                {

                                                    // The horizontal lock ends only when the pointer
                                                    // returns to the start column.
                                                    if (point.x == initialMousePosOnBoard.x)
                                                    {

                                                        mouseDirection = MouseDirection.None;

                                                    }

                                                }
                                                else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                                {
                                                    
                                                    // The vertical lock ends only when the pointer
                                                    // returns to the start row.
                                                    if (point.y == initialMousePosOnBoard.y)
                                                    {

                                                        mouseDirection = MouseDirection.None;

                                                    }
                                                    
                                                }

                                                if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                                {

                                                    // Horizontal drags grow the selection along the row
                                                    // of the start cell.
                                                    SelectAreaOnKeyPressedLeftAndRight(point);

                                                }
                                                else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                                {

                                                    // Vertical drags grow the selection along the
                                                    // column.
                                                    SelectAreaOnKeyPressedUpAndDown(point);

                                                }
                                                else
                                                {

                                                    // No direction yet: only the start cell is shown.
                                                    SelectAreaOnKeyPressedOrigin();

                                                }

                                                if (prevMousePosOnBoard != point)
                                                {

                                                    // Sound once for each new cell under the pointer;
                                                    // unlike the zoomed branch, the unzoomed mouse path
                                                    // does not scroll the board at the edges.
                                                    SoundManager.Instance.PlaySFX(Strings.SFX_PIXEL_SELECT);

                                                }

                                                // Stored so the next frame can tell whether the cell
                                                // changed.
                                                prevMousePosOnBoard = point;

                                            }

                                        }

                                    }

                                }
                                else
                                {

                                    // BOARD MOVE // PIXEL SELECT
                                    if (initialMousePosOnBoard.x >= 0 &&
                                   initialMousePosOnBoard.x < 100 &&
                                   initialMousePosOnBoard.y >= 0 &&
                                   initialMousePosOnBoard.y < 100 &&
                                    dragMode == DragMode.None)
                                    {

                                        // Zoomed board: the same hold can become a board move or a
                                        // selection. Moving farther than moveThreshold world units
                                        // from the press point turns it into a move.
                                        Vector2 dragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                                        if (Vector2.Distance(dragPos, initialMousePos) > moveThreshold)
                                        {

                                            // Init Drag, Board move
                                            dragMode = DragMode.Move;
                                            // The board position at the moment the move starts is
                                            // the base for all later drag frames, so the board
                                            // follows the pointer's total offset, not per-frame
                                            // steps.
                                            initialBoardPos = boardSpriteRenderer.transform.position;

                                        }

                                        // The long-press timer only counts down while dragMode is
                                        // None; once the hold becomes a move, this branch stops
                                        // running and the timer stops.
                                        touchPressedTime -= Time.deltaTime;

                                        // PIXEL SELECT // Long touch
                                        if (touchPressedTime < 0)
                                        {

                                            // After about 0.2 seconds of holding without passing
                                            // the threshold, roughly a dozen frames at 60 fps, the
                                            // hold becomes a selection. If the threshold and the
                                            // timer are both crossed in the same frame, this later
                                            // assignment wins and the hold selects.
                                            dragMode = DragMode.PixelSelect;

                                            Vector3 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                            // The current pointer is brought to z = 0 for the mask
                                            // test.
                                            clickPos.z = 0;

                                            // Mask
                                            if (!(boardMaskTopLeft.bounds.Contains(clickPos) ||
                                                boardMaskLeft.bounds.Contains(clickPos) ||
                                                boardMaskTop.bounds.Contains(clickPos) ||
                                                boardMaskBottom.bounds.Contains(clickPos)))
                                            {

                                                // The selection starts from the cell under the
                                                // pointer now, not where the press began.
                                                initialMousePosOnBoard = GetMousePosOnBoard();

                                                SelectAreaOnKeyDown();

                                            }
                                            else
                                            {
                                                // On a mask, the start becomes invalid and this hold
                                                // selects nothing.
                                                initialMousePosOnBoard = new Vector2(-1, -1);
                                            }

                                            // Pencil cancel
                                            penCancel.SetActive(true);
                                            // Pencil cancel fades in as the long press turns into
                                            // a selection; no sound plays at this step.
                                            penCancel.GetComponent<Image>().DOFade(0.5f, 0.1f);

                                            // Count width & height of area
                                            areaCount.gameObject.SetActive(true);

                                        }

                                    }
                                    else if (initialMousePosOnBoard.x != -1 && initialMousePosOnBoard.y != -1)
                                    {

                                        // BOARD MOVE
                                        if (dragMode == DragMode.Move)
                                        {

                                            // In Move mode every held frame drags the board, once
                                            // the pointer is past the threshold.
                                            Vector2 dragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                                            // Init Threshold
                                            if (Vector2.Distance(dragPos, initialMousePos) > moveThreshold)
                                            {

                                                // Zoom tutorial step 1
                                                if (zoomTuto.activeSelf && zoomTuto.GetComponent<Animator>().GetInteger("Step") == 1)
                                                {

                                                    // The first real board drag advances the zoom
                                                    // tutorial from step 1.
                                                    zoomTuto.GetComponent<OptionZoom>().Next();

                                                }

                                                Vector2 dist = dragPos - initialMousePos;
                                                // Board position = start position + pointer offset
                                                // since the press. Example: pressed at (0, 0),
                                                // pointer now at (0.5, -0.2), board started at (1,
                                                // 1), so it moves to (1.5, 0.8) before ClampBoard
                                                // limits it.
                                                boardSpriteRenderer.transform.position = initialBoardPos + (Vector3)dist;

                                                ClampBoard();

                                                DrawLine();

                                                ResizeTag();

                                            }

                                        }
                                        // SELECT PIXEL
                                        else if (dragMode == DragMode.PixelSelect)
                                        {
                                            // Selection on a zoomed board: same direction logic as
                                            // the unzoomed path, plus scrolling near the edges.
                                            Vector2 point = GetMousePosOnBoard();
                                            // dragPos is the pointer in world units, used only for
                                            // the edge scrolling below.
                                            Vector2 dragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                                            if (initialMousePosOnBoard.x != -1 && initialMousePosOnBoard.y != -1 &&
                                                initialMousePosOnBoard.x != -100 && initialMousePosOnBoard.y != -100 &&
                                                initialMousePosOnBoard.x != 100 && initialMousePosOnBoard.y != 100)
                                            {

                                                // Init drag mouse position and direction
                                                if (mouseDirection == MouseDirection.None)
                                                {

                                                    // Init direction with X
                                                    if (point.x < initialMousePosOnBoard.x)
                                                    {

                                                        // x before y, as in every scheme.
                                                        mouseDirection = MouseDirection.Left;

                                                    }
                                                    else if (point.x > initialMousePosOnBoard.x)
                                                    {

                                                        mouseDirection = MouseDirection.Right;

                                                    }
                                                    else if (point.y < initialMousePosOnBoard.y)
                                                    {

                                                        mouseDirection = MouseDirection.Down;

                                                    }
                                                    else if (point.y > initialMousePosOnBoard.y)
                                                    {
                                                        mouseDirection = MouseDirection.Up;

                                                    }

                                                }
                                                else if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                                {

                                                    // Horizontal lock ends on returning to the start
                                                    // column.
                                                    if (point.x == initialMousePosOnBoard.x)
                                                    {

                                                        mouseDirection = MouseDirection.None;

                                                    }

                                                }
                                                else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                                {
                                                    
                                                    // Vertical lock ends on returning to the start row.
                                                    if (point.y == initialMousePosOnBoard.y)
                                                    {

                                                        mouseDirection = MouseDirection.None;

                                                    }
                                                    
                                                }

                                                if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                                {

                                                    // Grows the selection along the row.
                                                    SelectAreaOnKeyPressedLeftAndRight(point);

                                                }
                                                else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                                {

                                                    // Grows the selection along the column.
                                                    SelectAreaOnKeyPressedUpAndDown(point);

                                                }
                                                else
                                                {

                                                    // Shows only the start cell while no axis is locked.
                                                    SelectAreaOnKeyPressedOrigin();

                                                }

                                                if (prevMousePosOnBoard != point)
                                                {

                                                    // Sound for each new cell.
                                                    SoundManager.Instance.PlaySFX(Strings.SFX_PIXEL_SELECT);

                                                    // Zoom tutorial hide
                                                    if (zoomTuto.activeSelf && zoomTuto.GetComponent<Animator>().GetInteger("Step") == 2)
                                                    {

                                                        // The first selection step on a zoomed board hides
                                                        // the zoom tutorial when it is on step 2, ending the
                                                        // tutorial.
                                                        zoomTuto.SetActive(false);

                                                    }

                                                }

                                                // Stored for the next frame's change test.
                                                prevMousePosOnBoard = point;

                                                //board move
                                                if (boardMaskLeft.bounds.Contains(dragPos) && (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right || mouseDirection == MouseDirection.None))
                                                {

                                                    // While the pointer is over the left mask during a
                                                    // horizontal or unlocked selection, the board moves
                                                    // right by one world unit per second to show the
                                                    // cells off to the left. The else-if chain scrolls
                                                    // toward at most one edge per frame, left first.
                                                    boardSpriteRenderer.transform.Translate(Vector2.right * Time.deltaTime);

                                                    ClampBoard();

                                                    DrawLine();

                                                    ResizeTag();

                                                }
                                                else if (boardMaskTop.bounds.Contains(dragPos) && (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down || mouseDirection == MouseDirection.None))
                                                {

                                                    // Pointer over the top mask during a vertical or
                                                    // unlocked selection: the board moves down to show
                                                    // rows above.
                                                    boardSpriteRenderer.transform.Translate(Vector2.down * Time.deltaTime);

                                                    ClampBoard();

                                                    DrawLine();

                                                    ResizeTag();

                                                }
                                                else if (dragPos.x > rightBottom.x && (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right || mouseDirection == MouseDirection.None))
                                                {

                                                    // The right edge is tested against rightBottom.x
                                                    // rather than a mask renderer; the board moves left
                                                    // to show columns to the right.
                                                    boardSpriteRenderer.transform.Translate(Vector2.left * Time.deltaTime);

                                                    ClampBoard();

                                                    DrawLine();

                                                    ResizeTag();

                                                }
                                                else if (boardMaskBottom.bounds.Contains(dragPos) && (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down || mouseDirection == MouseDirection.None))
                                                {

                                                    // Pointer over the bottom mask: the board moves up
                                                    // to show rows below.
                                                    boardSpriteRenderer.transform.Translate(Vector2.up * Time.deltaTime);

                                                    ClampBoard();

                                                    DrawLine();

                                                    ResizeTag();

                                                }

                                            }

                                        }

                                    }

                                }

                            }
                            else if (Input.GetKeyUp(KeyCode.Mouse0))
                            {

                                    // Reset prev Pos
                                    prevMousePosOnBoard = Vector2.one * -1;

                                    // Release: the counter hides and prevMousePosOnBoard goes back
                                    // to (-1, -1) so the next press sounds on its first cell.
                                    areaCount.gameObject.SetActive(false);

                                    // Over UI
                                    if (!EventSystem.current.currentSelectedGameObject)
                                    {
                                        // FINISHED PIXEL SELECT
                                        if (initialMousePosOnBoard.x >= 0 &&
                                       initialMousePosOnBoard.x < 100 &&
                                       initialMousePosOnBoard.y >= 0 &&
                                       initialMousePosOnBoard.y < 100)
                                        {

                                            // Reset focus
                                            if (dragMode == DragMode.PixelSelect || dragMode == DragMode.None)
                                            {

                                                // A release after a selection, or after a hold that
                                                // never became a move, plays the sound and commits.
                                                // A short tap on a zoomed board stays in None mode,
                                                // so it also fills its cell; a release after a board
                                                // move fills nothing.
                                                SoundManager.Instance.PlaySFX(Strings.SFX_PIXEL_SELECT);

                                                Vector2 point = GetMousePosOnBoard();

                                                // The end cell must not be exactly (-1, -1);
                                                // FillPixelOnKeyUp is followed by CheckRowAndColumn,
                                                // FillXOnKeyUp is not.
                                                if (initialMousePosOnBoard.x != -1 &&
                                                initialMousePosOnBoard.y != -1 &&
                                                point != new Vector2(-1, -1))
                                                {

                                                    if (isFillRightCheck)
                                                    {

                                                        FillPixelOnKeyUp(point);

                                                        CheckRowAndColumn();
                                                        
                                                    }
                                                    else
                                                    {

                                                        FillXOnKeyUp(point);

                                                    }

                                                    // The end cell becomes the next start, and the axis
                                                    // lock is cleared.
                                                    initialMousePosOnBoard = point;
                                                    mouseDirection = MouseDirection.None;

                                                }

                                                // Horizontal Line / Focus
                                                horizontalFocusLineSpriteRenderer.enabled = false;

                                                // Vertical Line / Focus
                                                verticalFocusLineSpriteRenderer.enabled = false;

                                                // Hide focus
                                                focusAreaSpriteRenderer.enabled = false;

                                                // Hide outline
                                                areaOutLine.SetActive(false);

                                            }

                                            // Hide pencil cancel
                                            penCancel.SetActive(false);

                                            // Reset Init, Board move, Init touch
                                            dragMode = DragMode.None;
                                            // Drag mode and the long-press timer reset only when
                                            // the start cell was valid and no UI object is
                                            // selected.
                                            touchPressedTime = 0.2f;

                                        }

                                    }

                            }

                        }
                        else
                        {

                            // Mouse position
                            // Portrait & Landscape
                            Vector3 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            // On touch devices the pointer position is computed once at the top of
                            // the switch and reused by every phase below.
                            clickPos.z = 0;

                            // Select phase on mobile
                            TouchPhase touchPhase = Input.touches[0].phase;

                            // Touch began
                            switch (touchPhase)
                            {

                                // Touch press: records the start only, as with the mouse press.
                                case TouchPhase.Began:

                                    // Over UI
                                    if (!EventSystem.current.IsPointerOverGameObject(0) && !EventSystem.current.IsPointerOverGameObject(-1))
                                    {

                                        // Mask
                                        if (!(boardMaskTopLeft.bounds.Contains(clickPos) ||
                                            boardMaskLeft.bounds.Contains(clickPos) ||
                                            boardMaskTop.bounds.Contains(clickPos) ||
                                            boardMaskBottom.bounds.Contains(clickPos)))
                                        {

                                            // Mouse position
                                            // Portrait & Landscape
                                            initialMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                            // initialMousePos is the move-threshold start point,
                                            // and initialMousePosOnBoard is the start cell.
                                            initialMousePosOnBoard = GetMousePosOnBoard();

                                        }
                                        else
                                        {

                                            // Masked or UI press: invalid start, so this touch
                                            // neither selects nor moves.
                                            initialMousePosOnBoard = new Vector2(-1, -1);

                                        }

                                    }
                                    else
                                    {
                                        initialMousePosOnBoard = new Vector2(-1, -1);
                                    }

                                    break;

                                case TouchPhase.Moved:
                                // Stationary with Moved keeps the long-press timer counting while
                                // the finger rests.
                                case TouchPhase.Stationary:

                                    // Unzoomed board on touch: the hold always selects.
                                    if (boardSpriteRenderer.transform.localScale == Vector3.one)
                                    {

                                        // PIXEL SELECT
                                        if (initialMousePosOnBoard.x >= 0 &&
                                       initialMousePosOnBoard.x < 100 &&
                                       initialMousePosOnBoard.y >= 0 &&
                                       initialMousePosOnBoard.y < 100 &&
                                       dragMode == DragMode.None)
                                        {
                                            
                                            // Unlike the mouse path, starting a selection on touch
                                            // plays no sound and shows no pencil cancel.
                                            dragMode = DragMode.PixelSelect;

                                            // Mask
                                            if (!(boardMaskTopLeft.bounds.Contains(clickPos) ||
                                                boardMaskLeft.bounds.Contains(clickPos) ||
                                                boardMaskTop.bounds.Contains(clickPos) ||
                                                boardMaskBottom.bounds.Contains(clickPos)))
                                            {

                                                // The start cell is read from the current touch if
                                                // it is not on a mask.
                                                initialMousePosOnBoard = GetMousePosOnBoard();

                                                SelectAreaOnKeyDown();

                                            }
                                            else
                                            {
                                                // A touch now on a mask invalidates the start for
                                                // the rest of the touch.
                                                initialMousePosOnBoard = new Vector2(-1, -1);
                                            }

                                            // Count width & height of area
                                            areaCount.gameObject.SetActive(true);

                                        }
                                        else
                                        {
                                            // PIXEL SELECT with Init Area
                                            if (initialMousePosOnBoard.x != -1 && initialMousePosOnBoard.y != -1)
                                            {

                                                // Later frames grow the selection from the start
                                                // cell.
                                                Vector2 point = GetMousePosOnBoard();
                                                // dragPos is used only for the edge scrolling below.
                                                Vector2 dragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                                                if (initialMousePosOnBoard.x != -1 &&
                                                initialMousePosOnBoard.y != -1 &&
                                                initialMousePosOnBoard.x != -100 &&
                                                initialMousePosOnBoard.y != -100 &&
                                                initialMousePosOnBoard.x != 100 &&
                                                initialMousePosOnBoard.y != 100)
                                                {

                                                    // Init drag mouse position and direction
                                                    if (mouseDirection == MouseDirection.None)
                                                    {

                                                        // Init direction with X
                                                        if (point.x < initialMousePosOnBoard.x)
                                                        {

                                                            // x before y when choosing the axis.
                                                            mouseDirection = MouseDirection.Left;

                                                        }
                                                        else if (point.x > initialMousePosOnBoard.x)
                                                        {

                                                            mouseDirection = MouseDirection.Right;

                                                        }
                                                        else if (point.y < initialMousePosOnBoard.y)
                                                        {

                                                            mouseDirection = MouseDirection.Down;

                                                        }
                                                        else if (point.y > initialMousePosOnBoard.y)
                                                        {
                                                            
                                                            mouseDirection = MouseDirection.Up;

                                                        }

                                                    }
                                                    else if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                                    {

                                                        // Horizontal lock ends on returning to the start
                                                        // column.
                                                        if (point.x == initialMousePosOnBoard.x)
                                                        {

                                                            mouseDirection = MouseDirection.None;

                                                        }

                                                    }
                                                    else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                                    {
                                                        
                                                        // Vertical lock ends on returning to the start row.
                                                        if (point.y == initialMousePosOnBoard.y)
                                                        {

                                                            mouseDirection = MouseDirection.None;

                                                        }
                                                        
                                                    }

                                                    if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                                    {

                                                        // Row growth.
                                                        SelectAreaOnKeyPressedLeftAndRight(point);

                                                    }
                                                    else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                                    {

                                                        // Column growth.
                                                        SelectAreaOnKeyPressedUpAndDown(point);

                                                    }
                                                    else
                                                    {

                                                        // Single start cell.
                                                        SelectAreaOnKeyPressedOrigin();

                                                    }

                                                    if (prevMousePosOnBoard != point)
                                                    {

                                                        // Sound for each new cell.
                                                        SoundManager.Instance.PlaySFX(Strings.SFX_PIXEL_SELECT);

                                                    }

                                                    prevMousePosOnBoard = point;

                                                    //board move
                                                    if (boardMaskLeft.bounds.Contains(dragPos) && mouseDirection == MouseDirection.Left)
                                                    {

                                                        // On an unzoomed touch board, edge scrolling needs
                                                        // the exact matching direction: the left mask
                                                        // scrolls only while the lock is Left, the top only
                                                        // for Up, the right only for Right, the bottom only
                                                        // for Down. The zoomed branches also accept the
                                                        // opposite direction on the same axis and None.
                                                        boardSpriteRenderer.transform.Translate(Vector2.right * Time.deltaTime);

                                                        ClampBoard();

                                                        DrawLine();

                                                        ResizeTag();

                                                    }
                                                    else if (boardMaskTop.bounds.Contains(dragPos) && mouseDirection == MouseDirection.Up)
                                                    {

                                                        // Top edge while dragging Up moves the board down.
                                                        boardSpriteRenderer.transform.Translate(Vector2.down * Time.deltaTime);

                                                        ClampBoard();

                                                        DrawLine();

                                                        ResizeTag();

                                                    }
                                                    else if (dragPos.x > rightBottom.x && mouseDirection == MouseDirection.Right)
                                                    {

                                                        // Right of rightBottom.x while dragging Right moves
                                                        // the board left.
                                                        boardSpriteRenderer.transform.Translate(Vector2.left * Time.deltaTime);

                                                        ClampBoard();

                                                        DrawLine();

                                                        ResizeTag();

                                                    }
                                                    else if (boardMaskBottom.bounds.Contains(dragPos) && mouseDirection == MouseDirection.Down)
                                                    {

                                                        // Bottom mask while dragging Down moves the board
                                                        // up.
                                                        boardSpriteRenderer.transform.Translate(Vector2.up * Time.deltaTime);

                                                        ClampBoard();

                                                        DrawLine();

                                                        ResizeTag();

                                                    }

                                                }

                                            }

                                        }

                                    }
                                    else
                                    {

                                        // BOARD MOVE // PIXEL SELECT
                                        if (initialMousePosOnBoard.x >= 0 &&
                                       initialMousePosOnBoard.x < 100 &&
                                       initialMousePosOnBoard.y >= 0 &&
                                       initialMousePosOnBoard.y < 100 &&
                                        dragMode == DragMode.None)
                                        {

                                            // Zoomed board on touch: the same threshold and
                                            // long-press rule as the mouse path decides between
                                            // move and select.
                                            Vector2 dragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                                            if (Vector2.Distance(dragPos, initialMousePos) > moveThreshold)
                                            {

                                                // Init Drag, Board move
                                                dragMode = DragMode.Move;
                                                // Board position captured as the base of the drag.
                                                initialBoardPos = boardSpriteRenderer.transform.position;

                                            }

                                            // The timer counts down only while still undecided.
                                            touchPressedTime -= Time.deltaTime;

                                            // PIXEL SELECT // Long touch
                                            if (touchPressedTime < 0)
                                            {

                                                // The long press wins over a move crossed in the
                                                // same frame.
                                                dragMode = DragMode.PixelSelect;

                                                // Mask
                                                if (!(boardMaskTopLeft.bounds.Contains(clickPos) ||
                                                    boardMaskLeft.bounds.Contains(clickPos) ||
                                                    boardMaskTop.bounds.Contains(clickPos) ||
                                                    boardMaskBottom.bounds.Contains(clickPos)))
                                                {

                                                    // The selection starts at the cell under the finger
                                                    // now.
                                                    initialMousePosOnBoard = GetMousePosOnBoard();

                                                    SelectAreaOnKeyDown();

                                                }
                                                else
                                                {
                                                    // Finger on a mask: the start is invalid.
                                                    initialMousePosOnBoard = new Vector2(-1, -1);
                                                }

                                                // Count width & height of area
                                                areaCount.gameObject.SetActive(true);

                                            }

                                        }
                                        else if (initialMousePosOnBoard.x != -1 && initialMousePosOnBoard.y != -1)
                                        {

                                            // BOARD MOVE
                                            if (dragMode == DragMode.Move)
                                            {

                                                // Board drag on touch, the same total-offset rule as
                                                // the mouse path.
                                                Vector2 dragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                                                // Init Threshold
                                                if (Vector2.Distance(dragPos, initialMousePos) > moveThreshold)
                                                {

                                                    // Zoom tutorial step 1
                                                    if (zoomTuto.activeSelf && zoomTuto.GetComponent<Animator>().GetInteger("Step") == 1)
                                                    {

                                                        // The first drag advances the zoom tutorial from
                                                        // step 1.
                                                        zoomTuto.GetComponent<OptionZoom>().Next();

                                                    }

                                                    Vector2 dist = dragPos - initialMousePos;
                                                    // Board follows the finger's offset from the press
                                                    // point, from the position at the move's start.
                                                    boardSpriteRenderer.transform.position = initialBoardPos + (Vector3)dist;

                                                    ClampBoard();

                                                    DrawLine();

                                                    ResizeTag();

                                                }

                                            }
                                            // SELECT PIXEL
                                            else if (dragMode == DragMode.PixelSelect)
                                            {
                                                // Zoomed touch selection, with edge scrolling.
                                                Vector2 point = GetMousePosOnBoard();
                                                // Finger position in world units for the edge tests.
                                                Vector2 dragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                                                if (initialMousePosOnBoard.x != -1 && initialMousePosOnBoard.y != -1 &&
                                                    initialMousePosOnBoard.x != -100 && initialMousePosOnBoard.y != -100 &&
                                                    initialMousePosOnBoard.x != 100 && initialMousePosOnBoard.y != 100)
                                                {

                                                    // Init drag mouse position and direction
                                                    if (mouseDirection == MouseDirection.None)
                                                    {

                                                        // Init direction with X
                                                        if (point.x < initialMousePosOnBoard.x)
                                                        {

                                                            // x before y.
                                                            mouseDirection = MouseDirection.Left;

                                                        }
                                                        else if (point.x > initialMousePosOnBoard.x)
                                                        {

                                                            mouseDirection = MouseDirection.Right;

                                                        }
                                                        else if (point.y < initialMousePosOnBoard.y)
                                                        {

                                                            mouseDirection = MouseDirection.Down;

                                                        }
                                                        else if (point.y > initialMousePosOnBoard.y)
                                                        {
                                                            mouseDirection = MouseDirection.Up;

                                                        }

                                                    }
                                                    else if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                                    {

                                                        // Horizontal lock ends on returning to the start
                                                        // column.
                                                        if (point.x == initialMousePosOnBoard.x)
                                                        {

                                                            mouseDirection = MouseDirection.None;

                                                        }

                                                    }
                                                    else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                                    {
                                                        
                                                        // Vertical lock ends on returning to the start row.
                                                        if (point.y == initialMousePosOnBoard.y)
                                                        {

                                                            mouseDirection = MouseDirection.None;

                                                        }
                                                        
                                                    }

                                                    if (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                                                    {

                                                        // Row growth.
                                                        SelectAreaOnKeyPressedLeftAndRight(point);

                                                    }
                                                    else if (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                                                    {

                                                        // Column growth.
                                                        SelectAreaOnKeyPressedUpAndDown(point);

                                                    }
                                                    else
                                                    {

                                                        // Single start cell.
                                                        SelectAreaOnKeyPressedOrigin();

                                                    }

                                                    if (prevMousePosOnBoard != point)
                                                    {

                                                        // Sound for each new cell; the tutorial closes if it
                                                        // is on step 2.
                                                        SoundManager.Instance.PlaySFX(Strings.SFX_PIXEL_SELECT);

                                                        // Zoom tutorial hide
                                                        if (zoomTuto.activeSelf && zoomTuto.GetComponent<Animator>().GetInteger("Step") == 2)
                                                        {

                                                            // Hides the zoom tutorial at its last step.
                                                            zoomTuto.SetActive(false);

                                                        }

                                                    }

                                                    // Stored for the next frame's change test.
                                                    prevMousePosOnBoard = point;

                                                    //board move
                                                    if (boardMaskLeft.bounds.Contains(dragPos) && (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right || mouseDirection == MouseDirection.None))
                                                    {

                                                        // Zoomed: left mask scrolls for Left, Right or no
                                                        // direction, left edge first in the chain.
                                                        boardSpriteRenderer.transform.Translate(Vector2.right * Time.deltaTime);

                                                        ClampBoard();

                                                        DrawLine();

                                                        ResizeTag();

                                                    }
                                                    else if (boardMaskTop.bounds.Contains(dragPos) && (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down || mouseDirection == MouseDirection.None))
                                                    {

                                                        // Top mask scrolls down for Up, Down or no
                                                        // direction.
                                                        boardSpriteRenderer.transform.Translate(Vector2.down * Time.deltaTime);

                                                        ClampBoard();

                                                        DrawLine();

                                                        ResizeTag();

                                                    }
                                                    else if (dragPos.x > rightBottom.x && (mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right || mouseDirection == MouseDirection.None))
                                                    {

                                                        // Past rightBottom.x scrolls left for Left, Right or
                                                        // no direction.
                                                        boardSpriteRenderer.transform.Translate(Vector2.left * Time.deltaTime);

                                                        ClampBoard();

                                                        DrawLine();

                                                        ResizeTag();

                                                    }
                                                    else if (boardMaskBottom.bounds.Contains(dragPos) && (mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down || mouseDirection == MouseDirection.None))
                                                    {

                                                        // Bottom mask scrolls up for Up, Down or no
                                                        // direction.
                                                        boardSpriteRenderer.transform.Translate(Vector2.up * Time.deltaTime);

                                                        ClampBoard();

                                                        DrawLine();

                                                        ResizeTag();

                                                    }

                                                }

                                            }

                                        }

                                    }

                                    break;

                                // Touch release of the default scheme; there is no check for a
                                // selected UI object here.
                                case TouchPhase.Ended:

                                    // Init BOARD MOVE
                                    // Reset prev Pos
                                    prevMousePosOnBoard = Vector2.one * -1;

                                    areaCount.gameObject.SetActive(false);

                                    // FINISHED PIXEL SELECT
                                    if (dragMode == DragMode.PixelSelect || dragMode == DragMode.None)
                                    {

                                        // A release after a selection or an undecided hold commits
                                        // the end cell; a release after a board move does not.
                                        Vector2 point = GetMousePosOnBoard();

                                        if (initialMousePosOnBoard.x >= 0 &&
                                            initialMousePosOnBoard.x < 100 &&
                                            initialMousePosOnBoard.y >= 0 &&
                                            initialMousePosOnBoard.y < 100)
                                        {

                                            // The sound needs a valid start cell; the fill also
                                            // needs an end other than exactly (-1, -1).
                                            SoundManager.Instance.PlaySFX(Strings.SFX_PIXEL_SELECT);

                                            if (point != new Vector2(-1, -1))
                                            {

                                                if (isFillRightCheck)
                                                {

                                                    // FillPixelOnKeyUp is followed by CheckRowAndColumn;
                                                    // the X path skips the row and column check.
                                                    FillPixelOnKeyUp(point);

                                                    CheckRowAndColumn();
                                                }
                                                else
                                                {

                                                    FillXOnKeyUp(point);

                                                }

                                                // End cell becomes the next start; the axis lock is
                                                // cleared.
                                                initialMousePosOnBoard = point;
                                                mouseDirection = MouseDirection.None;

                                            }

                                        }

                                        // Horizontal Line / Focus
                                        horizontalFocusLineSpriteRenderer.enabled = false;

                                        // Vertical Line / Focus
                                        verticalFocusLineSpriteRenderer.enabled = false;

                                        // Hide focus
                                        focusAreaSpriteRenderer.enabled = false;

                                        // Hide outline
                                        areaOutLine.SetActive(false);

                                    }

                                    // Reset Init, Board move, Init touch
                                    dragMode = DragMode.None;
                                    // Unlike the mouse release, drag mode and the long-press timer
                                    // reset after every touch release, whatever the start cell
                                    // was.
                                    touchPressedTime = 0.2f;

                                    break;

                            }

                        }

                    }
                    #endregion

                }

                // Cleared on every single-touch frame, after the selection code was skipped when
                // set, so selection resumes one frame after a pinch ends.
                isMultiTouch = false;

            }

        }

    }
    #endregion
}
