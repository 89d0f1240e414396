/*
 * Confirmation dialog that wipes saved game progress. OnEnable sets the message (Korean, otherwise
 * English), fades the backdrop Image to half alpha and slides the board down to y 0. OnDisable
 * snaps both back to transparent and y 900, so the next activation replays the entrance. YesButton
 * resets the progress in UserDatabase, saves it and then closes through NoButton, which animates
 * out and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class ConfirmPopup : MonoBehaviour
{
    [SerializeField]
    private RectTransform boardImage;
    [SerializeField]
    private Text contentText;
    [SerializeField]
    private GameObject explorerButton;

    void OnEnable()
    {
        switch (Singleton<ImageInfoManager>.Instance.language)
        {
            case SystemLanguage.Korean:
                contentText.text = "게임 초기화하면 모든 진행 내역이 사라집니다.\n진행하시겠습니까?";
                break;
            default:
                contentText.text = "Resetting will dellete all your progress.\nAre you sure?";
                break;
        }

        GetComponent<Image>().DOFade(0.5f, 0.5f);
        boardImage.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack);
    }

    void OnDisable()
    {
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        boardImage.anchoredPosition = new Vector2(0, 900f);
    }

    public void YesButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        // Reset
        foreach (var key in Singleton<UserDatabase>.Instance.userData.mapData.Keys)
        {

            // Every map is marked not cleared and its completeDivision entries are set to "0". Map
            // "10001" is the exception: its entries become "1" except indices 11, 12 and 13. For
            // example, a 15-entry list becomes "1" at 0–10, "0" at 11–13 and "1" at 14. A null
            // list is skipped.
            Singleton<UserDatabase>.Instance.userData.mapData[key].isClear = "0";
            if (Singleton<UserDatabase>.Instance.userData.mapData[key].completeDivision != null)
            {
                for (int i = 0; i < Singleton<UserDatabase>.Instance.userData.mapData[key].completeDivision.Count; i++)
                {
                    if (key.Equals("10001"))
                    {
                        if (i == 11 || i == 12 || i == 13)
                        {
                            Singleton<UserDatabase>.Instance.userData.mapData[key].completeDivision[i] = "0";
                        }
                        else
                        {
                            Singleton<UserDatabase>.Instance.userData.mapData[key].completeDivision[i] = "1";
                        }
                    }
                    else
                    {
                        Singleton<UserDatabase>.Instance.userData.mapData[key].completeDivision[i] = "0";
                    }
                }
            }
        }

        Singleton<UserDatabase>.Instance.userData.isHiddenOpen = "0";
        Singleton<UserDatabase>.Instance.userData.isEnding = "0";

        explorerButton.SetActive(false);

        Singleton<UserDatabase>.Instance.SaveUserData();

        // Closing goes through NoButton, so a second button sound plays after the reset.
        NoButton();
    }

    public void NoButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        GetComponent<Image>().DOFade(0f, 0.5f);
        boardImage.DOAnchorPosY(900f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            // Deactivation triggers OnDisable, which puts the backdrop and board back at their
            // starting state. Main.Update also calls NoButton when Escape is pressed.
            gameObject.SetActive(false);
        });
    }
}
