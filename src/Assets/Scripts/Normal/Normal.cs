/*
 * Builds the stage-select screen for one board size, chosen by GameManager.Instance.category
 * ("10", "15" or "20"). Start places the three scroll views and restores the last saved page. It
 * fills each Content slot with an image key and its clear state from UserDatabase, and starts
 * loading the Ingame scene in the background without activating it. Content and tile buttons later
 * switch scenes by setting allowSceneActivation on that load. Keys found in GameManager.clearKeys
 * get a one-time reveal animation and are then removed from that list. The shared Popup gets its
 * tile sprites here, and Escape either closes it or goes back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI.Extensions;

public class Normal : UIManager
{
    [Header("UI")]
    [SerializeField]
    private Camera uiCamera;
    /// <summary>
    /// Holds one scroll view per size: index 0 for "10", 1 for "15", 2 for "20". SetContent relies
    /// on this order.
    /// </summary>
    [SerializeField]
    private RectTransform[] StageScrollView;
    [SerializeField]
    private Transform pageList;
    [SerializeField]
    private Button prevButton;
    [SerializeField]
    private Button nextButton;
    /// <summary>
    /// Has eight entries, indexed by slot shape in the order 1X1, 1X2, 1X3, 2X1, 2X2, 2X3, 3X1,
    /// 3X2. The shape is read from the current sprite's name.
    /// </summary>
    [SerializeField]
    private Sprite[] onButtonSprites;
    /// <summary>
    /// Uses the same eight-shape order. During a reveal the on sprite is picked from the off
    /// sprite's name, so these names must also contain the shape tags.
    /// </summary>
    [SerializeField]
    private Sprite[] offButtonSprites;
    public GameObject popup;

    [SerializeField]
    private GameObject cardEffect;
    [SerializeField]
    private Text sizeText;
    /// <summary>
    /// Cycled per page: page j gets entry j % 3, so at least three sprites are needed.
    /// </summary>
    [SerializeField]
    private Sprite[] backDecoSprites;
    [Header("Position")]
    [SerializeField]
    private Transform stagePos;

    void Start()
    {
        // Scales the drag threshold with screen density. For example, at 454 dpi this gives
        // (int)(0.5 * 454 / 4.54) = 50 pixels.
        EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 4.54f);

        SetUIPosition();
        SetContent();
        // Must run before the popup is activated below, because OnEnable calls SetTiles, which
        // indexes these arrays.
        popup.GetComponent<Popup>().tileSprites = Resources.LoadAll<Sprite>("Story_Map_Select_tiles");
        popup.GetComponent<Popup>().tileSkinSprites = Resources.LoadAll<Sprite>("tile_skin");
        // While isNormalBigClear is false, the popup opens for the last played imageKey. The flag
        // is then set, so this happens only once.
        if (!GameManager.Instance.isNormalBigClear)
        {
            popup.GetComponent<Popup>().key = GameManager.Instance.imageKey;
            popup.SetActive(true);
            GameManager.Instance.isNormalBigClear = true;
        }
        // Shows the size as, for example, "15 X 15".
        sizeText.text = string.Format("{0} X {0}", GameManager.Instance.category);

        if (GameManager.Instance.prevScene == null)
        {
            // The Ingame scene loads in the background but stays inactive until a button sets
            // allowSceneActivation to true. This load is started only when no earlier one is
            // pending.
            GameManager.Instance.prevScene = SceneManager.LoadSceneAsync("Ingame");
            GameManager.Instance.prevScene.allowSceneActivation = false;
            GameManager.Instance.prevScene.priority = int.MaxValue;
        }

        // Both page buttons only play the click sound here.
        prevButton.onClick.AddListener(PageButton);
        nextButton.onClick.AddListener(PageButton);
    }

    void Update()
    {
        // Escape first closes an open popup. Only when no popup is open does it fall back to the
        // inherited BackButton.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(popup.activeSelf)
            {
                popup.GetComponent<Popup>().CloseButton();
            }    
            else
            {
                BackButton();
            }    
        }
    }

    void SetUIPosition()
    {
        for (int i = 0; i < StageScrollView.Length; i++)
        {
            // Every scroll view is placed at stagePos, mapped from world space into the UI
            // camera's space.
            StageScrollView[i].position = WorldToUIPos(stagePos.position);
        }
        // The page buttons keep their x and take the local y of the first scroll view, so they
        // line up vertically with the views.
        prevButton.transform.localPosition = new Vector3(prevButton.transform.localPosition.x, StageScrollView[0].localPosition.y);
        nextButton.transform.localPosition = new Vector3(nextButton.transform.localPosition.x, StageScrollView[0].localPosition.y);
    }

    void SetContent()
    {
        // Only the view for the current size is activated. Its start page comes from the value
        // Content.ContentButton saved.
        if (GameManager.Instance.category.Equals("10"))
        {
            StageScrollView[0].gameObject.SetActive(true);
            if (PlayerPrefs.HasKey("Normal10curPage"))
            {
                StageScrollView[0].GetComponent<HorizontalScrollSnap>().StartingScreen = PlayerPrefs.GetInt("Normal10curPage");
            }
        }
        else if (GameManager.Instance.category.Equals("15"))
        {
            StageScrollView[1].gameObject.SetActive(true);
            // Leaves only the first 10 page-list entries active for size "15"; the "20" branch
            // below keeps 8.
            for (int i = 10; i < pageList.childCount; i++)
            {
                pageList.GetChild(i).gameObject.SetActive(false);
            }

            if (PlayerPrefs.HasKey("Normal15curPage"))
            {
                StageScrollView[1].GetComponent<HorizontalScrollSnap>().StartingScreen = PlayerPrefs.GetInt("Normal15curPage");
            }
        }
        else if (GameManager.Instance.category.Equals("20"))
        {
            StageScrollView[2].gameObject.SetActive(true);
            for (int i = 8; i < pageList.childCount; i++)
            {
                pageList.GetChild(i).gameObject.SetActive(false);
            }

            if (PlayerPrefs.HasKey("Normal20curPage"))
            {
                StageScrollView[2].GetComponent<HorizontalScrollSnap>().StartingScreen = PlayerPrefs.GetInt("Normal20curPage");
            }
        }

        // One enumerator is shared by all three views, and it advances once per Content slot in
        // view order 0, 1, 2. So if view 0 has 30 slots, the first slot in view 1 gets the 31st
        // key.
        var enumerator = ImageInfoManager.Instance.normalImageInfoContainer.GetEnumerator();

        for (int i = 0; i < StageScrollView.Length; i++)
        {
            bool complete = true;
            // Each child of the view's first child is a page. A page's child 0 is its background
            // decoration, and its children from index 1 are slots.
            for (int j = 0; j < StageScrollView[i].GetChild(0).childCount; j++)
            {
                // Reset per page, so reveal animations are staggered only within one page.
                float delay = 0;
                StageScrollView[i].GetChild(0).GetChild(j).GetChild(0).GetComponent<Image>().sprite = backDecoSprites[j % 3];
                for (int k = 1; k < StageScrollView[i].GetChild(0).GetChild(j).childCount; k++)
                {
                    Content content = StageScrollView[i].GetChild(0).GetChild(j).GetChild(k).GetComponent<Content>();
                    Image contentImage = StageScrollView[i].GetChild(0).GetChild(j).GetChild(k).GetComponent<Image>();
                    // Children without a Content component are skipped and consume no key.
                    if (!content) continue;

                    enumerator.MoveNext();

                    // Only the view for the current size gets keys and visuals. Slots in other
                    // views still advance the enumerator to keep key order aligned.
                    if ((GameManager.Instance.category.Equals("10") && i == 0) ||
                        (GameManager.Instance.category.Equals("15") && i == 1) ||
                        (GameManager.Instance.category.Equals("20") && i == 2))
                    {
                        content.normal = this;
                        content.key = enumerator.Current.Key;

                        // Checked before isClear, so a newly cleared key plays the reveal first.
                        // Removing it makes the reveal run only once.
                        if (GameManager.Instance.clearKeys.Contains(enumerator.Current.Key))
                        {
                            GameManager.Instance.clearKeys.Remove(enumerator.Current.Key);

                            // Starts from the off sprite matching the slot's shape. A name with no
                            // shape tag keeps its sprite.
                            if (contentImage.sprite.name.Contains("1X1"))
                            {
                                contentImage.sprite = offButtonSprites[0];
                            }
                            else if (contentImage.sprite.name.Contains("1X2"))
                            {
                                contentImage.sprite = offButtonSprites[1];
                            }
                            else if (contentImage.sprite.name.Contains("1X3"))
                            {
                                contentImage.sprite = offButtonSprites[2];
                            }
                            else if (contentImage.sprite.name.Contains("2X1"))
                            {
                                contentImage.sprite = offButtonSprites[3];
                            }
                            else if (contentImage.sprite.name.Contains("2X2"))
                            {
                                contentImage.sprite = offButtonSprites[4];
                            }
                            else if (contentImage.sprite.name.Contains("2X3"))
                            {
                                contentImage.sprite = offButtonSprites[5];
                            }
                            else if (contentImage.sprite.name.Contains("3X1"))
                            {
                                contentImage.sprite = offButtonSprites[6];
                            }
                            else if (contentImage.sprite.name.Contains("3X2"))
                            {
                                contentImage.sprite = offButtonSprites[7];
                            }

                            contentImage.SetNativeSize();
                            // Children 0 and 1 stay hidden until the reveal finishes.
                            contentImage.transform.GetChild(0).gameObject.SetActive(false);
                            contentImage.transform.GetChild(1).gameObject.SetActive(false);

                            if (!content.isOne)
                            {
                                // Counts the divisions marked "1". For example, ["1","0","1","1"]
                                // gives "3 / 4".
                                int completeCount = 0;
                                for (int l = 0; l < UserDatabase.Instance.userData.mapData[enumerator.Current.Key].completeDivision.Count; l++)
                                {
                                    if (UserDatabase.Instance.userData.mapData[enumerator.Current.Key].completeDivision[l].Equals("1"))
                                    {
                                        completeCount++;
                                    }
                                }
                                content.completeDivisionText.text = string.Format("{0} / {1}", completeCount, UserDatabase.Instance.userData.mapData[enumerator.Current.Key].completeDivision.Count);
                            }

                            // The effect is sized like the slot and starts at zero scale, so it
                            // stays invisible until its delay ends. OnStart then snaps it to full
                            // scale before it grows to 1.2.
                            GameObject eff = Instantiate(cardEffect, content.transform.parent);
                            eff.transform.position = content.transform.position;
                            eff.transform.GetComponent<RectTransform>().sizeDelta = contentImage.rectTransform.sizeDelta;
                            eff.transform.localScale = Vector3.zero;

                            eff.transform.DOScale(1.2f, 0.5f).SetDelay(delay).OnStart(() =>
                            {
                                eff.transform.localScale = Vector3.one;
                            })
                            .OnComplete(() =>
                            {
                                // The off sprite set above is matched by name to its on sprite.
                                // SetContent then fills in the picture and name.
                                if (contentImage.sprite.name.Contains("1X1"))
                                {
                                    contentImage.sprite = onButtonSprites[0];
                                }
                                else if (contentImage.sprite.name.Contains("1X2"))
                                {
                                    contentImage.sprite = onButtonSprites[1];
                                }
                                else if (contentImage.sprite.name.Contains("1X3"))
                                {
                                    contentImage.sprite = onButtonSprites[2];
                                }
                                else if (contentImage.sprite.name.Contains("2X1"))
                                {
                                    contentImage.sprite = onButtonSprites[3];
                                }
                                else if (contentImage.sprite.name.Contains("2X2"))
                                {
                                    contentImage.sprite = onButtonSprites[4];
                                }
                                else if (contentImage.sprite.name.Contains("2X3"))
                                {
                                    contentImage.sprite = onButtonSprites[5];
                                }
                                else if (contentImage.sprite.name.Contains("3X1"))
                                {
                                    contentImage.sprite = onButtonSprites[6];
                                }
                                else if (contentImage.sprite.name.Contains("3X2"))
                                {
                                    contentImage.sprite = onButtonSprites[7];
                                }
                                contentImage.SetNativeSize();
                                contentImage.transform.GetChild(0).gameObject.SetActive(true);
                                contentImage.transform.GetChild(1).gameObject.SetActive(true);
                                contentImage.GetComponent<Content>().SetContent();

                                // The effect shrinks back to 1 while fading out, and is destroyed
                                // once the fade ends.
                                eff.transform.DOScale(1f, 0.5f);
                                eff.GetComponent<Image>().DOFade(0f, 0.5f).OnComplete(() => 
                                {
                                    Destroy(eff);
                                });
                            });

                            // Staggers reveals on a page; the third new clear on a page starts at
                            // 0.4 s.
                            delay += 0.2f;
                        }
                        else if (UserDatabase.Instance.userData.mapData[enumerator.Current.Key].isClear.Equals("1"))
                        {
                            // An already cleared slot is shown directly, without animation.
                            content.SetContent();
                        }
                        else
                        {
                            // One uncleared slot in the active view is enough to withhold that
                            // size's achievement.
                            complete = false;

                            if (contentImage.sprite.name.Contains("1X1"))
                            {
                                contentImage.sprite = offButtonSprites[0];
                            }
                            else if (contentImage.sprite.name.Contains("1X2"))
                            {
                                contentImage.sprite = offButtonSprites[1];
                            }
                            else if (contentImage.sprite.name.Contains("1X3"))
                            {
                                contentImage.sprite = offButtonSprites[2];
                            }
                            else if (contentImage.sprite.name.Contains("2X1"))
                            {
                                contentImage.sprite = offButtonSprites[3];
                            }
                            else if (contentImage.sprite.name.Contains("2X2"))
                            {
                                contentImage.sprite = offButtonSprites[4];
                            }
                            else if (contentImage.sprite.name.Contains("2X3"))
                            {
                                contentImage.sprite = offButtonSprites[5];
                            }
                            else if (contentImage.sprite.name.Contains("3X1"))
                            {
                                contentImage.sprite = offButtonSprites[6];
                            }
                            else if (contentImage.sprite.name.Contains("3X2"))
                            {
                                contentImage.sprite = offButtonSprites[7];
                            }

                            // Child 2 is shown when PlayerPrefs holds an entry named by the slot's
                            // key.
                            if (PlayerPrefs.HasKey(enumerator.Current.Key))
                            {
                                contentImage.transform.GetChild(2).gameObject.SetActive(true);
                            }

                            contentImage.transform.GetChild(0).gameObject.SetActive(false);
                            contentImage.transform.GetChild(1).gameObject.SetActive(false);

                            if (!content.isOne)
                            {
                                int completeCount = 0;
                                for (int l = 0; l < UserDatabase.Instance.userData.mapData[enumerator.Current.Key].completeDivision.Count; l++)
                                {
                                    if (UserDatabase.Instance.userData.mapData[enumerator.Current.Key].completeDivision[l].Equals("1"))
                                    {
                                        completeCount++;
                                    }
                                }

                                content.completeDivisionText.text = string.Format("{0} / {1}", completeCount, UserDatabase.Instance.userData.mapData[enumerator.Current.Key].completeDivision.Count);
                            }
                        }
                    }
                }
            }    

            // The complete flag stays true for inactive views, but each achievement also requires
            // its own view index to match the current category.
            if(complete)
            {
                if (GameManager.Instance.category.Equals("10") && i == 0)
                {
                    SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_NORMAL_10");
                }
                else if (GameManager.Instance.category.Equals("15") && i == 1)
                {
                    SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_NORMAL_15");
                }
                else if (GameManager.Instance.category.Equals("20") && i == 2)
                {
                    SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_NORMAL_20");
                }
            }
        }
    }

    Vector3 WorldToUIPos(Vector3 worldPos)
    {
        // Converts through screen space, from the main camera to the UI camera.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        return uiCamera.ScreenToWorldPoint(screenPos);
    }

    void PageButton()
    {
        // Only the sound plays here.
        SoundManager.Instance.PlaySFX("Button");
    }
}
