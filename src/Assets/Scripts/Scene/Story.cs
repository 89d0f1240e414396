/*
 * Runs the story stage-select screen. Start shakes two decorative trees on a loop, places the UI
 * over a world marker, builds every stage button through SetContent, and shows a one-time hand
 * hint. It also starts loading the "Ingame" scene in the background but holds back its activation.
 * SetContent walks all four scroll views in order and advances one shared enumerator over
 * ImageInfoManager.bigImageInfoContainer for every button, so the scene's button order must match
 * the container's order. It fills only the page for GameManager.category, playing clear animations
 * driven by and consumed from GameManager.clearKeys. OnSelectionPageChangedEvent then refreshes
 * the size label, the story text and the popup text for whichever page is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Story : UIManager
{
    /// <summary>
    /// Trees shaken at random intervals by RestartShake.
    /// </summary>
    [Header("Story")]
    [SerializeField]
    Transform leftTree;
    [SerializeField]
    Transform rightTree;

    [Header("UI")]
    [SerializeField]
    Camera uiCamera;
    [SerializeField]
    Text sizeText;
    /// <summary>
    /// One scroll view per category, in the order King, Princess, Adventure, Explorer; SetContent
    /// and OnSelectionPageChangedEvent pick views by these indices.
    /// </summary>
    [SerializeField]
    RectTransform[] StageScrollView;
    [SerializeField]
    Transform pageList;
    [SerializeField]
    Button prevButton;
    [SerializeField]
    Button nextButton;
    [SerializeField]
    RectTransform storyText;
    [SerializeField]
    Text storyTitleText;
    [SerializeField]
    Text storyBodyText;
    [SerializeField]
    Scrollbar scrollbar;
    [SerializeField]
    GameObject effect;
    [SerializeField]
    Image handImage;
    /// <summary>
    /// Button backgrounds used in turn by contentNumber % 3, so only the first three entries are
    /// read.
    /// </summary>
    [SerializeField]
    Sprite[] backDecoSprites;
    [SerializeField]
    Image characterHeadImage;
    /// <summary>
    /// Indexed 0 to 3 in the same category order as StageScrollView.
    /// </summary>
    [SerializeField]
    Sprite[] characterHeadSprites;
    [SerializeField]
    GameObject magnifyButton;
    /// <summary>
    /// Carries a StoryPopup component whose title and body texts are filled before it is opened.
    /// </summary>
    [SerializeField]
    GameObject storyPopup;
    [SerializeField]
    RectTransform backgroundBottom;

    [Header("Position")]
    [SerializeField]
    Transform stagePos;

    void Start()
    {
        // The drag threshold scales with screen DPI: at 454 dpi it comes to 0.5 * 454 / 4.54 = 50
        // pixels.
        UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 4.54f); //드래그 민감도

        // Each tree gets its own endless, randomly delayed shake chain.
        RestartShake(leftTree);
        RestartShake(rightTree);

        // Positions must be set before SetContent so the page callback it may trigger works on
        // placed views.
        SetUIPosition();
        SetContent();

        // The hint shows at most once per install: the PlayerPrefs key is written right away, and
        // the hint also needs stage "10001" to be uncleared.
        if (!PlayerPrefs.HasKey("FirstOpenStory") && Singleton<UserDatabase>.Instance.userData.mapData["10001"].isClear.Equals("0"))
        {
            PlayerPrefs.SetInt("FirstOpenStory", 0);
            handImage.gameObject.SetActive(true);
            // Loops forever, fading the hand in and out over 1 second each way.
            handImage.DOFade(1, 1).SetLoops(-1, LoopType.Yoyo);
        }

        if (Singleton<GameManager>.Instance.prevScene == null) //씬 로딩 속도에대한 팝업관련 정상 처리를 위해 필요한 코드
        {
            Singleton<GameManager>.Instance.prevSceneName = "Ingame";
            // Starts a background load of "Ingame" only when none is pending. With
            // allowSceneActivation false the load stops short of switching scenes until other code
            // allows it, and the priority puts it ahead of other async loads.
            Singleton<GameManager>.Instance.prevScene = SceneManager.LoadSceneAsync("Ingame");
            Singleton<GameManager>.Instance.prevScene.allowSceneActivation = false;
            Singleton<GameManager>.Instance.prevScene.priority = int.MaxValue;
        }

        // Both page buttons only get the click sound here; this method adds no page movement.
        prevButton.onClick.AddListener(PageButton);
        nextButton.onClick.AddListener(PageButton);
    }

    void Update()
    {
        // Escape closes the story popup if it is open; otherwise it goes to the inherited
        // BackButton.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (storyPopup.activeSelf)
            {
                storyPopup.GetComponent<StoryPopup>().CloseButton();
            }
            else
            {
                BackButton();
            }
        }
    }

    /// <summary>
    /// Lays out the scroll views, the page buttons and the bottom background for the current screen
    /// and banner.
    /// </summary>
    void SetUIPosition()
    {
        for (int i = 0; i < StageScrollView.Length; i++)
        {
            // The world point goes through the main camera to screen space and back out through
            // uiCamera, so every scroll view sits over stagePos in the UI camera's render.
            StageScrollView[i].position = WorldToUIPos(stagePos.position); //UI가 카메라에 찍히도록 좌표를 보정
        }

        // Page buttons keep their own x but take the first scroll view's local y, which is where
        // the scroll views ended up after the loop above.
        prevButton.transform.localPosition = new Vector3(prevButton.transform.localPosition.x, StageScrollView[0].localPosition.y);
        nextButton.transform.localPosition = new Vector3(nextButton.transform.localPosition.x, StageScrollView[0].localPosition.y);

        // The bottom background is raised 220 units plus the ad banner height reported by
        // AdmobManager.
        backgroundBottom.anchoredPosition = new Vector2(0, 220.0f + Singleton<AdmobManager>.Instance.GetBannerHeight());
    }

    /// <summary>
    /// Builds the tiles of every stage button on the current category's page, plays first-clear
    /// animations, unlocks the category achievement, and opens the saved page.
    /// </summary>
    void SetContent()
    {
        // Explorer's size label is fixed here, because OnSelectionPageChangedEvent sets no size
        // text for Explorer.
        if (Singleton<GameManager>.Instance.category.Equals("Explorer")) //탐험가의 경우 30by30 스테이지 등장
        {
            sizeText.text = "30 X 30";
        }

        // One enumerator is shared across all pages, so its position depends on how many buttons
        // every earlier page holds.
        var imageInfoEnumerator = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer.GetEnumerator();
        // Both sheets are indexed by piece number, so each needs at least as many sprites as a
        // board has tiles.
        var puzzleSprite = Resources.LoadAll<Sprite>("Story_Map_Select_tiles");
        var lockPuzzleSprite = Resources.LoadAll<Sprite>("story_none_tile");
        // Set when a whole-stage clear animation starts; it stops the page-change call at the end
        // from killing the typewriter text tweens that animation starts.
        bool animateFlag = false;

        for (int contentPage = 0; contentPage < StageScrollView.Length; contentPage++) //story 버튼 페이지 수만큼 개수 설정
        {
            // Starts true for each page and turns false only when a stage on the category's own
            // page is uncleared; other pages keep true, but the achievement checks below also
            // match category and page.
            bool isAllClear = true;

            for (int contentNumber = 0; contentNumber < StageScrollView[contentPage].GetChild(0).childCount; contentNumber++) //story 버튼 개수 설정
            {
                // Backgrounds cycle 0, 1, 2, 0, … by button index, so buttons 0, 3 and 6 share a
                // sprite.
                StageScrollView[contentPage].GetChild(0).GetChild(contentNumber).GetChild(0).GetComponent<Image>().sprite = backDecoSprites[contentNumber % 3]; //stage 버튼 배경 스프라이트 설정
                // Within a stage board, child 1 holds the piece tiles. Child 0 has an Animator,
                // and children 2 and 5 are toggled when the stage is cleared.
                var stageBoard = StageScrollView[contentPage].GetChild(0).GetChild(contentNumber).GetChild(1);

                // Advanced for every button on every page, including pages that are skipped, to
                // keep keys aligned with button positions.
                imageInfoEnumerator.MoveNext();
                // Only the page matching the category gets keys and tiles; buttons on other pages
                // are left as the scene made them.
                if ((Singleton<GameManager>.Instance.category.Equals("King") && contentPage == 0) || (Singleton<GameManager>.Instance.category.Equals("Princess") && contentPage == 1) || 
                    (Singleton<GameManager>.Instance.category.Equals("Adventure") && contentPage == 2) || (Singleton<GameManager>.Instance.category.Equals("Explorer") && contentPage == 3))
                {
                    stageBoard.GetComponent<StageBoard>().key = imageInfoEnumerator.Current.Key; //stage key 설정

                    // The same key is used for the container, mapData and clearKeys lookups below.
                    var imageInfo = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[imageInfoEnumerator.Current.Key];

                    if (Singleton<UserDatabase>.Instance.userData.mapData[imageInfoEnumerator.Current.Key].isClear.Equals("1")) //Stage 완료 시
                    {
                        // A bare stage key in clearKeys marks a stage that has just been cleared,
                        // so its reveal plays once here.
                        if (Singleton<GameManager>.Instance.clearKeys.Contains(imageInfoEnumerator.Current.Key)) //최초 연출 UI
                        {
                            Singleton<SoundManager>.Instance.PlaySFX("GetIllust");
                            stageBoard.GetChild(2).gameObject.SetActive(false);
                            animateFlag = true;
                            // Clears every entry, including piece keys for other stages, so the
                            // reveal will not replay on the next visit.
                            Singleton<GameManager>.Instance.clearKeys.Clear();

                            // Each piece is cut from a 5 x 5 grid of the source image. GetPixels
                            // counts rows from the bottom, hence 4 - row. With size 100, piece 7
                            // reads from x = 2 * 100 = 200 and y = (4 - 1) * 100 = 300: the third
                            // column of the second row from the top.
                            for (int puzzle = 0; puzzle < stageBoard.GetChild(1).childCount; puzzle++)
                            {
                                stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().raycastTarget = false;
                                // The tile fades out over 0.5 s while its sprite is already
                                // swapped to the image slice below.
                                stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().DOFade(0.0f, 0.5f);
                                var texture = new Texture2D(imageInfo.size, imageInfo.size);
                                texture.filterMode = FilterMode.Point;
                                // GetPixels needs the source texture to be readable, and the
                                // source must be at least 5 * size pixels on each side.
                                texture.SetPixels(imageInfo.sprite.texture.GetPixels(puzzle % 5 * imageInfo.size, (4 - (puzzle / 5)) * imageInfo.size, texture.width, texture.height));
                                texture.Apply();
                                stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                            }

                            // The effect is parented to the board and destroyed at the end of its
                            // own tween chain.
                            GameObject eff = Instantiate(effect, stageBoard);
                            eff.GetComponent<RectTransform>().sizeDelta = new Vector2(410, 410);

                            eff.GetComponent<Image>().color = new Color(255, 255, 255, 0);
                            // The effect fades in and grows from 1.3 to 1.5 between 0.5 s and 1.0
                            // s, just after the tiles finish fading.
                            eff.GetComponent<Image>().DOFade(1.0f, 0.5f).SetDelay(0.5f);
                            eff.transform.localScale = Vector3.one * 1.3f;
                            eff.transform.DOScale(1.5f, 0.5f).SetDelay(0.5f).OnComplete(() =>
                            {
                                // Child 0 shows at the peak. The effect then shrinks back and
                                // fades, ending near 1.5 s, when the callback below runs.
                                stageBoard.GetChild(0).gameObject.SetActive(true);
                                eff.transform.DOScale(1.3f, 0.5f);
                                eff.GetComponent<Image>().DOFade(0.0f, 0.5f).OnComplete(() =>
                                {
                                    // The ending scene loads once, only when it has not been seen
                                    // and stages "40001" to "40003" are all cleared. isEnding is
                                    // set to "1" so it will not trigger again.
                                    if (Singleton<UserDatabase>.Instance.userData.isEnding.Equals("0") && Singleton<UserDatabase>.Instance.userData.mapData["40001"].isClear.Equals("1") &&
                                        Singleton<UserDatabase>.Instance.userData.mapData["40002"].isClear.Equals("1") && Singleton<UserDatabase>.Instance.userData.mapData["40003"].isClear.Equals("1")) //엔딩
                                    {
                                        Singleton<UserDatabase>.Instance.userData.isEnding = "1";
                                        // The pending background load is dropped so the next visit
                                        // to this screen starts a fresh "Ingame" load.
                                        Singleton<GameManager>.Instance.prevScene = null;
                                        SceneManager.LoadScene("Ending");
                                    }
                                    // SceneManager.LoadScene takes effect on the next frame, so
                                    // these lines still run when the ending is triggered.
                                    stageBoard.GetChild(0).GetComponent<Animator>().SetTrigger("On");
                                    stageBoard.GetChild(5).gameObject.SetActive(true);
                                    Destroy(eff);
                                });
                            });

                            // Emptied first so the typewriter tweens start from blank, while the
                            // popup gets the full text at once.
                            storyTitleText.text = string.Empty;
                            storyBodyText.text = string.Empty;
                            storyPopup.GetComponent<StoryPopup>().titleText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[stageBoard.GetComponent<StageBoard>().key].name[Singleton<ImageInfoManager>.Instance.language];
                            storyPopup.GetComponent<StoryPopup>().bodyText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[stageBoard.GetComponent<StageBoard>().key].contents[Singleton<ImageInfoManager>.Instance.language];
                            // The title types after 1.5 s, when the effect ends, at 0.2 s per
                            // character: a 10-character title takes 2 s. The body then types at
                            // 0.05 s per character, so 200 characters take 10 s.
                            storyTitleText.DOText(Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[stageBoard.GetComponent<StageBoard>().key].name[Singleton<ImageInfoManager>.Instance.language],
                                Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[stageBoard.GetComponent<StageBoard>().key].name[Singleton<ImageInfoManager>.Instance.language].Length * 0.2f, true).SetDelay(1.5f).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    storyBodyText.DOText(Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[stageBoard.GetComponent<StageBoard>().key].contents[Singleton<ImageInfoManager>.Instance.language],
                                        Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[stageBoard.GetComponent<StageBoard>().key].contents[Singleton<ImageInfoManager>.Instance.language].Length * 0.05f, true).SetEase(Ease.Linear);
                                });
                        }
                        else //스테이지 선택 시
                        {
                            // A stage cleared earlier shows the full image right away, with no
                            // animation.
                            for (int puzzle = 0; puzzle < stageBoard.GetChild(1).childCount; puzzle++)
                            {
                                // Tiles stay non-clickable here; OnSelectionPageChangedEvent turns
                                // clicks back on when the page is shown.
                                stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().raycastTarget = false;
                                var texture = new Texture2D(imageInfo.size, imageInfo.size);
                                texture.filterMode = FilterMode.Point;
                                texture.SetPixels(imageInfo.sprite.texture.GetPixels(puzzle % 5 * imageInfo.size, (4 - (puzzle / 5)) * imageInfo.size, texture.width, texture.height));
                                texture.Apply();
                                stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                            }
                            stageBoard.GetChild(0).gameObject.SetActive(true);
                            stageBoard.GetChild(2).gameObject.SetActive(false);
                            stageBoard.GetChild(5).gameObject.SetActive(true);
                        }
                    }
                    else //Stage 미완료 시 기본 퍼즐 세팅
                    {
                        isAllClear = false;
                        // Adds 0.2 s per newly completed piece so their effects play in turn: the
                        // first at 0 s, the second at 0.2 s, the third at 0.4 s.
                        float delay = 0;
                        for (int puzzle = 0; puzzle < stageBoard.GetChild(1).childCount; puzzle++)
                        {
                            // The very first stage on the first page keeps only pieces 11, 12 and
                            // 13 open; all other tiles there are locked.
                            if (contentPage == 0 && contentNumber == 0) //첫번째 스테이지는 예외처리
                            {
                                if (puzzle == 11 || puzzle == 12 || puzzle == 13)
                                {
                                    // A "key_piece" entry in clearKeys marks a piece just
                                    // completed; it is removed so the animation plays only once.
                                    if (Singleton<GameManager>.Instance.clearKeys.Contains(string.Format("{0}_{1}", imageInfoEnumerator.Current.Key, puzzle))) //소유하지 않은 조각 완성 시
                                    {
                                        var texture = new Texture2D(imageInfo.size, imageInfo.size);
                                        texture.filterMode = FilterMode.Point;
                                        texture.SetPixels(imageInfo.sprite.texture.GetPixels(puzzle % 5 * imageInfo.size, (4 - (puzzle / 5)) * imageInfo.size, texture.width, texture.height));
                                        texture.Apply();
                                        Singleton<GameManager>.Instance.clearKeys.Remove(string.Format("{0}_{1}", imageInfoEnumerator.Current.Key, puzzle));

                                        Image tileImage = stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>();
                                        // The tile first shows its puzzle sprite and switches to
                                        // the image slice only once the effect peaks.
                                        tileImage.sprite = puzzleSprite[puzzle];

                                        GameObject eff = Instantiate(effect, stageBoard);
                                        eff.transform.position = stageBoard.GetChild(1).GetChild(puzzle).position;
                                        eff.transform.localScale = Vector3.zero;
                                        // The effect waits at scale zero until its delay ends. On
                                        // start it jumps to 1.3 while the tile fades out; on
                                        // completion the tile gets the slice and fades in, and the
                                        // effect grows, fades and is destroyed.
                                        eff.transform.DOScale(1.4f, 0.5f).SetDelay(delay).OnStart(() =>
                                        {
                                            eff.transform.localScale = Vector3.one * 1.3f;
                                            tileImage.DOFade(0.0f, 0.5f);
                                        }).OnComplete(() =>
                                        {
                                            tileImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                                            tileImage.DOFade(1.0f, 0.5f);
                                            eff.transform.DOScale(1.5f, 0.5f);
                                            eff.GetComponent<Image>().DOFade(0.0f, 0.5f).OnComplete(() =>
                                            {
                                                Destroy(eff);
                                            });
                                        });

                                        delay += 0.2f;
                                    }
                                    else if (Singleton<UserDatabase>.Instance.userData.mapData[imageInfoEnumerator.Current.Key].completeDivision[puzzle].Equals("1")) //이미 완료한 조각일 때
                                    {
                                        var texture = new Texture2D(imageInfo.size, imageInfo.size);
                                        texture.filterMode = FilterMode.Point;
                                        texture.SetPixels(imageInfo.sprite.texture.GetPixels(puzzle % 5 * imageInfo.size, (4 - (puzzle / 5)) * imageInfo.size, texture.width, texture.height));
                                        texture.Apply();
                                        stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                                    }
                                    else
                                    {
                                        // An unfinished piece shows its puzzle sprite. When a
                                        // PlayerPrefs entry named "key_piece" exists, the tile's
                                        // first child is shown as well.
                                        stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().sprite = puzzleSprite[puzzle];

                                        if (PlayerPrefs.HasKey(string.Format("{0}_{1}", imageInfoEnumerator.Current.Key, puzzle))) //저장 시
                                        {
                                            stageBoard.GetChild(1).GetChild(puzzle).GetChild(0).gameObject.SetActive(true);
                                        }
                                    }
                                }
                                else
                                {
                                    // Locked tiles are grayed out and ignore clicks.
                                    stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().sprite = lockPuzzleSprite[puzzle];
                                    stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().color = Color.gray;
                                    stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().raycastTarget = false;
                                }
                            }
                            else if(Singleton<GameManager>.Instance.clearKeys.Contains(string.Format("{0}_{1}", imageInfoEnumerator.Current.Key, puzzle))) //소유하지 않은 조각 완성 시
                            {
                                var texture = new Texture2D(imageInfo.size, imageInfo.size);
                                texture.filterMode = FilterMode.Point;
                                texture.SetPixels(imageInfo.sprite.texture.GetPixels(puzzle % 5 * imageInfo.size, (4 - (puzzle / 5)) * imageInfo.size, texture.width, texture.height));
                                texture.Apply();
                                Singleton<GameManager>.Instance.clearKeys.Remove(string.Format("{0}_{1}", imageInfoEnumerator.Current.Key, puzzle));

                                Image tileImage = stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>();
                                tileImage.sprite = puzzleSprite[puzzle];

                                GameObject eff = Instantiate(effect, stageBoard);
                                eff.transform.position = stageBoard.GetChild(1).GetChild(puzzle).position;
                                eff.transform.localScale = Vector3.zero;
                                eff.transform.DOScale(1.4f, 0.5f).SetDelay(delay).OnStart(() =>
                                {
                                    eff.transform.localScale = Vector3.one * 1.3f;
                                    tileImage.DOFade(0.0f, 0.5f);
                                }).OnComplete(() =>
                                {
                                    tileImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                                    tileImage.DOFade(1.0f, 0.5f);
                                    eff.transform.DOScale(1.5f, 0.5f);
                                    eff.GetComponent<Image>().DOFade(0.0f, 0.5f).OnComplete(() =>
                                    {
                                        Destroy(eff);
                                    });
                                });

                                delay += 0.2f;
                            }
                            else if (Singleton<UserDatabase>.Instance.userData.mapData[imageInfoEnumerator.Current.Key].completeDivision[puzzle].Equals("1")) //이미 완료한 조각일 때
                            {
                                var texture = new Texture2D(imageInfo.size, imageInfo.size);
                                texture.filterMode = FilterMode.Point;
                                texture.SetPixels(imageInfo.sprite.texture.GetPixels(puzzle % 5 * imageInfo.size, (4 - (puzzle / 5)) * imageInfo.size, texture.width, texture.height));
                                texture.Apply();
                                stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                            }
                            else
                            {
                                stageBoard.GetChild(1).GetChild(puzzle).GetComponent<Image>().sprite = puzzleSprite[puzzle];

                                if (PlayerPrefs.HasKey(string.Format("{0}_{1}", imageInfoEnumerator.Current.Key, puzzle))) //저장 시
                                {
                                    stageBoard.GetChild(1).GetChild(puzzle).GetChild(0).gameObject.SetActive(true);
                                }
                            }
                        }
                    }
                }
            }

            // Unlocks the achievement only for the category's own page, and only when every stage
            // on it is cleared.
            if (isAllClear) //스테이지 개수만큼 돌고, 모든 스테이지가 완료 상태일 경우
            {
                if (Singleton<GameManager>.Instance.category.Equals("King") && contentPage == 0)
                {
                    Singleton<SocialManager>.Instance.UnlockAchievement("KING_ACHIEVEMENT_ID", null);
                }
                else if (Singleton<GameManager>.Instance.category.Equals("Princess") && contentPage == 1)
                {
                    Singleton<SocialManager>.Instance.UnlockAchievement("PRINCESS_ACHIEVEMENT_ID", null);
                }
                else if (Singleton<GameManager>.Instance.category.Equals("Adventure") && contentPage == 2)
                {
                    Singleton<SocialManager>.Instance.UnlockAchievement("ADVENTURE_ACHIEVEMENT_ID", null);
                }
                else if (Singleton<GameManager>.Instance.category.Equals("Explorer") && contentPage == 3)
                {
                    Singleton<SocialManager>.Instance.UnlockAchievement("EXPLORER_ACHIEVEMENT_ID", null);
                }
            }
        }


        // Shows only the category's scroll view, restores its last page from the
        // "<Category>curPage" PlayerPrefs key, and refreshes the text for that page unless a
        // whole-stage reveal is running.
        if (Singleton<GameManager>.Instance.category.Equals("King"))
        {
            characterHeadImage.sprite = characterHeadSprites[0];

            StageScrollView[0].gameObject.SetActive(true);
            if (PlayerPrefs.HasKey("KingcurPage"))
            {
                StageScrollView[0].GetComponent<HorizontalScrollSnap>().StartingScreen = PlayerPrefs.GetInt("KingcurPage");
            }
            if (!animateFlag)
            {
                OnSelectionPageChangedEvent(StageScrollView[0].GetComponent<HorizontalScrollSnap>().StartingScreen);
            }
        }
        else if (Singleton<GameManager>.Instance.category.Equals("Princess"))
        {
            characterHeadImage.sprite = characterHeadSprites[1];

            StageScrollView[1].gameObject.SetActive(true);
            if (PlayerPrefs.HasKey("PrincesscurPage"))
            {
                StageScrollView[1].GetComponent<HorizontalScrollSnap>().StartingScreen = PlayerPrefs.GetInt("PrincesscurPage");
            }
            if (!animateFlag)
            {
                OnSelectionPageChangedEvent(StageScrollView[1].GetComponent<HorizontalScrollSnap>().StartingScreen);
            }
        }
        else if (Singleton<GameManager>.Instance.category.Equals("Adventure"))
        {
            characterHeadImage.sprite = characterHeadSprites[2];

            StageScrollView[2].gameObject.SetActive(true);
            if (PlayerPrefs.HasKey("AdventurecurPage"))
            {
                StageScrollView[2].GetComponent<HorizontalScrollSnap>().StartingScreen = PlayerPrefs.GetInt("AdventurecurPage");
            }
            if(!animateFlag)
            {
                OnSelectionPageChangedEvent(StageScrollView[2].GetComponent<HorizontalScrollSnap>().StartingScreen);
            }
        }
        else if (Singleton<GameManager>.Instance.category.Equals("Explorer"))
        {
            characterHeadImage.sprite = characterHeadSprites[3];

            StageScrollView[3].gameObject.SetActive(true);
            if (PlayerPrefs.HasKey("ExplorercurPage"))
            {
                StageScrollView[3].GetComponent<HorizontalScrollSnap>().StartingScreen = PlayerPrefs.GetInt("ExplorercurPage");
            }
            if(!animateFlag)
            {
                OnSelectionPageChangedEvent(StageScrollView[3].GetComponent<HorizontalScrollSnap>().StartingScreen);
            }

            // For Explorer, children of pageList from index 3 onward are hidden.
            for (int i = 3; i < pageList.childCount; i++)
            {
                pageList.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps a world point seen by the main camera to the point in uiCamera's world that lands on
    /// the same screen pixel.
    /// </summary>
    Vector3 WorldToUIPos(Vector3 worldPos)
    {
        var screenPos = Camera.main.WorldToScreenPoint(worldPos);
        return uiCamera.ScreenToWorldPoint(screenPos);
    }

    /// <summary>
    /// Shakes for 1 s with strength 3, vibrato 2, randomness 90 and fade-out after a 10 to 20 s
    /// delay. On completion it queues itself again, so each tree keeps shaking with a fresh random
    /// wait.
    /// </summary>
    void RestartShake(Transform tree)
    {
        tree.DOShakeRotation(1, 3, 2, 90, true).SetDelay(Random.Range(10f, 20f)).OnComplete(() =>
        {
            RestartShake(tree);
        });
    }

    void PageButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
    }

    /// <summary>
    /// Refreshes the labels and board state for the given page index of the category's scroll view;
    /// page must be a valid child index of that view's content.
    /// </summary>
    public void OnSelectionPageChangedEvent(int page)
    {
        // Stops any typewriter text still running from a reveal or an earlier page, so the text
        // set below is not overwritten.
        storyTitleText.DOKill();
        storyBodyText.DOKill();

        if (Singleton<GameManager>.Instance.category.Equals("King"))
        {
            // Size label by page: 0–4 give "10 X 10" and 5–8 give "15 X 15"; anything else,
            // including a negative page, gives "20 X 20". Page 6, for example, shows "15 X 15".
            if (page >=0 && page < 5)
            {
                sizeText.text = "10 X 10";
            }
            else if (page >= 5 && page < 9)
            {
                sizeText.text = "15 X 15";
            }
            else
            {
                sizeText.text = "20 X 20";
            }

            // For a cleared stage, tiles become clickable and white, child 0 is hidden and
            // SwapButton is called, and both the story text and the popup are filled. An uncleared
            // stage empties the text and hides the magnify button.
            if (Singleton<UserDatabase>.Instance.userData.mapData[StageScrollView[0].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].isClear.Equals("1"))
            {
                for (int i = 0; i < StageScrollView[0].GetChild(0).GetChild(page).GetChild(1).GetChild(1).childCount; i++)
                {
                    StageScrollView[0].GetChild(0).GetChild(page).GetChild(1).GetChild(1).GetChild(i).GetComponent<Image>().raycastTarget = true;
                    StageScrollView[0].GetChild(0).GetChild(page).GetChild(1).GetChild(1).GetChild(i).GetComponent<Image>().color = Color.white;
                }
                StageScrollView[0].GetChild(0).GetChild(page).GetChild(1).GetChild(0).gameObject.SetActive(false);
                StageScrollView[0].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().SwapButton();

                storyTitleText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[0].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].name[Singleton<ImageInfoManager>.Instance.language];
                storyBodyText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[0].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].contents[Singleton<ImageInfoManager>.Instance.language];
                storyPopup.GetComponent<StoryPopup>().titleText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[0].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].name[Singleton<ImageInfoManager>.Instance.language];
                storyPopup.GetComponent<StoryPopup>().bodyText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[0].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].contents[Singleton<ImageInfoManager>.Instance.language];
                magnifyButton.SetActive(true);
            }
            else
            {
                storyTitleText.text = string.Empty;
                storyBodyText.text = string.Empty;
                magnifyButton.SetActive(false);
            }
        }
        else if (Singleton<GameManager>.Instance.category.Equals("Princess"))
        {
            // Same handling as the King branch, on scroll view 1.
            if (page >= 0 && page < 5)
            {
                sizeText.text = "10 X 10";
            }
            else if (page >= 5 && page < 9)
            {
                sizeText.text = "15 X 15";
            }
            else
            {
                sizeText.text = "20 X 20";
            }

            if (Singleton<UserDatabase>.Instance.userData.mapData[StageScrollView[1].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].isClear.Equals("1"))
            {
                for (int i = 0; i < StageScrollView[1].GetChild(0).GetChild(page).GetChild(1).GetChild(1).childCount; i++)
                {
                    StageScrollView[1].GetChild(0).GetChild(page).GetChild(1).GetChild(1).GetChild(i).GetComponent<Image>().raycastTarget = true;
                    StageScrollView[1].GetChild(0).GetChild(page).GetChild(1).GetChild(1).GetChild(i).GetComponent<Image>().color = Color.white;

                    
                }
                StageScrollView[1].GetChild(0).GetChild(page).GetChild(1).GetChild(0).gameObject.SetActive(false);
                StageScrollView[1].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().SwapButton();

                storyTitleText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[1].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].name[Singleton<ImageInfoManager>.Instance.language];
                storyBodyText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[1].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].contents[Singleton<ImageInfoManager>.Instance.language];
                storyPopup.GetComponent<StoryPopup>().titleText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[1].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].name[Singleton<ImageInfoManager>.Instance.language];
                storyPopup.GetComponent<StoryPopup>().bodyText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[1].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].contents[Singleton<ImageInfoManager>.Instance.language];
                magnifyButton.SetActive(true);
            }
            else
            {
                storyTitleText.text = string.Empty;
                storyBodyText.text = string.Empty;
                magnifyButton.SetActive(false);
            }
        }
        else if (Singleton<GameManager>.Instance.category.Equals("Adventure"))
        {
            // Same handling as the King branch, on scroll view 2.
            if (page >= 0 && page < 5)
            {
                sizeText.text = "10 X 10";
            }
            else if (page >= 5 && page < 9)
            {
                sizeText.text = "15 X 15";
            }
            else
            {
                sizeText.text = "20 X 20";
            }

            if (Singleton<UserDatabase>.Instance.userData.mapData[StageScrollView[2].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].isClear.Equals("1"))
            {
                for (int i = 0; i < StageScrollView[2].GetChild(0).GetChild(page).GetChild(1).GetChild(1).childCount; i++)
                {
                    StageScrollView[2].GetChild(0).GetChild(page).GetChild(1).GetChild(1).GetChild(i).GetComponent<Image>().raycastTarget = true;
                    StageScrollView[2].GetChild(0).GetChild(page).GetChild(1).GetChild(1).GetChild(i).GetComponent<Image>().color = Color.white;

                    
                }
                StageScrollView[2].GetChild(0).GetChild(page).GetChild(1).GetChild(0).gameObject.SetActive(false);
                StageScrollView[2].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().SwapButton();

                storyTitleText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[2].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].name[Singleton<ImageInfoManager>.Instance.language];
                storyBodyText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[2].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].contents[Singleton<ImageInfoManager>.Instance.language];
                storyPopup.GetComponent<StoryPopup>().titleText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[2].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].name[Singleton<ImageInfoManager>.Instance.language];
                storyPopup.GetComponent<StoryPopup>().bodyText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[2].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].contents[Singleton<ImageInfoManager>.Instance.language];
                magnifyButton.SetActive(true);
            }
            else
            {
                storyTitleText.text = string.Empty;
                storyBodyText.text = string.Empty;
                magnifyButton.SetActive(false);
            }
        }
        else if (Singleton<GameManager>.Instance.category.Equals("Explorer"))
        {
            // Explorer sets no size text here; SetContent already fixed it at "30 X 30".
            if (Singleton<UserDatabase>.Instance.userData.mapData[StageScrollView[3].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].isClear.Equals("1"))
            {
                for (int i = 0; i < StageScrollView[3].GetChild(0).GetChild(page).GetChild(1).GetChild(1).childCount; i++)
                {
                    StageScrollView[3].GetChild(0).GetChild(page).GetChild(1).GetChild(1).GetChild(i).GetComponent<Image>().raycastTarget = true;
                    StageScrollView[3].GetChild(0).GetChild(page).GetChild(1).GetChild(1).GetChild(i).GetComponent<Image>().color = Color.white;

                    
                }
                StageScrollView[3].GetChild(0).GetChild(page).GetChild(1).GetChild(0).gameObject.SetActive(false);
                StageScrollView[3].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().SwapButton();

                storyTitleText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[3].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].name[Singleton<ImageInfoManager>.Instance.language];
                storyBodyText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[3].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].contents[Singleton<ImageInfoManager>.Instance.language];
                storyPopup.GetComponent<StoryPopup>().titleText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[3].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].name[Singleton<ImageInfoManager>.Instance.language];
                storyPopup.GetComponent<StoryPopup>().bodyText.text = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[StageScrollView[3].GetChild(0).GetChild(page).GetChild(1).GetComponent<StageBoard>().key].contents[Singleton<ImageInfoManager>.Instance.language];
                magnifyButton.SetActive(true);
            }
            else
            {
                storyTitleText.text = string.Empty;
                storyBodyText.text = string.Empty;
                magnifyButton.SetActive(false);
            }
        }
        // Runs on every page change, whether or not the stage is cleared.
        scrollbar.value = 1.0f;
    }

    /// <summary>
    /// Opens the story popup; its title and body were already filled by SetContent or
    /// OnSelectionPageChangedEvent.
    /// </summary>
    public void MagnifyButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        storyPopup.SetActive(true);
    }
}
