/*
 * Holds the scene references and play state of the Ingame component and runs its setup and frame
 * loop. Awake fits the canvas and top bars to the screen shape and safe area. Start is a coroutine
 * that waits one frame, picks the puzzle's ImageInfo by scene and category, and builds the board,
 * grid lines, generated focus textures, guide numbers and magnifier. It then applies stored
 * settings and saved play, and begins loading the scene to return to without activating it. Update
 * handles input only while isPlayingGame is set, and every change to life plays a heart animation
 * and, at zero, ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public partial class Ingame : MonoBehaviour {
	[Header("Board")]
	[SerializeField] SpriteRenderer boardSpriteRenderer;
    [SerializeField] GameObject lineRenderer;
    [SerializeField] Transform board;
    [SerializeField] GameObject horizontalTag;
    [SerializeField] GameObject verticalTag;
	[SerializeField] Transform boardFrame;
	[SerializeField] Transform backBoard;
    [SerializeField] SpriteRenderer horizontalFocusLineSpriteRenderer;
	[SerializeField] SpriteRenderer verticalFocusLineSpriteRenderer;
	[SerializeField] SpriteRenderer focusAreaSpriteRenderer;
    [SerializeField] Camera magnifyCamera;
    [SerializeField] SpriteRenderer magnifyingGlassSpriteRenderer;
    [SerializeField] SpriteRenderer magnifyingHanddleSpriteRenderer;
    [SerializeField] SpriteRenderer boardMaskLeft;
	[SerializeField] SpriteRenderer boardMaskTop;
	[SerializeField] SpriteRenderer boardMaskTopLeft;
	[SerializeField] SpriteRenderer boardMaskBottom;
	[SerializeField] Transform areaCount;
	[SerializeField] Transform loadingSprite;
	[SerializeField] GameObject guideNumber;
	/// <summary>
	/// Stays null until Start resumes on its second frame. The board methods read its size, so they
	/// depend on Start having chosen it.
	/// </summary>
	ImageInfo imageInfo = null;
    Texture2D mapTexture2D;
	Texture2D nonLifeModeTexture2D;
	Texture2D xTexture2D;
	Texture2D failTexture2D;
	List<Texture2D> patternTexture2D = new List<Texture2D>();
    GameObject horizontalLine;
    GameObject horizontalThickLine;
    GameObject verticalLine;
    GameObject verticalThickLine;
    GameObject outLine;
    Color[] transparentColor;
    Texture2D horizontalFocusLine, verticalFocusLine;
    /// <summary>
    /// Used as a divisor: the area outline width is 3 / 120 × (camera size / 5), which is 0.025 at
    /// the standard size of 5.
    /// </summary>
    float lineWidthMultiplier = 120f;
    /// <summary>
    /// Pixels per cell side in the generated focus textures; a size-15 board gets a 450 × 30
    /// horizontal focus line.
    /// </summary>
    int dpiMultiplier = 30;
    /// <summary>
    /// World size of one cell. ResizeTag and both GetMousePosOnBoard overloads recompute it from
    /// the board bounds.
    /// </summary>
    float delX, delY;
	float standardCameraSize = 5.0f;
    Texture2D areaTexture2D;
	GameObject areaOutLine;
    List<List<Color[]>> coloredPixels = new List<List<Color[]>>();
    List<Color[]> oneColors = new List<Color[]>();
    List<TextMesh> horizontalNumbers = new List<TextMesh>();
    List<TextMesh> verticalNumbers = new List<TextMesh>();
	bool isMagnifyGlassTouch = false, isMagnifyHandleTouch = false;
	/// <summary>
	/// (-1, -1) is the unset value. The focus code treats -1, -100 or 100 on either axis as no
	/// cell.
	/// </summary>
	Vector2 initialMousePosOnBoard = new Vector2(-1, -1), initialMousePos = new Vector2(-1, -1), prevMousePosOnBoard = new Vector2(-1, -1);
	float initTouchDist = 0;
	Vector2[] initTouchVector = { Vector2.zero, Vector2.zero };
	float scaleThreshold = 10;
    float moveThreshold = 0.1f;
	/// <summary>
	/// The world rectangle that ClampBoard keeps covered by the board; by default y runs from 0
	/// down to -10.
	/// </summary>
	Vector2 leftTop = new Vector2(0, 0), rightBottom = new Vector2(10, -10);
	List<TextMesh> horizontalGuideNumber = new List<TextMesh>();
	List<TextMesh> verticalGuideNumber = new List<TextMesh>();
	float touchPressedTime = 0.2f;
	/// <summary>
	/// Update does nothing while this is false; the life setter clears it when lives run out.
	/// </summary>
	bool isPlayingGame = true;
	bool isFillRightCheck = true;
	Vector3 initialBoardPos;
	DragMode dragMode;
	char[] mapChecker;
	Coroutine configChain;
	MouseDirection mouseDirection = MouseDirection.None;
	bool isMultiTouch = false;

	protected Vector2 safeAnchorMin;
	protected Vector2 safeAnchorMax;

	[Header("UIManager")]
	[SerializeField] RectTransform[] topUserInterfases;

	[Header("UI")]
	[SerializeField] RectTransform boardPosOnUI;
	[SerializeField] Camera uiCamera;
	[SerializeField] CanvasScaler uiCanvasScaler;
	[SerializeField] Toggle configToggle;
	[SerializeField] RectTransform configBackground;
	[SerializeField] RectTransform[] buttons;
	[SerializeField] Toggle bgmToggle;
	[SerializeField] Toggle sfxToggle;
	[SerializeField] Toggle controlPadToggle;
	[SerializeField] RectTransform controlPadOption;
	[SerializeField] Toggle controlPadSlowSpeedToggle;
	[SerializeField] Toggle controlPadNormalSpeedToggle;
	[SerializeField] Toggle controlPadFastSpeedToggle;
	[SerializeField] Toggle controlPadLeftPosToggle;
	[SerializeField] Toggle controlPadRightPosToggle;
	[SerializeField] Toggle magnifyToggle;
	[SerializeField] Toggle lifeModeToggle;
	[SerializeField] Toggle autoCheckToggle;
	[SerializeField] Toggle autoFillToggle;
	[SerializeField] Toggle mapColorToggle;
	[SerializeField] RectTransform checkAndXToggles;
	[SerializeField] RectTransform checkToggle;
	[SerializeField] RectTransform xToggle;
	[SerializeField] RectTransform controlPad;
	[SerializeField] RectTransform scrollPad;
	[SerializeField] GameObject scrollPadOn;
	[SerializeField] Button uiBack;
	[SerializeField] GameObject complete;
	[SerializeField] GameObject fail;
	[SerializeField] GameObject penCancel;
	[SerializeField] GameObject tutorial;
	[SerializeField] GameObject zoomTuto;
	[SerializeField] GameObject heart;
	[SerializeField] Image heartImage;
	[SerializeField] Sprite[] heartSprites;
	[SerializeField] Text heartCountText;

	bool isScrollMode;
	bool isLeftKey;
	bool isRightKey;
	bool isUpKey;
	bool isDownKey;
	float controlPadButtonDelay;
	bool isCheckKey;
	bool isXKey;
	Vector2 controlPadFocusPosIndex;

	/// <summary>
	/// Assign through the life property so that the heart and the counter update.
	/// </summary>
	int _life = 10;
    int life {
		get { return _life; }
		// Every assignment, up or down, restarts the heart animation. The image resets to
		// heartSprites[1], rises 10 and fades out over one second, then comes back as
		// heartSprites[0] from scale 0 and pops to 0.7 with an overshoot ease.
		set {
			_life = value;
			heartImage.rectTransform.anchoredPosition = Vector2.zero;
			heartImage.rectTransform.localScale = Vector2.one * 0.7f;
			heartImage.color = Color.white;

			heartImage.sprite = heartSprites[1];
			heartImage.SetNativeSize();
			heartImage.rectTransform.DOAnchorPosY(10, 1);
			heartImage.DOFade(0, 1).OnComplete(() => {
				heartImage.color = Color.white;
				heartImage.rectTransform.anchoredPosition = Vector2.zero;
				heartImage.rectTransform.localScale = Vector2.zero;
				heartImage.sprite = heartSprites[0];
				heartImage.SetNativeSize();
				
                heartImage.rectTransform.DOScale(0.7f, 0.5f).SetEase(Ease.OutBack);
            });

            heartCountText.text = string.Format("X {0}", _life);
			// At zero or below, the puzzle's saved progress is deleted. The key is imageKey alone
			// for a single-cell grid and imageKey_gridIndex otherwise. Play then stops, the back
			// button is enabled and the fail board opens one second later.
			if (_life < 1) {
                if (imageInfo.gridByCellCount.Equals(Vector2.one))
                {
                    if (PlayerPrefs.HasKey(Singleton<GameManager>.Instance.imageKey)) {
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
				isPlayingGame = false;
				uiBack.interactable = true;
                Invoke("OpenFailBoard", 1);
            }
        }
    }

	void Awake() {
		// Height over width of 1.4 or less makes the canvas match height, and taller screens match
		// width; a 1080 × 1920 screen (1.78) matches width.
		if (((float)Screen.height / Screen.width) <= 1.4f) {
			uiCanvasScaler.matchWidthOrHeight = 1;
		} else {
			uiCanvasScaler.matchWidthOrHeight = 0;
		}

		if(((float)Screen.height / Screen.width) >= 2) {//갤럭시 S8, S9, 아이폰 X 플러스와 같이 상단 노치가 있는 경우에 보드 위치 조정
			// The downward shift grows with the ratio: 15 × 2.0 = 30 units at exactly 2.
			boardPosOnUI.anchoredPosition = new Vector2(boardPosOnUI.anchoredPosition.x, boardPosOnUI.anchoredPosition.y - 15f * Screen.height / Screen.width);
		}

		// Converts the safe area to 0–1 anchor space; a safe top at 2250 of 2340 pixels gives
		// about 0.96.
		safeAnchorMin.x = Screen.safeArea.x / Screen.width;
        safeAnchorMin.y = Screen.safeArea.y / Screen.height;
        safeAnchorMax.x = (Screen.safeArea.x + Screen.safeArea.width) / Screen.width;
        safeAnchorMax.y = (Screen.safeArea.y + Screen.safeArea.height) / Screen.height;

		// Both vertical anchors of each top bar move to the safe top. The saved anchoredPosition
		// is put back afterwards, so the bar keeps its offset, now measured from that edge.
		for (int i = 0; i < topUserInterfases.Length; i++)
		{
            Vector2 anchoredPos = topUserInterfases[i].anchoredPosition;
            topUserInterfases[i].anchorMax = new Vector2(topUserInterfases[i].anchorMax.x, safeAnchorMax.y);
            topUserInterfases[i].anchorMin = new Vector2(topUserInterfases[i].anchorMin.x, safeAnchorMax.y);
            topUserInterfases[i].anchoredPosition = anchoredPos;
        }
	}

	IEnumerator Start () {
		// Goes from UI-camera world to screen and then to main-camera world, so the loading sprite
		// sits where the UI marks the board.
		Vector3 uiPos = uiCamera.WorldToScreenPoint(boardPosOnUI.position);
		Vector3 screenPos = Camera.main.ScreenToWorldPoint(uiPos);
		loadingSprite.transform.localPosition = new Vector3(0, screenPos.y);
		// The drag threshold scales with density as 0.5 × dpi / 4.54: 454 dpi gives 50 pixels, and
		// a reported dpi of 0 gives 0.
		EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 4.54f);

		// The rest of setup resumes on the next frame.
		yield return null;
		// The HowTo scene uses a fixed key and its own ImageInfo. Categories 10, 15 and 20 look
		// the key up among the normal images and any other category among the big ones; a key
		// missing from that container throws.
		if (SceneManager.GetActiveScene().name.Equals("HowTo")) {
			Singleton<GameManager>.Instance.imageKey = "ClueImg";
			imageInfo = Singleton<ImageInfoManager>.Instance.howToImageInfo;
		} else if (Singleton<GameManager>.Instance.category.Equals("10") || Singleton<GameManager>.Instance.category.Equals("15") || Singleton<GameManager>.Instance.category.Equals("20")) {//normalImage
			imageInfo = Singleton<ImageInfoManager>.Instance.normalImageInfoContainer[Singleton<GameManager>.Instance.imageKey];
		} else {//bigImage
			imageInfo = Singleton<ImageInfoManager>.Instance.bigImageInfoContainer[Singleton<GameManager>.Instance.imageKey];
		}

        xTexture2D= Resources.Load<Texture2D>("x");
		failTexture2D = Resources.Load<Texture2D>("fail");
		LoadMapTexture();
		SetBoard();

		// Five copies of the line prefab go under the board: thin and thick lines for each
		// direction, plus the outline. Thick lines sort one above thin, and the outline one above
		// the vertical thick line.
		horizontalLine = Instantiate(lineRenderer, board);
		horizontalThickLine = Instantiate(lineRenderer, board);
		verticalLine = Instantiate(lineRenderer, board);
		verticalThickLine = Instantiate(lineRenderer, board);
		outLine = Instantiate(lineRenderer, board);

		Color thinLineColor = new Color32(179, 162, 132, 255);
		Color thickLineColor = new Color32(209, 194, 147, 255);

		LineRenderer horizontalLineRenderer = horizontalLine.GetComponent<LineRenderer>();
		LineRenderer horizontalThickLineRenderer = horizontalThickLine.GetComponent<LineRenderer>();
		LineRenderer verticalLineRenderer = verticalLine.GetComponent<LineRenderer>();
		LineRenderer verticalThickLineRenderer = verticalThickLine.GetComponent<LineRenderer>();
		LineRenderer outLineRenderer = outLine.GetComponent<LineRenderer>();

		horizontalLineRenderer.startColor = thinLineColor;
		horizontalLineRenderer.endColor = thinLineColor;
		horizontalThickLineRenderer.startColor = thickLineColor;
		horizontalThickLineRenderer.endColor = thickLineColor;
		horizontalThickLineRenderer.sortingOrder = horizontalLineRenderer.sortingOrder + 1;

		verticalLineRenderer.startColor = thinLineColor;
		verticalLineRenderer.endColor = thinLineColor;
		verticalThickLineRenderer.startColor = thickLineColor;
		verticalThickLineRenderer.endColor = thickLineColor;
		verticalThickLineRenderer.sortingOrder = verticalLineRenderer.sortingOrder + 1;

		outLineRenderer.startColor = thickLineColor;
		outLineRenderer.endColor = thickLineColor;
		outLineRenderer.sortingOrder = verticalThickLineRenderer.sortingOrder + 1;

		DrawLine();

		// A solid strip of size × 30 by 30 pixels, Point-filtered for hard edges. It uses the
		// board sprite's pixels per unit and a centred pivot, which the focus placement code
		// relies on when it sets positions by cell centre.
		horizontalFocusLine = new Texture2D(imageInfo.size * dpiMultiplier, dpiMultiplier);
		horizontalFocusLine.filterMode = FilterMode.Point;
		for (int i = 0; i < horizontalFocusLine.width; i++) {
			for (int j = 0; j < horizontalFocusLine.height; j++) {
				horizontalFocusLine.SetPixel(i, j, new Color32(255, 235, 195, 255));
			}
		}
		horizontalFocusLine.Apply();
		horizontalFocusLineSpriteRenderer.sprite = 
			Sprite.Create(horizontalFocusLine, 
				new Rect(0, 0, horizontalFocusLine.width, horizontalFocusLine.height), new Vector2(0.5f, 0.5f), boardSpriteRenderer.sprite.pixelsPerUnit);
		horizontalFocusLineSpriteRenderer.enabled = false;

		verticalFocusLine = new Texture2D(dpiMultiplier, imageInfo.size * dpiMultiplier);
		verticalFocusLine.filterMode = FilterMode.Point;
		for (int i = 0; i < verticalFocusLine.width; i++) {
			for (int j = 0; j < verticalFocusLine.height; j++) {
				verticalFocusLine.SetPixel(i, j, new Color32(255, 235, 195, 255));
			}
		}
		verticalFocusLine.Apply();
		verticalFocusLineSpriteRenderer.sprite = 
			Sprite.Create(verticalFocusLine, 
				new Rect(0, 0, verticalFocusLine.width, verticalFocusLine.height), new Vector2(0.5f, 0.5f), boardSpriteRenderer.sprite.pixelsPerUnit);
		verticalFocusLineSpriteRenderer.enabled = false;

        // One white cell-sized square, used as the focus area sprite.
        areaTexture2D = new Texture2D(dpiMultiplier, dpiMultiplier);
        areaTexture2D.filterMode = FilterMode.Point;
		for (int i = 0; i < areaTexture2D.width; i++) {
			for (int j = 0; j < areaTexture2D.height; j++) {
				areaTexture2D.SetPixel(i, j, Color.white);
			}
		}
		areaTexture2D.Apply();

		focusAreaSpriteRenderer.sprite = 
			Sprite.Create(areaTexture2D, 
				new Rect(0, 0, dpiMultiplier, dpiMultiplier), 
				new Vector2(0.5f, 0.5f), 
				boardSpriteRenderer.sprite.pixelsPerUnit);
		focusAreaSpriteRenderer.enabled = false;

		areaOutLine = Instantiate(lineRenderer, board);
		// The width scales with the camera's orthographic size relative to the standard size of 5.
		areaOutLine.GetComponent<LineRenderer>().widthMultiplier = 3 / lineWidthMultiplier * (Camera.main.orthographicSize / standardCameraSize);
		areaOutLine.GetComponent<LineRenderer>().sortingOrder = 9;
		areaOutLine.GetComponent<LineRenderer>().startColor = Color.white;
		areaOutLine.GetComponent<LineRenderer>().endColor = Color.white;
		areaOutLine.SetActive(false);

		// Makes size / 5 - 1 labels per direction, one on every fifth line inside the board. Size
		// 15 gives labels 5 and 10, size 10 gives only 5, and size 5 gives none. Placement uses
		// delX and delY as they stand after SetBoard.
		for (int i = 0; i < (imageInfo.size / 5) - 1; i++) {
			GameObject guideNumber_ = Instantiate(guideNumber, board);
			guideNumber_.transform.localPosition = new Vector3(boardSpriteRenderer.bounds.min.x + (i + 1) * delX * 5, boardSpriteRenderer.bounds.max.y - 0.1f);
			guideNumber_.GetComponent<TextMesh>().text = ((i + 1) * 5).ToString();
			verticalGuideNumber.Add(guideNumber_.GetComponent<TextMesh>());
		}
		for (int i = 0; i < (imageInfo.size / 5) - 1; i++) {
			GameObject guideNumber_ = Instantiate(guideNumber, board);
			guideNumber_.transform.localPosition = new Vector3(boardSpriteRenderer.bounds.min.x + 0.1f, boardSpriteRenderer.bounds.max.y - (i + 1) * delY * 5);
			guideNumber_.GetComponent<TextMesh>().text = ((i + 1) * 5).ToString();
			horizontalGuideNumber.Add(guideNumber_.GetComponent<TextMesh>());
		}

		// Magnifier zoom shrinks with board size and screen width: 1080 × 1920 at size 15 gives 6
		// × 1080 / (15 × 1920) = 0.225.
		magnifyCamera.orthographicSize = 6f * Screen.width / (imageInfo.size * (float)Screen.height);
		// Lens scale = 3 × delX + size × 0.01 - 0.1; delX 0.4 and size 15 give 1.25.
		// GetMagnifyPosOnBoard offsets the pointer in proportion to this value.
		magnifyCamera.transform.GetChild(0).localScale = Vector3.one * (3 * delX + imageInfo.size * 0.01f - 0.1f);
		magnifyCamera.transform.localPosition = new Vector3(boardSpriteRenderer.transform.localPosition.x, boardSpriteRenderer.transform.localPosition.y, magnifyCamera.transform.localPosition.z);
		SetMagnifying();
		SetControlPad();
		SetToggles();
		LoadPlay();
		if (!PlayerPrefs.HasKey("Tutorial")) {//처음 하는 유저라면 튜토리얼 보여주기
			PlayerPrefs.SetInt("Tutorial", 0);
			tutorial.SetActive(true);
		}

		// The zoom tutorial appears once, and only for boards of 15 or more cells.
		if (imageInfo.size >= 15 && !PlayerPrefs.HasKey("ZoomTuto")) {
			PlayerPrefs.SetInt("ZoomTuto", 0);
			zoomTuto.SetActive(true);
		}

		// Places the heart 0.5 in from the board's right edge and 0.3 below its bottom, converting
		// world to screen with the main camera and screen to UI world with the UI camera.
		screenPos = Camera.main.WorldToScreenPoint(new Vector3(boardSpriteRenderer.bounds.max.x - 0.5f, boardSpriteRenderer.bounds.min.y - 0.3f));
		uiPos = uiCamera.ScreenToWorldPoint(screenPos);
		heart.transform.position = uiPos;

		// Starts loading Normal for the normal categories and Story otherwise, but only if no load
		// is already pending. With activation off, the load stops short of switching scenes until
		// allowSceneActivation is set, and maximum priority puts it ahead of other async loads.
		if (Singleton<GameManager>.Instance.category.Equals("10") || Singleton<GameManager>.Instance.category.Equals("15") || Singleton<GameManager>.Instance.category.Equals("20")) {//normalImage
			if (Singleton<GameManager>.Instance.prevScene == null) {
				Singleton<GameManager>.Instance.prevSceneName = "Normal";
				Singleton<GameManager>.Instance.prevScene = SceneManager.LoadSceneAsync("Normal");
				Singleton<GameManager>.Instance.prevScene.allowSceneActivation = false;
				Singleton<GameManager>.Instance.prevScene.priority = int.MaxValue;
			}
		} else {//bigImage
			if (Singleton<GameManager>.Instance.prevScene == null) {
				Singleton<GameManager>.Instance.prevSceneName = "Story";
				Singleton<GameManager>.Instance.prevScene = SceneManager.LoadSceneAsync("Story");
				Singleton<GameManager>.Instance.prevScene.allowSceneActivation = false;
				Singleton<GameManager>.Instance.prevScene.priority = int.MaxValue;
			}
		}
	}

	/// <summary>
	/// While playing, the control pad updater runs first when the ControlPad setting is 1, then
	/// SelectPixel runs every frame. Escape flips the config toggle, which also fires its
	/// value-changed listeners.
	/// </summary>
	void Update () {
		if (isPlayingGame) {
            if (PlayerPrefs.GetInt("ControlPad") == 1) {
                ControlPadUpdater();
            }
            SelectPixel();

            if (Input.GetKeyDown(KeyCode.Escape)) {
                if (configToggle.isOn) {
                    configToggle.isOn = false;
                } else {
                    configToggle.isOn = true;
                }
            }
        }
	}
}
