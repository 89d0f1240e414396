/*
 * Runs the in-game settings panel and the on-screen control pad of the Ingame component. Choices
 * are stored in PlayerPrefs or passed to the sound manager. SetToggles copies the stored keys into
 * the UI toggles and then subscribes the handlers, so each later change runs a handler that plays
 * a click, writes a key and animates the layout with DOTween. SetControlPad builds the starting
 * layout from the same keys, and ControlPadToggle and MoveControlPad animate later changes. The
 * control pad and the magnifier exclude each other: turning one on switches the other's toggle
 * off, and that toggle's listener then runs its off branch. isFillRightCheck carries the last
 * check-or-X choice into the layout used when the pad is off.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Random = UnityEngine.Random;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public partial class Ingame : MonoBehaviour
{
    /// <summary>
    /// 컨트롤패드 세팅
    /// </summary>
    void SetControlPad()
    {
        // In pad mode, the pad and the check/X group start below the screen and rise into place
        // over one second. PlayerPrefs.GetInt returns 0 for a missing key, so an unset ControlPad
        // key takes the no-pad branch.
        if (PlayerPrefs.GetInt("ControlPad") == 1)
        {
            controlPad.gameObject.SetActive(true);

            // ControlPadPos 0 puts the pad on the left at x -180 and the check/X group on the
            // right at x 170. Any other value mirrors both.
            if(PlayerPrefs.GetInt("ControlPadPos") == 0)
            {
                // Tall screens (height/width of 2 or more) use a factor of 120, others 85. For
                // example, 1080x2400 gives 2.22, so the start Y is -120*2400/1080 = -266.7 plus
                // the banner height, and the pad rises to +266.7 plus the banner height. 1080x1920
                // gives 1.78 and uses 85, for about ±151.1.
                if(((float)Screen.height / (float)Screen.width) >= 2f)
                {
                    controlPad.anchoredPosition = new Vector2(-180, -120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                    checkAndXToggles.anchoredPosition = new Vector2(170, -120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                }
                else
                {
                    controlPad.anchoredPosition = new Vector2(-180, -85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                    checkAndXToggles.anchoredPosition = new Vector2(170, -85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                }
            }
            else
            {
                if(((float)Screen.height / (float)Screen.width) >= 2f)
                {
                    controlPad.anchoredPosition = new Vector2(180, -120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                    checkAndXToggles.anchoredPosition = new Vector2(-170, -120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                }
                else
                {
                    controlPad.anchoredPosition = new Vector2(180, -85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                    checkAndXToggles.anchoredPosition = new Vector2(-170, -85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                }
            }

            // Inside the group, check and X sit 130 units apart in pad mode and 240 apart without
            // the pad.
            checkToggle.anchoredPosition = new Vector2(65, 0);
            xToggle.anchoredPosition = new Vector2(-65, 0);

            scrollPad.gameObject.SetActive(true);
            scrollPad.localScale = Vector3.one;

            // The scroll pad starts at -150 and its tween ends 50 units above the pad's resting
            // height.
            scrollPad.anchoredPosition = new Vector2(0, -150);

            if(((float)Screen.height / (float)Screen.width) >= 2f)
            {
                controlPad.DOAnchorPosY(120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 1.0f);
                checkAndXToggles.DOAnchorPosY(120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 1.0f);
                scrollPad.DOAnchorPosY(120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight() + 50, 1.0f);
            }
            else
            {
                controlPad.DOAnchorPosY(85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 1.0f);
                checkAndXToggles.DOAnchorPosY(85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 1.0f);
                scrollPad.DOAnchorPosY(85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight() + 50, 1.0f);
            }

            // In pad mode, check and X are dimmed, their child icons are made fully transparent
            // and they are made non-interactable, so neither can be picked by tapping.
            checkToggle.GetComponent<Image>().DOFade(0.5f, 0.1f);
            checkToggle.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0);
            checkToggle.GetComponent<Toggle>().interactable = false;
            xToggle.GetComponent<Image>().DOFade(0.5f, 0.1f);
            xToggle.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0);
            xToggle.GetComponent<Toggle>().interactable = false;

            // The scale is reset to one because ControlPadToggle's off branch shrinks this option
            // panel to zero.
            controlPadOption.localScale = Vector3.one;
            controlPadOption.gameObject.SetActive(true);

            OnControlPadAndMagnifyingOnBoard();
        }
        else
        {
            // Without the pad, only the check/X group rises into view, centred at x 0.
            controlPad.gameObject.SetActive(false);

            checkToggle.anchoredPosition = new Vector2(120, 0);
            xToggle.anchoredPosition = new Vector2(-120, 0);

            scrollPad.gameObject.SetActive(false);

            controlPadOption.localScale = Vector3.zero;
            controlPadOption.gameObject.SetActive(false);

            if(((float)Screen.height / (float)Screen.width) >= 2f)
            {
                checkAndXToggles.anchoredPosition = new Vector2(0, -120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                checkAndXToggles.DOAnchorPosY(120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 1.0f);
            }
            else
            {
                checkAndXToggles.anchoredPosition = new Vector2(0, -85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                checkAndXToggles.DOAnchorPosY(85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 1.0f);
            }
        }
    }

    /// <summary>
    /// Toggle들의 초기세팅
    /// </summary>
    void SetToggles()
    {
        // Each isOn is set before any listener is added. Assigning isOn fires onValueChanged when
        // the value changes, so this order keeps the initial sync from playing clicks, rewriting
        // keys or starting animations. Missing keys read as 0, which means off.
        bgmToggle.isOn = PlayerPrefs.GetInt("BGM") == 1 ? true : false;
        sfxToggle.isOn = PlayerPrefs.GetInt("SFX") == 1 ? true : false;
        controlPadToggle.isOn = PlayerPrefs.GetInt("ControlPad") == 1 ? true : false;
        magnifyToggle.isOn = PlayerPrefs.GetInt("Magnifying") == 1 ? true : false;
        lifeModeToggle.isOn = PlayerPrefs.GetInt("LifeMode") == 1 ? true : false;
        autoCheckToggle.isOn = PlayerPrefs.GetInt("AutoCheck") == 1 ? true : false;
        autoFillToggle.isOn = PlayerPrefs.GetInt("AutoFill") == 1 ? true : false;
        mapColorToggle.isOn = PlayerPrefs.GetInt("MapColor") == 1 ? true : false;
        heart.SetActive(PlayerPrefs.GetInt("LifeMode") == 1 ? true : false);

        // The stored speed is 0 for slow and 1 for normal. Any other value selects fast, and an
        // unset key selects slow.
        if(PlayerPrefs.GetInt("ControlPadSpeed") == 0)
        {
            controlPadSlowSpeedToggle.isOn = true;
        }
        else if(PlayerPrefs.GetInt("ControlPadSpeed") == 1)
        {
            controlPadNormalSpeedToggle.isOn = true;
        }
        else
        {
            controlPadFastSpeedToggle.isOn = true;
        }

        // Only 0 means left, so an unset key shows the pad on the left. Every other value shows it
        // on the right.
        if(PlayerPrefs.GetInt("ControlPadPos") == 0 )
        {
            controlPadLeftPosToggle.isOn = true;
        }
        else
        {
            controlPadRightPosToggle.isOn = true;
        }

        // From here on, every isOn change runs its handler. This includes changes made in code,
        // such as the cross-switching between the pad and the magnifier.
        bgmToggle.onValueChanged.AddListener(BGMToggle);
        sfxToggle.onValueChanged.AddListener(SFXToggle);
        controlPadToggle.onValueChanged.AddListener(ControlPadToggle);
        magnifyToggle.onValueChanged.AddListener(MagnifyToggle);
        lifeModeToggle.onValueChanged.AddListener(LifeModeToggle);
        autoCheckToggle.onValueChanged.AddListener(AutoCheckToggle);
        autoFillToggle.onValueChanged.AddListener(AutoFillToggle);
        mapColorToggle.onValueChanged.AddListener(MapColorToggle);

        controlPadSlowSpeedToggle.onValueChanged.AddListener(ControlPadSlowSpeedToggle);
        controlPadNormalSpeedToggle.onValueChanged.AddListener(ControlPadNormalSpeedToggle);
        controlPadFastSpeedToggle.onValueChanged.AddListener(ControlPadFastSpeedToggle);
        controlPadLeftPosToggle.onValueChanged.AddListener(ControlPadLeftPosToggle);
        controlPadRightPosToggle.onValueChanged.AddListener(ControlPadRightPosToggle);
    }

    /// <summary>
    /// 컨트롤패드 우측 체크 토글 함수
    /// </summary>
    public void CheckToggle(bool value)
    {
        // Only the toggle being switched on acts here. The false call from the one being switched
        // off is ignored, so the flag follows the latest selection.
        if (value)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");

            isFillRightCheck = true;
        }
    }

    /// <summary>
    /// 컨트롤패드 우측 X 토글 함수
    /// </summary>
    public void XToggle(bool value)
    {
        if(value)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");

            isFillRightCheck = false;
        }
    }

    /// <summary>
    /// 콘피그 창 열고 닫기 버튼
    /// </summary>
    public void ConfigToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        // Stopping the previous run keeps an opening and a closing sequence from interleaving
        // their steps. Tweens that were already started still run to their targets.
        if (configChain != null)
            StopCoroutine(configChain);

        configChain = StartCoroutine(ConfigChain(value));
    }

    /// <summary>
    /// 콘피그 창 열고 닫기 연출 코루틴
    /// </summary>
    IEnumerator ConfigChain(bool isOpen)
    {
        if (isOpen)
        {
            // While the panel is open, uiBack is clickable and a raycast target, so it catches
            // touches meant for what lies behind it. Closing clears both only after all the
            // buttons have moved away.
            uiBack.interactable = true;
            uiBack.GetComponent<Image>().raycastTarget = true;
            configBackground.DOAnchorPosY(0, 0.3f, true);

            yield return new WaitForSeconds(0.05f);

            // Buttons are placed by index in rows: 0–3 at -50, 4–8 at -150 and 9 onward at -250.
            // Each starts 0.05 s after the previous one, so with 12 buttons the last starts about
            // 0.65 s after the background.
            for (int i = 0; i < buttons.Length; i++)
            {
                if (i < 4)
                    buttons[i].DOAnchorPosY(-50, 0.3f, true);
                else if (i >= 4 && i < 9)
                    buttons[i].DOAnchorPosY(-150, 0.3f, true);
                else
                    buttons[i].DOAnchorPosY(-250, 0.3f, true);

                yield return new WaitForSeconds(0.05f);
            }
        }
        else
        {
            // Closing moves each row 400 units above its open position (-50 to 350, -150 to 250,
            // -250 to 150), with the same stagger. The background goes to 400 last.
            for (int i = 0; i < buttons.Length; i++)
            {
                if (i < 4)
                    buttons[i].DOAnchorPosY(350, 0.3f, true);
                else if (i >= 4 && i < 9)
                    buttons[i].DOAnchorPosY(250, 0.3f, true);
                else
                    buttons[i].DOAnchorPosY(150, 0.3f, true);

                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(0.05f);

            uiBack.interactable = false;
            uiBack.GetComponent<Image>().raycastTarget = false;
            configBackground.DOAnchorPosY(400, 0.3f, true);
        }
    }

    /// <summary>
    /// BGM On Off Toggle 함수
    /// </summary>
    public void BGMToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        Singleton<SoundManager>.Instance.SetBGMOnOff(value);
    }

    /// <summary>
    /// SFX On Off Toggle 함수
    /// </summary>
    public void SFXToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        Singleton<SoundManager>.Instance.SetSFXOnOff(value);
    }

    /// <summary>
    /// 컨트롤패드 On Off Toggle 함수
    /// </summary>
    public void ControlPadToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        if (value)
        {
            // The magnifier is switched off first. Setting magnifyToggle.isOn to false runs
            // MagnifyToggle(false) through its listener, which rewrites the key and calls
            // SetMagnifying. That branch does not touch controlPadToggle, so the two handlers
            // cannot call each other in a loop.
            if(PlayerPrefs.GetInt("Magnifying") == 1)
            {
                PlayerPrefs.SetInt("Magnifying", 0);
                magnifyToggle.isOn = false;
            }

            PlayerPrefs.SetInt("ControlPad", 1);
            ResetBoardPos();
            DrawLine();
            ResizeTag();

            OnControlPadAndMagnifyingOnBoard();

            controlPad.gameObject.SetActive(true);

            // The pad snaps below the screen on its side. The already visible check/X group slides
            // sideways over 0.5 s instead of rising.
            if (PlayerPrefs.GetInt("ControlPadPos") == 0)
            {
                if(((float)Screen.height / (float)Screen.width) >= 2f)
                {
                    controlPad.anchoredPosition = new Vector2(-180, -120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                }
                else
                {
                    controlPad.anchoredPosition = new Vector2(-180, -85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                }

                checkAndXToggles.DOAnchorPosX(170, 0.5f);
            }
            else
            {
                if(((float)Screen.height / (float)Screen.width) >= 2f)
                {
                    controlPad.anchoredPosition = new Vector2(180, -120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                }
                else
                {
                    controlPad.anchoredPosition = new Vector2(180, -85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                }

                checkAndXToggles.DOAnchorPosX(-170, 0.5f);
            }

            checkToggle.DOAnchorPosX(65, 0.5f);
            xToggle.DOAnchorPosX(-65, 0.5f);

            scrollPad.gameObject.SetActive(true);
            // The scroll pad is placed at its final height with zero scale and grows over 0.5 s.
            // The pad starts rising only when that growth completes.
            scrollPad.localScale = Vector3.zero;

            if(((float)Screen.height / (float)Screen.width) >= 2f)
            {
                scrollPad.anchoredPosition = new Vector2(0, 120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight() + 50);
            }
            else
            {
                scrollPad.anchoredPosition = new Vector2(0, 85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight() + 50);
            }

            // DOKill drops any unfinished hide tweens from the off branch without running their
            // OnComplete. Without it, a late SetActive(false) could hide objects that were just
            // shown again.
            scrollPad.DOKill();
            controlPad.DOKill();
            scrollPad.DOScale(1f, 0.5f).OnComplete(() => {
                if (((float)Screen.height / (float)Screen.width) >= 2f)
                {
                    controlPad.DOAnchorPosY(120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f);
                }
                else
                {
                    controlPad.DOAnchorPosY(85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f);
                }
            });

            controlPadOption.gameObject.SetActive(true);
            controlPadOption.DOKill();
            controlPadOption.DOScale(1f, 0.5f);

            // These are the same locking steps that SetControlPad uses in pad mode.
            checkToggle.GetComponent<Image>().DOFade(0.5f, 0.1f);
            checkToggle.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0);
            checkToggle.GetComponent<Toggle>().interactable = false;
            xToggle.GetComponent<Image>().DOFade(0.5f, 0.1f);
            xToggle.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0);
            xToggle.GetComponent<Toggle>().interactable = false;
        }
        else
        {
            PlayerPrefs.SetInt("ControlPad", 0);
            OffControlPadAndMagnifyingOnBoard();

            // The scroll pad's own toggle is cleared, so it is off when the pad comes back.
            scrollPad.GetComponent<Toggle>().isOn = false;

            scrollPad.DOKill();
            // Objects are deactivated only when their shrink or slide finishes, so they stay
            // visible during the animation.
            scrollPad.DOScale(0, 0.5f).OnComplete(() => {
                scrollPad.gameObject.SetActive(false);
            });

            if(((float)Screen.height / (float)Screen.width) >= 2f)
            {
                // The pad slides back to the same below-screen Y from which it rises when turned
                // on.
                controlPad.DOAnchorPosY(-120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f).OnComplete(() =>
                {
                    controlPad.gameObject.SetActive(false);
                });
            }
            else
            {
                controlPad.DOAnchorPosY(-85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f).OnComplete(() =>
                {
                    controlPad.gameObject.SetActive(false);
                });
            }

            checkToggle.DOAnchorPosX(120, 0.5f);
            xToggle.DOAnchorPosX(-120, 0.5f);
            checkAndXToggles.DOAnchorPosX(0, 0.5f);

            controlPadOption.DOKill();
            controlPadOption.DOScale(0f, 0.5f).OnComplete(() =>
            {
                controlPadOption.gameObject.SetActive(false);
            });

            // Check and X are unlocked and their icons are restored to opaque white, so they can
            // be chosen by hand again.
            checkToggle.GetComponent<Image>().DOFade(0.5f, 0.1f);
            checkToggle.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            checkToggle.GetComponent<Toggle>().interactable = true;
            xToggle.GetComponent<Image>().DOFade(0.5f, 0.1f);
            xToggle.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            xToggle.GetComponent<Toggle>().interactable = true;

            // The last check-or-X choice is restored. The other toggle is cleared before the
            // chosen one is set on.
            if (isFillRightCheck)
            {
                xToggle.GetComponent<Toggle>().isOn = false;
                checkToggle.GetComponent<Toggle>().isOn = true;
            }
            else
            {
                checkToggle.GetComponent<Toggle>().isOn = false;
                xToggle.GetComponent<Toggle>().isOn = true;
            }
        }
    }

    /// <summary>
    /// 컨트롤패드 속도 slow 토글
    /// </summary>
    /// <param name="value"></param>
    public void ControlPadSlowSpeedToggle(bool value)
    {
        if (value)
        {
            // The stored values 0, 1 and 2 match what SetToggles reads back to pick the selected
            // speed toggle.
            PlayerPrefs.SetInt("ControlPadSpeed", 0);
            Singleton<SoundManager>.Instance.PlaySFX("Button");
        }
    }

    /// <summary>
    /// 컨트롤패드 속도 normal 토글
    /// </summary>
    /// <param name="value"></param>
    public void ControlPadNormalSpeedToggle(bool value)
    {
        if (value)
        {
            PlayerPrefs.SetInt("ControlPadSpeed", 1);
            Singleton<SoundManager>.Instance.PlaySFX("Button");
        }
    }

    /// <summary>
    /// 컨트롤패드 속도 fast 토글
    /// </summary>
    /// <param name="value"></param>
    public void ControlPadFastSpeedToggle(bool value)
    {
        if (value)
        {
            PlayerPrefs.SetInt("ControlPadSpeed", 2);
            Singleton<SoundManager>.Instance.PlaySFX("Button");
        }
    }

    /// <summary>
    /// 컨트롤패드 위치 토글
    /// </summary>
    /// <param name="value"></param>
    public void ControlPadLeftPosToggle(bool value)
    {
        if (value)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");

            // The key changes and the pad moves only when the side actually differs. Reselecting
            // the current side plays a click but does not replay the move.
            if(PlayerPrefs.GetInt("ControlPadPos") == 1)
            {
                PlayerPrefs.SetInt("ControlPadPos", 0);
                MoveControlPad();
            }
        }
    }

    /// <summary>
    /// 컨트롤패드 위치 토글
    /// </summary>
    /// <param name="value"></param>
    public void ControlPadRightPosToggle(bool value)
    {
        if (value)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");

            if(PlayerPrefs.GetInt("ControlPadPos") == 0)
            {
                PlayerPrefs.SetInt("ControlPadPos", 1);
                MoveControlPad();
            }
        }
    }

    /// <summary>
    /// 컨트롤패드 좌우 이동
    /// </summary>
    void MoveControlPad()
    {
        // Two 0.5 s tweens start together. The pad drops below the screen at its old x and, when
        // done, jumps to the new x. The check/X group slides to the opposite side and, when it
        // finishes, starts the pad's 0.5 s rise. The result is the pad at -180 with the group at
        // 170 for value 0, and the mirror image for 1.
        if(PlayerPrefs.GetInt("ControlPadPos") == 0)
        {
            if(((float)Screen.height / (float)Screen.width) >= 2f)
            {
                controlPad.DOAnchorPosY(-120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f, true).OnComplete(() => {
                    controlPad.anchoredPosition = new Vector2(-180, -120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                });

                checkAndXToggles.DOAnchorPosX(170, 0.5f).OnComplete(() => {
                    controlPad.DOAnchorPosY(120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f, true);
                });
            }
            else
            {
                controlPad.DOAnchorPosY(-85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f, true).OnComplete(() => {
                    controlPad.anchoredPosition = new Vector2(-180, -85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                });

                checkAndXToggles.DOAnchorPosX(170, 0.5f).OnComplete(() => {
                    controlPad.DOAnchorPosY(85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f, true);
                });
            }
        }
        else
        {
            if(((float)Screen.height / (float)Screen.width) >= 2f)
            {
                controlPad.DOAnchorPosY(-120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f, true).OnComplete(() => {
                    controlPad.anchoredPosition = new Vector2(180, -120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                });

                checkAndXToggles.DOAnchorPosX(-170, 0.5f).OnComplete(() => {
                    controlPad.DOAnchorPosY(120f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f, true);
                });
            }
            else
            {
                controlPad.DOAnchorPosY(-85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f, true).OnComplete(() => {
                    controlPad.anchoredPosition = new Vector2(180, -85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight());
                });

                checkAndXToggles.DOAnchorPosX(-170, 0.5f).OnComplete(() => {
                    controlPad.DOAnchorPosY(85f * Screen.height / Screen.width + Singleton<AdmobManager>.Instance.GetBannerHeight(), 0.5f, true);
                });
            }
        }
    }

    /// <summary>
    /// 돋보기 On Off Toggle 함수
    /// </summary>
    public void MagnifyToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        // The key is written before branching, so turning the magnifier off is stored as well.
        PlayerPrefs.SetInt("Magnifying", value ? 1 : 0);

        if (value)
        {
            ResetBoardPos();
            DrawLine();
            ResizeTag();

            // The board's scale is reset to one before the magnifier is set up.
            boardSpriteRenderer.transform.localScale = Vector3.one;
            SetMagnifying();

            // Setting controlPadToggle off runs ControlPadToggle(false) through its listener. That
            // hides the pad and restores the check/X toggles. The key is cleared first, so that
            // handler sees the pad as already off.
            if (PlayerPrefs.GetInt("ControlPad") == 1)
            {
                PlayerPrefs.SetInt("ControlPad", 0);
                controlPadToggle.isOn = false;
            }
        }

        // This runs in both states, so turning the magnifier off is applied too. When the
        // magnifier is turned on, it runs a second time, after the control pad has been switched
        // off.
        SetMagnifying();
    }
}
