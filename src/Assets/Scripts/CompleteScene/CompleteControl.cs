/*
 * Drives the stage-clear screen and its review prompt. On Start, Complete sets two spotlight
 * images flickering, counts the clear toward the ad threshold, then builds the result picture: a
 * fixed resource in the HowTo scene, otherwise the just-finished cell cut out of the stage image.
 * A chained tween sequence rotates the white card, fills in the picture and slides the buttons up.
 * Outside HowTo, the end of that chain runs the review counter and the interstitial-ad check.
 * ListButton and NextButton either let the held previous scene load activate, load Main, or pick
 * the next unfinished cell and load Ingame, and they null GameManager.prevScene on most paths.
 * ReviewPopup animates in when enabled and resets its layout when disabled.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Complete : MonoBehaviour
{
    [SerializeField]
    private Image spotLightImage1;
    [SerializeField]
    private Image spotLightImage2;
    [SerializeField]
    private Image resultImage;
    [SerializeField]
    private RectTransform listButton;
    [SerializeField]
    private RectTransform nextButton;
    [SerializeField]
    private GameObject reviewPopup;
    [SerializeField]
    private Text resultText;
    [SerializeField]
    private Transform whiteImage;

    /// <summary>
    /// Starts both spotlight flickers, which keep rescheduling themselves, then counts the clear
    /// and builds the result.
    /// </summary>
    private void Start()
    {
        RestartFade(spotLightImage1);
        RestartFade(spotLightImage2);
        // Read and reset by the interstitial check at the end of the result tween chain, so every
        // clear screen adds one toward adThreadholdStageClearCount, HowTo included.
        Singleton<GameManager>.Instance.adStageClearCount += 1;
        SetResult();
    }

    private void RestartFade(Image image)
    {
        // Waits a random 0–2 s, fades to a random alpha between 0.1 and 0.5 over 0.5 s, and yoyos
        // back, so the two loops end at the starting alpha. The completion callback then starts a
        // fresh tween with new random values, which gives an endless irregular flicker. Example: a
        // delay of 1.2 s and a target of 0.3 give 1.2 s idle, 0.5 s down to 0.3, 0.5 s back up,
        // then a new cycle.
        image.DOFade(Random.Range(0.1f, 0.5f), 0.5f).SetLoops(2, LoopType.Yoyo).SetDelay(Random.Range(0f, 2f)).OnComplete(delegate ()
        {
            RestartFade(image);
        });
    }

    private void SetResult()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Clear");

        //how to 인지 확인
        if (SceneManager.GetActiveScene().name.Equals("HowTo"))
        {
            //하이힐 resource load
            resultImage.sprite = Resources.Load<Sprite>("ClueImg");
            // Point filtering keeps the pixel-art sprite's edges hard when the Image scales it up.
            resultImage.sprite.texture.filterMode = FilterMode.Point;
            // A Filled image at fillAmount 0 starts invisible, so the later DOFillAmount can
            // reveal it progressively.
            resultImage.type = Image.Type.Filled;
            resultImage.fillAmount = 0f;
            // Three chained steps: the white card rotates back to zero in 0.5 s, then after a
            // further 0.5 s the picture fills in over 1 s, then both buttons slide to y = 150.
            whiteImage.DORotate(Vector3.zero, 0.5f).OnComplete(delegate ()
            {
                resultImage.DOFillAmount(1f, 1f).SetDelay(0.5f).OnComplete(delegate ()
                {
                    listButton.DOAnchorPosY(150f, 0.5f, false);
                    nextButton.DOAnchorPosY(150f, 0.5f, false);
                });
            });

            // Typing time scales with the text at 0.2 s per character, so "high heel" (9
            // characters) types out in 1.8 s after a 0.5 s delay. Languages not listed fall back
            // to English.
            switch (Singleton<ImageInfoManager>.Instance.language)
            {
                case SystemLanguage.French:
                    resultText.DOText("talon haut", "talon haut".Length * 0.2f).SetDelay(0.5f);
                    break;
                case SystemLanguage.German:
                    resultText.DOText("hoher Absatz", "hoher Absatz".Length * 0.2f).SetDelay(0.5f);
                    break;
                case SystemLanguage.Spanish:
                    resultText.DOText("tacón alto", "tacón alto".Length * 0.2f).SetDelay(0.5f);
                    break;
                case SystemLanguage.Japanese:
                    resultText.DOText("ハイヒール", "ハイヒール".Length * 0.2f).SetDelay(0.5f);
                    break;
                case SystemLanguage.Korean:
                    resultText.DOText("하이힐", "하이힐".Length * 0.2f).SetDelay(0.5f);
                    break;
                case SystemLanguage.Russian:
                    resultText.DOText("Высокие каблуки", "Высокие каблуки".Length * 0.2f).SetDelay(0.5f);
                    break;
                default:
                    resultText.DOText("high heel", "high heel".Length * 0.2f).SetDelay(0.5f);
                    break;
            }
        }
        else
        {
            // Integer division groups stage keys by thousands: key "2015" gives 2 and unlocks the
            // second achievement, and results outside 1–3 unlock nothing. int.Parse throws if
            // imageKey is not numeric.
            switch (int.Parse(Singleton<GameManager>.Instance.imageKey) / 1000)
            {
                case 1:
                    Singleton<SocialManager>.Instance.UnlockAchievement("ACHIEVEMENT_ID_1", null);
                    break;
                case 2:
                    Singleton<SocialManager>.Instance.UnlockAchievement("ACHIEVEMENT_ID_2", null);
                    break;
                case 3:
                    Singleton<SocialManager>.Instance.UnlockAchievement("ACHIEVEMENT_ID_3", null);
                    break;
            }
            ImageInfo imageInfo = null;
            // Categories "10", "15" and "20" read from the normal image container, and every other
            // category reads from the big one.
            if (Singleton<GameManager>.Instance.category.Equals("10") || Singleton<GameManager>.Instance.category.Equals("15") || Singleton<GameManager>.Instance.category.Equals("20"))
            {
                imageInfo = Singleton<ImageInfoManager>.Instance.normalImageInfoContainer[Singleton<GameManager>.Instance.imageKey];
            }
            else
            {
                imageInfo = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[Singleton<GameManager>.Instance.imageKey];
            }
            // A square texture one cell wide receives the finished cell cut out of the full stage
            // image.
            Texture2D texture2D = new Texture2D(imageInfo.size, imageInfo.size);
            // gridIndex counts cells row by row from the top, but GetPixels counts y from the
            // bottom, so x = column × size and y = height − (row + 1) × size. Example: with 3
            // cells per row, size 100 and height 300, gridIndex 4 is column 1, row 1, giving x =
            // 100 and y = 300 − 200 = 100, the centre cell.
            texture2D.SetPixels(imageInfo.sprite.texture.GetPixels(Singleton<GameManager>.Instance.gridIndex % (int)imageInfo.gridByCellCount.x * imageInfo.size, imageInfo.height - (Singleton<GameManager>.Instance.gridIndex / (int)imageInfo.gridByCellCount.x + 1) * imageInfo.size, imageInfo.size, imageInfo.size));
            texture2D.filterMode = FilterMode.Point;
            // Apply uploads the SetPixels data; without it the copied pixels never reach the GPU
            // copy the sprite draws from.
            texture2D.Apply();
            // The sprite spans the whole texture with a centred pivot.
            resultImage.sprite = Sprite.Create(texture2D, new Rect(0f, 0f, imageInfo.size, imageInfo.size), new Vector2(0.5f, 0.5f));
            resultImage.type = Image.Type.Filled;
            resultImage.fillAmount = 0f;

            // Same reveal chain as the HowTo branch, except that the review and interstitial
            // checks run once the next button finishes sliding.
            whiteImage.DORotate(Vector3.zero, 0.5f).OnComplete(delegate ()
            {
                resultImage.DOFillAmount(1f, 1f).SetDelay(0.5f).OnComplete(delegate ()
                {
                    listButton.DOAnchorPosY(150f, 0.5f, false);
                    nextButton.DOAnchorPosY(150f, 0.5f, false).OnComplete(delegate ()
                    {
                        // PlayerPrefs "Review" counts clear screens across sessions. The first is
                        // stored as 1 without a check; later ones increment it and open the popup
                        // only when the new count exactly equals firstReviewCount or
                        // secondReviewCount. The count only grows, so each threshold can fire at
                        // most once.
                        if (!PlayerPrefs.HasKey("Review"))
                            PlayerPrefs.SetInt("Review", 1);
                        else
                        {
                            PlayerPrefs.SetInt("Review", PlayerPrefs.GetInt("Review") + 1);
                            if (PlayerPrefs.GetInt("Review") == Singleton<GameManager>.Instance.firstReviewCount || PlayerPrefs.GetInt("Review") == Singleton<GameManager>.Instance.secondReviewCount)
                            {
                                reviewPopup.SetActive(true);
                            }
                        }
                        // Users with no_ads skip this. Once adTimeCount reaches adMaxTimeCount an
                        // interstitial shows regardless of clears; below that it needs adTimeCount
                        // ≥ adMinTimeCount and enough stage clears. Both counters reset before the
                        // ad shows. Example with min 60, max 180 and threshold 3: time 90 with 2
                        // clears shows nothing, time 90 with 3 clears shows an ad, and time 200
                        // with 0 clears also shows one.
                        if (!Singleton<UserDatabase>.Instance.userData.no_ads)
                        {
                            if (Singleton<GameManager>.Instance.adTimeCount < Singleton<GameManager>.Instance.adMaxTimeCount)
                            {
                                if (Singleton<GameManager>.Instance.adTimeCount >= Singleton<GameManager>.Instance.adMinTimeCount && Singleton<GameManager>.Instance.adStageClearCount >= Singleton<GameManager>.Instance.adThreadholdStageClearCount)
                                {
                                    Singleton<GameManager>.Instance.adTimeCount = 0;
                                    Singleton<GameManager>.Instance.adStageClearCount = 0;

                                    Singleton<AdmobManager>.Instance.ShowInterstitial();
                                }
                            }
                            else
                            {
                                Singleton<GameManager>.Instance.adTimeCount = 0;
                                Singleton<GameManager>.Instance.adStageClearCount = 0;

                                Singleton<AdmobManager>.Instance.ShowInterstitial();
                            }
                        }
                    });
                });
            });

            // resultText를 0.5f초 이후에 출력 (크기는 배경의 상태에 따라서 달라짐,clear일 시 image이름이,clear가 아닐 경우 몇대몇으로 해서 아직 몇개 남았는지 알려줌)
            if (Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].isClear.Equals("1"))
            {
                // A fully cleared image types its name for the current language at 0.2 s per
                // character.
                resultText.DOText(imageInfo.name[Singleton<ImageInfoManager>.Instance.language], imageInfo.name[Singleton<ImageInfoManager>.Instance.language].Length * 0.2f).SetDelay(0.5f);
            }
            else
            {
                // Otherwise, count the divisions marked "1" to show progress.
                int count = 0;
                for (int i = 0; i < Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision.Count; i++)
                {
                    if (Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision[i].Equals("1"))
                    {
                        count += 1;
                    }
                }
                // Key "10001" shows a fixed total of 3 with an offset count instead of the
                // division count.
                if (Singleton<GameManager>.Instance.imageKey.Equals("10001"))
                {
                    resultText.DOText(string.Format("{0} / 3", count - 22), 1f).SetDelay(0.5f);
                }
                else
                {
                    // Example: 9 divisions with 5 marked "1" type "5 / 9" over 1 s.
                    resultText.DOText(string.Format("{0} / {1}", count, Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision.Count), 1f).SetDelay(0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Returns to the list. In HowTo, the first tutorial run (PlayerPrefs "HowTo" still 0, which
    /// GetInt also returns for a missing key) marks it done and releases the held scene load, and
    /// later runs load Main directly. Elsewhere it updates isNormalBigClear and then releases the
    /// held load.
    /// </summary>
    public void ListButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        if (SceneManager.GetActiveScene().name.Equals("HowTo"))
        {
            if (PlayerPrefs.GetInt("HowTo") == 0)
            {
                PlayerPrefs.SetInt("HowTo", 1);
                if (Singleton<GameManager>.Instance.category.Equals("10") || Singleton<GameManager>.Instance.category.Equals("15") || Singleton<GameManager>.Instance.category.Equals("20"))
                {
                    // Lets the held scene load activate, then drops the reference.
                    if (Singleton<GameManager>.Instance.prevScene != null) Singleton<GameManager>.Instance.prevScene.allowSceneActivation = true;
                    Singleton<GameManager>.Instance.prevScene = null;
                }
                else
                {
                    if (Singleton<GameManager>.Instance.prevScene != null) Singleton<GameManager>.Instance.prevScene.allowSceneActivation = true;
                    Singleton<GameManager>.Instance.prevScene = null;
                }
            }
            else
            {
                SceneManager.LoadScene("Main");
            }
        }
        else
        {
            //prevSceneName이 Normal일떄 isNormalBigClear false로 바꿔준다.
            if (Singleton<GameManager>.Instance.prevSceneName.Equals("Normal"))
            {
                // Any division still "0" clears isNormalBigClear. Nothing here sets it true, so a
                // finished image leaves the flag as it was.
                for (int i = 0; i < Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision.Count; i++)
                {
                    if (Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision[i].Equals("0"))
                    {
                        Singleton<GameManager>.Instance.isNormalBigClear = false;
                    }
                }
            }

            //Unloading 다 하고 되면 allowSceneActivation이 true로 바뀜 
            if (Singleton<GameManager>.Instance.prevScene != null) Singleton<GameManager>.Instance.prevScene.allowSceneActivation = true;
            // Dropped after release so GameManager keeps no used load operation.
            Singleton<GameManager>.Instance.prevScene = null;
        }
    }

    /// <summary>
    /// Picks the next unfinished cell and loads Ingame, or returns through the held previous scene
    /// when none remain. HowTo handling matches ListButton.
    /// </summary>
    public void NextButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        if (SceneManager.GetActiveScene().name.Equals("HowTo"))
        {
            if (PlayerPrefs.GetInt("HowTo") == 0)
            {
                PlayerPrefs.SetInt("HowTo", 1);
                if (Singleton<GameManager>.Instance.category.Equals("10") || Singleton<GameManager>.Instance.category.Equals("15") || Singleton<GameManager>.Instance.category.Equals("20"))
                {
                    if (Singleton<GameManager>.Instance.prevScene != null) Singleton<GameManager>.Instance.prevScene.allowSceneActivation = true;
                    Singleton<GameManager>.Instance.prevScene = null;
                }
                else
                {
                    if (Singleton<GameManager>.Instance.prevScene != null) Singleton<GameManager>.Instance.prevScene.allowSceneActivation = true;
                    Singleton<GameManager>.Instance.prevScene = null;
                }
            }
            else
            {
                SceneManager.LoadScene("Main");
            }
        }
        else
        {
            if (Singleton<GameManager>.Instance.category.Equals("10") || Singleton<GameManager>.Instance.category.Equals("15") || Singleton<GameManager>.Instance.category.Equals("20"))
            {
                //다음 스테이지에 갈 수 있는지를 확인해야 한다.
                int check = int.Parse(Singleton<GameManager>.Instance.imageKey) / 10;

                // Keys with equal value divided by 10 form one group: "10023" gives 1002, matching
                // "10020" to "10029".
                List<string> keyList = new List<string>();

                Dictionary<string, ImageInfo>.Enumerator enumerator = Singleton<ImageInfoManager>.Instance.normalImageInfoContainer.GetEnumerator();
                // Skips to the group's first key, then collects keys while they stay in the group,
                // so a group's keys must sit next to each other in the dictionary's enumeration
                // order.
                do
                {
                    enumerator.MoveNext();
                }
                while (int.Parse(enumerator.Current.Key) / 10 != check);
                while (enumerator.Current.Key != null && int.Parse(enumerator.Current.Key) / 10 == check)
                {
                    keyList.Add(enumerator.Current.Key);
                    enumerator.MoveNext();
                }
                // Scans the group circularly starting with the current image: with 4 keys and find
                // = 2 the order is 2, 3, 0, 1. Because the current image comes first, its
                // remaining cells are offered before those of other images.
                int find = keyList.IndexOf(Singleton<GameManager>.Instance.imageKey);
                for (int i = 0; i < keyList.Count; i++)
                {
                    if (find > keyList.Count - 1)
                    {
                        find = 0;
                    }
                    // An uncleared multi-cell image is searched for its first "0" division,
                    // starting from the current gridIndex and wrapping. An uncleared single-cell
                    // (1×1) image starts at cell 0, and cleared images are skipped.
                    if (Singleton<ImageInfoManager>.Instance.normalImageInfoContainer[keyList[find]].gridByCellCount != Vector2.one && Singleton<UserDatabase>.Instance.userData.mapData[keyList[find]].isClear.Equals("0"))
                    {
                        int j = Singleton<GameManager>.Instance.gridIndex;
                        for (int k = 0; k < Singleton<UserDatabase>.Instance.userData.mapData[keyList[find]].completeDivision.Count; k++)
                        {
                            // Wraps past the last cell: on a 3×3 grid j = 9 becomes 0, so a start
                            // of 7 checks 7, 8, 0, 1 and onward.
                            if (j > Singleton<ImageInfoManager>.Instance.normalImageInfoContainer[keyList[find]].gridByCellCount.x * Singleton<ImageInfoManager>.Instance.normalImageInfoContainer[keyList[find]].gridByCellCount.y - 1)
                            {
                                j = 0;
                            }
                            if (Singleton<UserDatabase>.Instance.userData.mapData[keyList[find]].completeDivision[j].Equals("0"))
                            {
                                Singleton<GameManager>.Instance.imageKey = keyList[find];
                                Singleton<GameManager>.Instance.gridIndex = j;
                                // Ingame is loaded directly, so the held reference is dropped
                                // without activating it.
                                Singleton<GameManager>.Instance.prevScene = null;
                                SceneManager.LoadScene("Ingame");
                                return;
                            }
                            j++;
                        }
                    }
                    else if (Singleton<ImageInfoManager>.Instance.normalImageInfoContainer[keyList[find]].gridByCellCount == Vector2.one && Singleton<UserDatabase>.Instance.userData.mapData[keyList[find]].isClear.Equals("0"))
                    {
                        Singleton<GameManager>.Instance.imageKey = keyList[find];
                        Singleton<GameManager>.Instance.gridIndex = 0;
                        Singleton<GameManager>.Instance.prevScene = null;
                        SceneManager.LoadScene("Ingame");
                        return;
                    }
                    find++;
                }

                //Unloading 다 하고 되면 allowSceneActivation이 true로 바뀜 
                if (Singleton<GameManager>.Instance.prevScene != null) Singleton<GameManager>.Instance.prevScene.allowSceneActivation = true;
                // No unfinished cell anywhere in the group, so return through the held previous
                // scene.
                Singleton<GameManager>.Instance.prevScene = null;
            }
            else
            {
                //다음 스테이지에 갈 수 있는지를 확인해야 한다.
                int index = Singleton<GameManager>.Instance.gridIndex;
                // Big images stay on the same image and scan its divisions from the current
                // gridIndex, wrapping: with 6 divisions and index 4 the order is 4, 5, 0, 1, 2, 3.
                for (int i = 0; i < Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision.Count; i++)
                {
                    if (index > Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision.Count - 1)
                    {
                        index = 0;
                    }
                    if (Singleton<UserDatabase>.Instance.userData.mapData[Singleton<GameManager>.Instance.imageKey].completeDivision[index].Equals("0"))
                    {
                        Singleton<GameManager>.Instance.gridIndex = index;
                        Singleton<GameManager>.Instance.prevScene = null;
                        SceneManager.LoadScene("Ingame");
                        return;
                    }
                    index++;
                }

                //Unloading 다 하고 되면 allowSceneActivation이 true로 바뀜 
                if (Singleton<GameManager>.Instance.prevScene != null) Singleton<GameManager>.Instance.prevScene.allowSceneActivation = true;
                Singleton<GameManager>.Instance.prevScene = null;
            }
        }
    }
} // Complete

/// <summary>
/// Review prompt opened by Complete. Enabling it slides the board in, and LaterButton slides it out
/// and deactivates the object. OnDisable then snaps the layout back, so the next enable animates
/// from the same start.
/// </summary>
public class ReviewPopup : MonoBehaviour
{
    [SerializeField]
    private RectTransform boardImage;
    [SerializeField]
    private Text contentText;
    
    private void OnEnable()
    {
        switch (Singleton<ImageInfoManager>.Instance.language)
        {
            case SystemLanguage.Korean:
                contentText.text = "게임을 재밌게 즐기고 계시나요?\n여러분들의 소중한 리뷰를 남겨주세요!.";
                break;
            default:
                contentText.text = "Are you enjoying the game?\nPlease write a review this game.";
                break;
        }

        // Fades the backdrop Image to half alpha while the board drops from its parked height to y
        // = 0 with an overshoot ease.
        GetComponent<Image>().DOFade(.5f, .5f);
        boardImage.DOAnchorPosY(0f, .5f, false).SetEase(Ease.OutBack);
    }

    private void OnDisable()
    {
        // new Color() is all zeros, so fully transparent, and the next fade-in starts from
        // invisible; y = 900 is the parked height the board slides in from.
        GetComponent<Image>().color = new Color();
        boardImage.anchoredPosition = new Vector2(0f, 900f);
    }

    /// <summary>
    /// Opens the store page, then closes the popup with the same animation as LaterButton.
    /// </summary>
    public void YesButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
        LaterButton();
    }
    
    public void LaterButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        GetComponent<Image>().DOFade(0f, .5f);
        // Deactivation waits for the slide to finish, and deactivating runs OnDisable, which
        // resets colour and position.
        boardImage.DOAnchorPosY(900f, .5f, false).SetEase(Ease.InBack).OnComplete(delegate ()
        {
            gameObject.SetActive(false);
        });
    }
} // ReviewPopup
