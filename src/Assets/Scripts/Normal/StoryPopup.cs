/*
 * Slides a story board in and out over a half-transparent backdrop. It opens to the banner height
 * and closes at -750 before deactivating itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StoryPopup : MonoBehaviour
{
    public Text titleText;
    public Text bodyText;
    [SerializeField]    
    private RectTransform boardImage;

    void OnEnable()
    {
        GetComponent<Image>().DOFade(0.5f, 0.5f);
        // Stops at the banner height so the board sits at that offset.
        boardImage.DOAnchorPosY(AdmobManager.Instance.GetBannerHeight(), 0.5f);    
    }

    public void CloseButton()
    {
        SoundManager.Instance.PlaySFX("Button");
        GetComponent<Image>().DOFade(0f, 0.5f);
        boardImage.DOAnchorPosY(-750f, 0.5f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }   
}
