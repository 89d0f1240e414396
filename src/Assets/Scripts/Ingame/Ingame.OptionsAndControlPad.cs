/*
 * Handles the in-game options panel and the on-screen control pad for the puzzle board. Each
 * option toggle plays a button sound and saves its state to PlayerPrefs. The magnifier, map colour
 * and checks take effect at once, while ControlPadSpeed is read back later. Direction buttons only
 * raise flags, and ControlPadUpdater counts down with Time.deltaTime to turn a held flag into
 * repeated steps. In scroll mode a step moves a focus cell away from the anchor cell
 * initialMousePosOnBoard, clamped to the board, and a check or X press fills from there. Otherwise
 * a step moves the anchor itself, wrapping at the edges, and fills while a check or X key is held.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class Ingame : MonoBehaviour
{
    private enum DragMode { None, PixelSelect, Move }
    /// <summary>
    /// Records the axis the scroll-mode focus has left the anchor along; None means the focus sits
    /// on the anchor, so either axis may be used.
    /// </summary>
    private enum MouseDirection { None, Left, Up, Right, Down}

    /* 확대경 */
    private void SetMagnifying()
    {
        // Reads the saved flag rather than a parameter, so callers must store Magnifying before
        // calling; any value other than 1 turns the magnifier off.
        if (PlayerPrefs.GetInt("Magnifying") == 1)
        {
            magnifyCamera.gameObject.SetActive(true);
            // The camera is shown before it scales up from whatever scale it has; on the off path
            // it is hidden only after its scale-down tween completes.
            magnifyCamera.transform.DOScale(1, 0.5f);

            /* 확대경이 보드에 들어가기 위한 벡터 산출 시작 */
            float gridBoardPosX = magnifyCamera.transform.localPosition.x - boardSpriteRenderer.bounds.min.x;
            // Cell width is the board's width divided by the number of cells per side, e.g. bounds
            // -5 to 5 with size 10 give delX = 1.
            delX = (boardSpriteRenderer.bounds.max.x - boardSpriteRenderer.bounds.min.x) / imageInfo.size;

            float gridBoardPosY = magnifyCamera.transform.localPosition.y - boardSpriteRenderer.bounds.min.y;
            delY = (boardSpriteRenderer.bounds.max.y - boardSpriteRenderer.bounds.min.y) / imageInfo.size;

            // Truncating to int gives the cell under the magnifier; with the numbers above, a
            // camera x of 2.3 gives gridBoardPosX 7.3 and column 7.
            initialMousePosOnBoard.x = (int)(gridBoardPosX / delX);
            initialMousePosOnBoard.y = (int)(gridBoardPosY / delY);
            OnControlPadAndMagnifyingOnBoard();
        }
        else
        {
            magnifyCamera.transform.DOScale(0, 0.5f).OnComplete(() => {
                magnifyCamera.gameObject.SetActive(false);
            });
            OffControlPadAndMagnifyingOnBoard();
        }
    }

    /* 하트 모드 라디오 버튼 이벤트 */
    public void LifeModeToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        PlayerPrefs.SetInt("LifeMode", (value ? 1 : 0));
        // The heart display follows the toggle, and the answer and row checks are re-run only when
        // the mode is switched on.
        heart.SetActive(value);
        if (value)
        {
            CheckAnswer();
            CheckRowAndColumn();
        }
    }

    /* 자동 검사 라디오 버튼 이벤트 */
    public void AutoCheckToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        PlayerPrefs.SetInt("AutoCheck", (value ? 1 : 0));
        // Re-run in both directions so the row and column marks match the new setting at once.
        CheckRowAndColumn();
    }

    /* X 자동 완성 라디오 버튼 이벤트 */
    public void AutoFillToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        PlayerPrefs.SetInt("AutoFill", (value ? 1 : 0));
    }

    /* 색상처리 라디오 버튼 이벤트 */
    public void MapColorToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        PlayerPrefs.SetInt("MapColor", (value ? 1 : 0));
        ChangeMapColor();
    }
    
    /* 색상 처리 */
    private void ChangeMapColor()
    {
        // Repaints every filled cell of the board texture, choosing between the per-colour
        // palettes and the plain fill colours.
        if (PlayerPrefs.GetInt("MapColor") == 1)
        {
            for (int i = 0; i < imageInfo.size; i++)
            {
                for (int j = 0; j < imageInfo.size; j++)
                {
                    // mapChecker is flat, with j as the row: for size 10, cell i=3, j=2 reads
                    // index 23; only cells marked '1' are repainted.
                    if (mapChecker[j * imageInfo.size + i].Equals('1'))
                    {
                        // Finds the first palette whose sample entry equals the map texture's
                        // pixel for this cell, paints the cell from a randomly chosen block of
                        // that palette and stops; cells with no match keep their current pixels.
                        for (int k = 0; k < coloredPixels.Count; k++)
                        {
                            if (coloredPixels[k][0][435] == mapTexture2D.GetPixel(i, j))
                            {
                                // Each board cell covers a dpiMultiplier by dpiMultiplier block of
                                // texture pixels, starting at the cell index times dpiMultiplier.
                                boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, j * dpiMultiplier, dpiMultiplier, dpiMultiplier, coloredPixels[k][UnityEngine.Random.Range(0, coloredPixels[k].Count)]);
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < imageInfo.size; i++)
            {
                for (int j = 0; j < imageInfo.size; j++)
                {
                    if (mapChecker[j * imageInfo.size + i].Equals('1'))
                    {
                        // Random.Range with int bounds excludes the upper bound, so one of the
                        // first four entries of oneColors is picked per cell.
                        boardSpriteRenderer.sprite.texture.SetPixels(i * dpiMultiplier, j * dpiMultiplier, dpiMultiplier, dpiMultiplier, oneColors[UnityEngine.Random.Range(0, 4)]);
                    }
                }
            }
        }
        // Apply runs once after all SetPixels calls so the texture is uploaded a single time.
        boardSpriteRenderer.sprite.texture.Apply();
    }

    /* 스크롤 모드 라디오 버튼 이벤트 */
    public void ScrollPadToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        isScrollMode = value;
        scrollPadOn.SetActive(value);
        areaCount.gameObject.SetActive(value);
        SelectAreaOnKeyDown();
        if (value)
        {
            // When scroll mode turns on, the focus starts at the anchor cell, so no area is
            // extended yet.
            controlPadFocusPosIndex = initialMousePosOnBoard;
        }
    }

    /* 이전 버튼 이벤트 */
    public void BackButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        // Setting allowSceneActivation lets the preloaded previous scene finish loading; clearing
        // prevScene afterwards keeps it from being activated twice.
        if (Singleton<GameManager>.Instance.prevScene != null) Singleton<GameManager>.Instance.prevScene.allowSceneActivation = true;
        Singleton<GameManager>.Instance.prevScene = null;
    }

    /* 리셋 버튼 이벤트 */
    public void ResetButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        // A single-cell puzzle saves under the plain image key; a divided one saves under the key
        // plus "_" and the part index, e.g. "cat" and 2 give "cat_2".
        if (imageInfo.gridByCellCount.Equals(Vector2.one))
        {
            if (PlayerPrefs.HasKey(Singleton<GameManager>.Instance.imageKey))
            {
                PlayerPrefs.DeleteKey(Singleton<GameManager>.Instance.imageKey);
            }
        }
        else
        {
            if (PlayerPrefs.HasKey(Singleton<GameManager>.Instance.imageKey + "_" + Singleton<GameManager>.Instance.gridIndex))
            {
                PlayerPrefs.DeleteKey(Singleton<GameManager>.Instance.imageKey + "_" + Singleton<GameManager>.Instance.gridIndex);
            }
        }
        Singleton<GameManager>.Instance.prevScene = null;
        // Reloading the active scene restarts the puzzle with its saved progress removed.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /* 컨트롤패드 조작 */
    private void ControlPadUpdater()
    {
        // Only one direction is handled per call, in the order left, up, right, down, so holding
        // two buttons moves along the first one only.
        if (isScrollMode)
        {
            if (isLeftKey)
            {
                // The delay is zeroed when keys are released, so the first call of a new press
                // steps at once and later steps wait for the delay.
                controlPadButtonDelay -= Time.deltaTime;
                if (controlPadButtonDelay <= 0)
                {
                    // Scroll mode repeats every 0.5, 0.25 or 0.1 seconds for speed 0, 1 or any
                    // other value.
                    if (PlayerPrefs.GetInt("ControlPadSpeed") == 0)
                    {
                        controlPadButtonDelay = 0.5f;
                    }
                    else if (PlayerPrefs.GetInt("ControlPadSpeed") == 1)
                    {
                        controlPadButtonDelay = 0.25f;
                    }
                    else
                    {
                        controlPadButtonDelay = 0.1f;
                    }

                    // A horizontal step is allowed only while the focus is on the anchor or
                    // already moving horizontally, keeping the selection to one line.
                    if (mouseDirection == MouseDirection.None || mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                    {
                        if (controlPadFocusPosIndex.x > 0)
                        {
                            controlPadFocusPosIndex.x--;
                        }

                        if (mouseDirection == MouseDirection.None)
                        {
                            if (initialMousePosOnBoard.x != controlPadFocusPosIndex.x)
                            {
                                mouseDirection = MouseDirection.Left;
                            }
                        }
                        else
                        {
                            // Once the focus comes back to the anchor, the direction is cleared so
                            // the other axis becomes usable again.
                            if (initialMousePosOnBoard == controlPadFocusPosIndex)
                            {
                                mouseDirection = MouseDirection.None;
                            }
                        }

                        SelectAreaOnKeyPressedLeftAndRight(controlPadFocusPosIndex);
                    }
                }
            }
            else if (isUpKey)
            {
                controlPadButtonDelay -= Time.deltaTime;
                if (controlPadButtonDelay <= 0)
                {
                    if (PlayerPrefs.GetInt("ControlPadSpeed") == 0)
                    {
                        controlPadButtonDelay = 0.5f;
                    }
                    else if (PlayerPrefs.GetInt("ControlPadSpeed") == 1)
                    {
                        controlPadButtonDelay = 0.25f;
                    }
                    else
                    {
                        controlPadButtonDelay = 0.1f;
                    }

                    if (mouseDirection == MouseDirection.None || mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                    {
                        // Up raises y, so row 0 is the bottom of the board, as with texture
                        // coordinates.
                        if (controlPadFocusPosIndex.y < imageInfo.size - 1)
                        {
                            controlPadFocusPosIndex.y++;
                        }

                        if (mouseDirection == MouseDirection.None)
                        {
                            if (initialMousePosOnBoard.y != controlPadFocusPosIndex.y)
                            {
                                mouseDirection = MouseDirection.Up;
                            }
                        }
                        else
                        {
                            if (initialMousePosOnBoard == controlPadFocusPosIndex)
                            {
                                mouseDirection = MouseDirection.None;
                            }
                        }

                        SelectAreaOnKeyPressedUpAndDown(controlPadFocusPosIndex);
                    }
                }
            }
            else if (isRightKey)
            {
                controlPadButtonDelay -= Time.deltaTime;
                if (controlPadButtonDelay <= 0)
                {
                    if (PlayerPrefs.GetInt("ControlPadSpeed") == 0)
                    {
                        controlPadButtonDelay = 0.5f;
                    }
                    else if (PlayerPrefs.GetInt("ControlPadSpeed") == 1)
                    {
                        controlPadButtonDelay = 0.25f;
                    }
                    else
                    {
                        controlPadButtonDelay = 0.1f;
                    }

                    if (mouseDirection == MouseDirection.None || mouseDirection == MouseDirection.Left || mouseDirection == MouseDirection.Right)
                    {
                        if (controlPadFocusPosIndex.x < imageInfo.size - 1)
                        {
                            controlPadFocusPosIndex.x++;
                        }

                        if (mouseDirection == MouseDirection.None)
                        {
                            if (initialMousePosOnBoard.x != controlPadFocusPosIndex.x)
                            {
                                mouseDirection = MouseDirection.Right;
                            }
                        }
                        else
                        {
                            if (initialMousePosOnBoard == controlPadFocusPosIndex)
                            {
                                mouseDirection = MouseDirection.None;
                            }
                        }

                        SelectAreaOnKeyPressedLeftAndRight(controlPadFocusPosIndex);
                    }
                }
            }
            else if (isDownKey)
            {
                controlPadButtonDelay -= Time.deltaTime;
                if (controlPadButtonDelay <= 0)
                {
                    if (PlayerPrefs.GetInt("ControlPadSpeed") == 0)
                    {
                        controlPadButtonDelay = 0.5f;
                    }
                    else if (PlayerPrefs.GetInt("ControlPadSpeed") == 1)
                    {
                        controlPadButtonDelay = 0.25f;
                    }
                    else
                    {
                        controlPadButtonDelay = 0.1f;
                    }

                    if (mouseDirection == MouseDirection.None || mouseDirection == MouseDirection.Up || mouseDirection == MouseDirection.Down)
                    {
                        if (controlPadFocusPosIndex.y > 0)
                        {
                            controlPadFocusPosIndex.y--;
                        }

                        if (mouseDirection == MouseDirection.None)
                        {
                            if (initialMousePosOnBoard.y != controlPadFocusPosIndex.y)
                            {
                                mouseDirection = MouseDirection.Down;
                            }
                        }
                        else
                        {
                            if (initialMousePosOnBoard == controlPadFocusPosIndex)
                            {
                                mouseDirection = MouseDirection.None;
                            }
                        }

                        SelectAreaOnKeyPressedUpAndDown(controlPadFocusPosIndex);
                    }
                }
            }

            // A check or X press in scroll mode fills from the focus, switches the scroll pad off
            // and makes the focus the new anchor for the next selection.
            if (isCheckKey)
            {
                FillPixelOnKeyUp(controlPadFocusPosIndex);
                // Turning the toggle off is expected to run ScrollPadToggle(false) through the
                // toggle's event, hiding the pad and area count.
                scrollPad.GetComponent<Toggle>().isOn = false;
                boardSpriteRenderer.sprite.texture.Apply();
                initialMousePosOnBoard = controlPadFocusPosIndex;
                SelectAreaOnKeyDown();
                CheckRowAndColumn();
                CheckAnswer();
            }
            else if (isXKey)
            {
                FillXOnKeyUp(controlPadFocusPosIndex);
                scrollPad.GetComponent<Toggle>().isOn = false;
                boardSpriteRenderer.sprite.texture.Apply();
                initialMousePosOnBoard = controlPadFocusPosIndex;
                SelectAreaOnKeyDown();
            }
        }
        else
        {
            if (isLeftKey)
            {
                controlPadButtonDelay -= Time.deltaTime;
                if (controlPadButtonDelay <= 0)
                {
                    if (PlayerPrefs.GetInt("ControlPadSpeed") == 0)
                    {
                        // Normal mode uses 0.4, 0.3 or 0.2 seconds; e.g. at speed 1, holding a key
                        // for one second steps at about 0, 0.3, 0.6 and 0.9 seconds.
                        controlPadButtonDelay = 0.4f;
                    }
                    else if (PlayerPrefs.GetInt("ControlPadSpeed") == 1)
                    {
                        controlPadButtonDelay = 0.3f;
                    }
                    else
                    {
                        controlPadButtonDelay = 0.2f;
                    }

                    // Moving past an edge wraps around: from column 0, left goes to column size -
                    // 1.
                    initialMousePosOnBoard.x--;
                    if (initialMousePosOnBoard.x < 0)
                    {
                        initialMousePosOnBoard.x = imageInfo.size - 1;
                    }

                    // Moves the magnifier and control pad marker to the new anchor before filling,
                    // so the shown cell and the filled cell agree.
                    OnControlPadAndMagnifyingOnBoard();

                    // Filling on every step while check is held lets the player paint a line by
                    // keeping check pressed and moving.
                    if (isCheckKey)
                    {
                        FillPixelOnKeyUp(initialMousePosOnBoard);
                        boardSpriteRenderer.sprite.texture.Apply();
                        CheckRowAndColumn();
                        CheckAnswer();
                    }
                    else if (isXKey)
                    {
                        FillXOnKeyUp(initialMousePosOnBoard);
                        boardSpriteRenderer.sprite.texture.Apply();
                    }
                }
            }
            else if (isUpKey)
            {
                controlPadButtonDelay -= Time.deltaTime;
                if (controlPadButtonDelay <= 0)
                {
                    if (PlayerPrefs.GetInt("ControlPadSpeed") == 0)
                    {
                        controlPadButtonDelay = 0.4f;
                    }
                    else if (PlayerPrefs.GetInt("ControlPadSpeed") == 1)
                    {
                        controlPadButtonDelay = 0.3f;
                    }
                    else
                    {
                        controlPadButtonDelay = 0.2f;
                    }

                    initialMousePosOnBoard.y++;
                    if (initialMousePosOnBoard.y > imageInfo.size - 1)
                    {
                        initialMousePosOnBoard.y = 0;
                    }

                    OnControlPadAndMagnifyingOnBoard();

                    if (isCheckKey)
                    {
                        FillPixelOnKeyUp(initialMousePosOnBoard);
                        boardSpriteRenderer.sprite.texture.Apply();
                        CheckRowAndColumn();
                        CheckAnswer();
                    }
                    else if (isXKey)
                    {
                        FillXOnKeyUp(initialMousePosOnBoard);
                        boardSpriteRenderer.sprite.texture.Apply();
                    }
                }
            }
            else if (isRightKey)
            {
                controlPadButtonDelay -= Time.deltaTime;
                if (controlPadButtonDelay <= 0)
                {
                    if (PlayerPrefs.GetInt("ControlPadSpeed") == 0)
                    {
                        controlPadButtonDelay = 0.4f;
                    }
                    else if (PlayerPrefs.GetInt("ControlPadSpeed") == 1)
                    {
                        controlPadButtonDelay = 0.3f;
                    }
                    else
                    {
                        controlPadButtonDelay = 0.2f;
                    }

                    initialMousePosOnBoard.x++;
                    if (initialMousePosOnBoard.x > imageInfo.size - 1)
                    {
                        initialMousePosOnBoard.x = 0;
                    }

                    OnControlPadAndMagnifyingOnBoard();

                    if (isCheckKey)
                    {
                        FillPixelOnKeyUp(initialMousePosOnBoard);
                        boardSpriteRenderer.sprite.texture.Apply();
                        CheckRowAndColumn();
                        CheckAnswer();
                    }
                    else if (isXKey)
                    {
                        FillXOnKeyUp(initialMousePosOnBoard);
                        boardSpriteRenderer.sprite.texture.Apply();
                    }
                }
            }
            else if (isDownKey)
            {
                controlPadButtonDelay -= Time.deltaTime;
                if (controlPadButtonDelay <= 0)
                {
                    if (PlayerPrefs.GetInt("ControlPadSpeed") == 0)
                    {
                        controlPadButtonDelay = 0.4f;
                    }
                    else if (PlayerPrefs.GetInt("ControlPadSpeed") == 1)
                    {
                        controlPadButtonDelay = 0.3f;
                    }
                    else
                    {
                        controlPadButtonDelay = 0.2f;
                    }

                    initialMousePosOnBoard.y--;
                    if (initialMousePosOnBoard.y < 0)
                    {
                        initialMousePosOnBoard.y = imageInfo.size - 1;
                    }

                    OnControlPadAndMagnifyingOnBoard();

                    if (isCheckKey)
                    {
                        FillPixelOnKeyUp(initialMousePosOnBoard);
                        boardSpriteRenderer.sprite.texture.Apply();
                        CheckRowAndColumn();
                        CheckAnswer();
                    }
                    else if (isXKey)
                    {
                        FillXOnKeyUp(initialMousePosOnBoard);
                        boardSpriteRenderer.sprite.texture.Apply();
                    }
                }
            }
        }
    }

    public void LeftButton()
    {
        isLeftKey = true;
        controlPad.GetChild(0).GetComponent<Image>().DOFade(0.5f, 0.1f);
    }

    public void UpButton()
    {
        isUpKey = true;
        controlPad.GetChild(1).GetComponent<Image>().DOFade(0.5f, 0.1f);
    }

    public void RightButton()
    {
        isRightKey = true;
        controlPad.GetChild(2).GetComponent<Image>().DOFade(0.5f, 0.1f);
    }

    public void DownButton()
    {
        isDownKey = true;
        controlPad.GetChild(3).GetComponent<Image>().DOFade(0.5f, 0.1f);
    }

    public void ReleaseControlPadKey()
    {
        isLeftKey = false;
        isRightKey = false;
        isUpKey = false;
        isDownKey = false;
        // Restores full opacity for each child but the last; children 0 to 3 are the direction
        // buttons faded by the press handlers.
        for (int i = 0; i < controlPad.childCount - 1; i++)
        {
            controlPad.GetChild(i).GetComponent<Image>().DOFade(1, 0.1f);
        }
        // Zeroing the delay makes the next press step on its first update.
        controlPadButtonDelay = 0;
    }

    public void CheckButton()
    {
        // Check and X presses do nothing unless the control pad option is saved as 1.
        if (PlayerPrefs.GetInt("ControlPad") == 1)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");
            isCheckKey = true;
            checkToggle.GetComponent<Image>().DOFade(1, 0.1f);
            // The anchor cell is filled at press time; holding the key then fills further cells as
            // the direction keys move the anchor.
            FillPixelOnKeyUp(initialMousePosOnBoard);
            areaCount.gameObject.SetActive(false);
            CheckRowAndColumn();
            CheckAnswer();
        }
    }

    public void XButton()
    {
        if (PlayerPrefs.GetInt("ControlPad") == 1)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");
            isXKey = true;
            xToggle.GetComponent<Image>().DOFade(1, 0.1f);
            FillXOnKeyUp(initialMousePosOnBoard);
            areaCount.gameObject.SetActive(false);
        }
    }

    public void ReleaseCheckKey()
    {
        isCheckKey = false;
        // Releasing fades the button back to half opacity, the same level as an idle button.
        checkToggle.GetComponent<Image>().DOFade(0.5f, 0.1f);
    }

    public void ReleaseXKey()
    {
        isXKey = false;
        xToggle.GetComponent<Image>().DOFade(0.5f, 0.1f);
    }

    /* UI 바깥쪽 터치시 이벤트 */
    public void UIBack()
    {
        // Touching outside the panel closes the options panel through its toggle.
        configToggle.isOn = false;
    }
}
