/*
 * Builds a collection-book screen. On Start it fits the scroll view between two background
 * sprites, hides the explorer group when a user flag is "0", and fills four groups of entries from
 * the image-info container in enumeration order. Each entry is marked cleared from per-map save
 * data and wired to open a popup, whose per-group key lists are filled in the same order. Escape
 * closes the story popup first, then the collection popup, and otherwise calls BackButton. Two
 * tree transforms shake on a repeating random delay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CollectionBook : UIManager
{
    #region Variable
    [Header("CollectionBook")]
    [SerializeField] private Transform leftTree;
    [SerializeField] private Transform rightTree;
    [SerializeField] private Sprite defaultLineSprite;
    [SerializeField] private Sprite clearKingLineSprite;
    [SerializeField] private Sprite clearPrincessLineSprite;
    [SerializeField] private Sprite clearAdventureLineSprite;
    [SerializeField] private Sprite clearExplorerLineSprite;

    [SerializeField] private SpriteRenderer backgroundTopSprite;
    [SerializeField] private SpriteRenderer backgroundBottomSprite;

    [Header("UI")]
    [SerializeField] private Camera uiCamera;
    [SerializeField] private RectTransform scrollView;
    [SerializeField] private RectTransform content;
    /// <summary>
    /// These two markers are placed on the background sprites' edges in Start and then drive the
    /// scroll view's offsets.
    /// </summary>
    [SerializeField] private RectTransform scrollviewTopPos;
    [SerializeField] private RectTransform scrollviewBottomPos;
    /// <summary>
    /// Each group's children are entries with three children: index 0 is shown while uncleared,
    /// index 1 while cleared, and index 2 is the button whose Image takes the line sprite.
    /// </summary>
    [SerializeField] private Transform kingLines;
    [SerializeField] private Transform princessLines;
    [SerializeField] private Transform adventureLines;
    [SerializeField] private Transform explorerLines;
    [SerializeField] private GameObject popup;
    [SerializeField] private GameObject storyPopup;
    #endregion

    #region Start / Update
    void Start()
    {
        // The drag threshold scales with screen density; at 454 dpi, 0.5 * 454 / 4.54 = 50 pixels.
        EventSystem.current.pixelDragThreshold = (int)( 0.5f * Screen.dpi / 4.54f );

        RestartShake( leftTree );
        RestartShake( rightTree );

        // Sprite bounds are in main-camera world space, so they go through screen space into the
        // UI camera's space. The top marker takes the top sprite's lower edge, and the bottom
        // marker takes the bottom sprite's upper edge.
        scrollviewTopPos.position = WorldToUIPos( backgroundTopSprite.bounds.min );
        scrollviewBottomPos.position = WorldToUIPos( backgroundBottomSprite.bounds.max );

        // offsetMax.y is the top marker's anchored y minus the canvas height, and offsetMin.y is
        // the bottom marker's anchored y. These must run after the markers are positioned above.
        scrollView.offsetMax = new Vector2( 0, -uiCanvasScaler.GetComponent<RectTransform>().sizeDelta.y + scrollviewTopPos.anchoredPosition.y );
        scrollView.offsetMin = new Vector2( 0, scrollviewBottomPos.anchoredPosition.y );

        // Only the group's parent is hidden here; SetContents still walks the explorer entries and
        // consumes their enumerator items.
        if( Singleton<UserDatabase>.Instance.userData.isHiddenOpen.Equals("0") )
        {
            explorerLines.parent.gameObject.SetActive( false );
            content.sizeDelta = new Vector2( content.sizeDelta.x, 2592 );
        }

        SetContents();
    }

    void Update()
    {
        if( Input.GetKeyDown( KeyCode.Escape ) )
        {
            // An open story popup takes precedence over the collection popup, and BackButton runs
            // only when neither is open.
            if( storyPopup.activeSelf )
                storyPopup.GetComponent<StoryPopup>().CloseButton();
            else
                if( popup.activeSelf )
                    popup.GetComponent<CollectionBookPopup>().CloseButton();
                else
                    BackButton();
        }
    }
    #endregion

    #region Else
    private void RestartShake( Transform tree ) =>
        tree.DOShakeRotation( 1f, 3, 2, 90, true ).SetDelay( Random.Range( 10f, 20f ) ).OnComplete( () => RestartShake( tree ) );

    private void SetContents()
    {
        // One enumerator is shared by all four loops. Groups consume entries back to back: king,
        // then princess, adventure and explorer, one entry per child.
        var enumerator = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer.GetEnumerator();

        #region King
        // Children are walked from last to first. With three children, keys k0, k1 and k2 land on
        // children 2, 1 and 0, and kingKeys becomes [k0, k1, k2].
        for( int i = kingLines.childCount - 1; i >= 0; i-- )
        {
            enumerator.MoveNext();
            // A cleared map swaps the two state children and gives the button the cleared sprite
            // at its native size.
            if( Singleton<UserDatabase>.Instance.userData.mapData[enumerator.Current.Key].isClear.Equals("1") )
            {
                kingLines.GetChild(i).GetChild(0).gameObject.SetActive( false );
                kingLines.GetChild(i).GetChild(1).gameObject.SetActive( true );
                kingLines.GetChild(i).GetChild(2).GetComponent<Image>().sprite = clearKingLineSprite;
                kingLines.GetChild(i).GetChild(2).GetComponent<Image>().SetNativeSize();
            }

            // A fresh local per iteration gives each listener its own button rather than a shared
            // loop variable.
            Transform button = kingLines.GetChild(i).GetChild(2);
            kingLines.GetChild(i).GetChild(2).GetComponent<Button>().onClick.AddListener( () => ContentButton( button ) );

            popup.GetComponent<CollectionBookPopup>().kingKeys.Add( enumerator.Current.Key );
        }
        #endregion

        #region Princess
        for( int i = princessLines.childCount - 1; i >= 0; i-- )
        {
            enumerator.MoveNext();
            if( Singleton<UserDatabase>.Instance.userData.mapData[enumerator.Current.Key].isClear.Equals("1") )
            {
                princessLines.GetChild(i).GetChild(0).gameObject.SetActive( false );
                princessLines.GetChild(i).GetChild(1).gameObject.SetActive( true );
                princessLines.GetChild(i).GetChild(2).GetComponent<Image>().sprite = clearPrincessLineSprite;
                princessLines.GetChild(i).GetChild(2).GetComponent<Image>().SetNativeSize();
            }

            Transform button = princessLines.GetChild(i).GetChild(2);
            princessLines.GetChild(i).GetChild(2).GetComponent<Button>().onClick.AddListener( () => ContentButton( button ) );

            popup.GetComponent<CollectionBookPopup>().princessKeys.Add( enumerator.Current.Key );
        }
        #endregion

        #region Adventure
        for( int i = adventureLines.childCount - 1; i >= 0; i-- )
        {
            enumerator.MoveNext();
            if( Singleton<UserDatabase>.Instance.userData.mapData[enumerator.Current.Key].isClear.Equals("1") )
            {
                adventureLines.GetChild(i).GetChild(0).gameObject.SetActive( false );
                adventureLines.GetChild(i).GetChild(1).gameObject.SetActive( true );
                adventureLines.GetChild(i).GetChild(2).GetComponent<Image>().sprite = clearAdventureLineSprite;
                adventureLines.GetChild(i).GetChild(2).GetComponent<Image>().SetNativeSize();
            }

            Transform button = adventureLines.GetChild(i).GetChild(2);
            adventureLines.GetChild(i).GetChild(2).GetComponent<Button>().onClick.AddListener( () => ContentButton( button ) );

            popup.GetComponent<CollectionBookPopup>().adventureKeys.Add( enumerator.Current.Key );
        }
        #endregion

        #region Explorer
        // The loop runs even when the explorer group was hidden in Start.
        for( int i = explorerLines.childCount - 1; i >= 0; i-- )
        {
            enumerator.MoveNext();
            if( Singleton<UserDatabase>.Instance.userData.mapData[enumerator.Current.Key].isClear.Equals("1") )
            {
                explorerLines.GetChild(i).GetChild(0).gameObject.SetActive( false );
                explorerLines.GetChild(i).GetChild(1).gameObject.SetActive( true );
                explorerLines.GetChild(i).GetChild(2).GetComponent<Image>().sprite = clearExplorerLineSprite;
                explorerLines.GetChild(i).GetChild(2).GetComponent<Image>().SetNativeSize();
            }

            Transform button = explorerLines.GetChild(i).GetChild(2);
            explorerLines.GetChild(i).GetChild(2).GetComponent<Button>().onClick.AddListener( () => ContentButton( button ) );

            popup.GetComponent<CollectionBookPopup>().explorerKeys.Add( enumerator.Current.Key );
        }
        #endregion
    }
    #endregion

    #region Button
    /// <summary>
    /// Loads the scene named "Intro" by name.
    /// </summary>
    public void IntroButton() { SceneManager.LoadScene("Intro"); }
    public void ContentButton( Transform button )
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");
        // The button's great-grandparent is the node above the group container, and its name is
        // used as the character name.
        popup.GetComponent<CollectionBookPopup>().characterName = button.parent.parent.parent.name;
        // This reverses the child walk in SetContents so that the page indexes the group's key
        // list. With three children, the entry at sibling index 0 gives 3 - 0 - 1 = 2, which is
        // k2.
        popup.GetComponent<CollectionBookPopup>().curPage = button.parent.parent.childCount - button.parent.GetSiblingIndex() - 1;
        popup.SetActive(true);
    }
    #endregion

    #region Util
    private Vector3 WorldToUIPos( Vector3 worldPos )
    {
        // The screen point keeps its depth from the main camera, which the UI camera then reuses
        // when it converts back to world space.
        var screenPos = Camera.main.WorldToScreenPoint( worldPos );
        return uiCamera.ScreenToWorldPoint( screenPos );
    }
    #endregion
}
