/*
 * Shows one story page of a character's collection when enabled and slides it away on close.
 * OnEnable takes the key at curPage from the list that matches characterName, with kingKeys for
 * any other name, and fills picture, title and body from the big-image table in the current
 * language. The picture shows only when that map's isClear is "1".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CollectionBookPopup : MonoBehaviour
{
    public List<string> kingKeys = new List<string>();
    public List<string> princessKeys = new List<string>();
    public List<string> adventureKeys = new List<string>();
    public List<string> explorerKeys = new List<string>();
    public string characterName;
    public int curPage;

    [SerializeField]
    private RectTransform boardImage;
    [SerializeField]
    private Image storyImage;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text bodyText;

    void OnEnable()
    {
        List<string> keys = kingKeys;
        if (characterName.Equals("Princess"))
        {
            keys = princessKeys;
        }
        else if (characterName.Equals("Adventure"))
        {
            keys = adventureKeys;
        }
        else if (characterName.Equals("Explorer"))
        {
            keys = explorerKeys;
        }

        // curPage must index the chosen list, and its key must exist in both tables, or the lookup
        // throws.
        ImageInfo imageInfo = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[keys[curPage]];
        storyImage.gameObject.SetActive(Singleton<UserDatabase>.Instance.userData.mapData[keys[curPage]].isClear.Equals("1"));
        storyImage.sprite = imageInfo.sprite;
        titleText.text = imageInfo.name[Singleton<ImageInfoManager>.Instance.language];
        bodyText.text = imageInfo.contents[Singleton<ImageInfoManager>.Instance.language];

        GetComponent<Image>().DOFade(0.5f, 0.5f);
        boardImage.DOAnchorPosY(0, 0.5f);
    }

    public void CloseButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        GetComponent<Image>().DOFade(0f, 0.5f);
        boardImage.DOAnchorPosY(-750f, 0.5f).OnComplete(() =>
        {
            // The popup is deactivated only after the slide ends, so the next activation reruns
            // OnEnable from the closed pose.
            gameObject.SetActive(false);
        });
    }
}
