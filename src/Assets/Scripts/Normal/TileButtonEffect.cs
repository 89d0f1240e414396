/*
 * Gives stage tiles their press feedback and click action. Pressing a tile briefly plays a growing
 * effect and shows a cover image until release. A click saves the current page for the category,
 * sets the image key and grid index, and activates the preloaded game scene.
 * NormalTileButtonEffect overrides TileButton, and the listener registered in Start calls that
 * override through virtual dispatch.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TileButtonEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    protected GameObject eff = null;

    [SerializeField]
    protected GameObject coverImage = null;

    protected void Start()
    {
        // Registered for subclasses too, so overriding TileButton is enough to change what a click
        // does.
        GetComponent<Button>().onClick.AddListener(TileButton);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        eff.SetActive(true);
        // The effect grows from 0.7 to 1 over 0.1 s, then hides.
        eff.transform.localScale = Vector3.one * 0.7f;
        eff.transform.position = transform.position;
        eff.transform.DOScale(1f, 0.1f).OnComplete(() =>
        {
            eff.SetActive(false);
        });

        coverImage.SetActive(true);
        coverImage.transform.position = transform.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        coverImage.SetActive(false);
    }

    public virtual void TileButton()
    {
        SoundManager.Instance.PlaySFX("Button");

        if(GameManager.Instance.category.Equals("King"))
        {
            // The page is the tile's great-grandparent sibling index, and the key is read from the
            // StageBoard two levels up.
            PlayerPrefs.SetInt("KingcurPage", transform.parent.parent.parent.GetSiblingIndex());
        }
        else if(GameManager.Instance.category.Equals("Princess"))
        {
            PlayerPrefs.SetInt("PrincesscurPage", transform.parent.parent.parent.GetSiblingIndex());
        }
        else if (GameManager.Instance.category.Equals("Adventure"))
        {
            PlayerPrefs.SetInt("AdventurecurPage", transform.parent.parent.parent.GetSiblingIndex());
        }
        else if(GameManager.Instance.category.Equals("Explorer"))
        {
            PlayerPrefs.SetInt("ExplorercurPage", transform.parent.parent.parent.GetSiblingIndex());
        }

        GameManager.Instance.imageKey = transform.parent.parent.GetComponent<StageBoard>().key;
        GameManager.Instance.gridIndex = transform.GetSiblingIndex();

        if (GameManager.Instance.prevScene != null) GameManager.Instance.prevScene.allowSceneActivation = true;
        // Clearing prevScene lets the select screen start a new background load on its next visit.
        GameManager.Instance.prevScene = null;
    }
}
