/*
 * Runs the main menu scene. Start keeps MainBGM playing and fades out a white cover. If the
 * "Intro" PlayerPrefs key exists, it then animates the menu in; otherwise it waits for
 * SocialManager to finish authenticating and loading, then loads the Intro scene. Menu buttons
 * store the chosen category on GameManager and leave through UIOut, which moves the menu back out
 * and fades the white cover in before loading the next scene. Update maps Escape to closing the
 * topmost popup, then to showing a tap-to-finish hint, then to quitting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class Main : UIManager
{
	[Header("Main")]
	[SerializeField]
	private Transform whaleTrans;
	[SerializeField]
	private Transform groundTrans;
	[SerializeField]
	private Transform forestTrans;

	[Header("UI")]
	[SerializeField]
	private RectTransform optionButton;
	[SerializeField]
	private RectTransform collectionBookButton;
	[SerializeField]
	private RectTransform restoreButton;
	[SerializeField]
	private RectTransform normalText;
	[SerializeField]
	private RectTransform storyText;
	[SerializeField]
	private RectTransform leftLine;
	[SerializeField]
	private RectTransform rightLine;
	[SerializeField]
	private RectTransform nomalButtons;
	[SerializeField]
	private RectTransform storyBottons;
	[SerializeField]
	private Image whiteImage;
	[SerializeField]
	private Transform configPopup;
	[SerializeField]
	private GameObject textBackgroundImage;
	[SerializeField]
	private Image logInLoadingTextImage;
	[SerializeField]
	private Sprite[] logInLoadingTextSprites;
	[SerializeField]
	private RectTransform dotImage;
	[SerializeField]
	private Image handImage;
	[SerializeField]
	private RectTransform tapToFinish;

	void Start()
	{
		// The check keeps the track from restarting when it is already playing on entry to this
		// scene.
		if (Singleton<SoundManager>.Instance.IsPlayBGM("MainBGM") == false)
		{
			Singleton<SoundManager>.Instance.PlayBGM("MainBGM");
		}

		whiteImage.DOFade(0f, 0.5f).OnComplete(() =>
		{
			whiteImage.gameObject.SetActive(false);

			if (PlayerPrefs.HasKey("Intro") == true)
			{
				optionButton.DOScale(1, 0.5f).SetEase(Ease.OutBack);
				collectionBookButton.DOScale(1, 0.5f).SetEase(Ease.OutBack);
				whaleTrans.DOLocalMoveY(0.2f, 5f).SetLoops(-1, LoopType.Yoyo);
				groundTrans.DOLocalMoveY(-6.8f, 1f);
				forestTrans.DOLocalMoveY(-6.8f, 1f);

				normalText.DOAnchorPos(new Vector2(-250f, -20f), 0.5f, true);
				storyText.DOAnchorPos(new Vector2(250f, -5f), 0.5f, true);
				// Delays of 0, 0.2 and 0.4 s stagger the texts, lines and buttons; UIOut uses the
				// same stagger to move them back out.
				leftLine.DOAnchorPos(new Vector2(-15f, -290f), 0.5f, true).SetDelay(0.2f);
				rightLine.DOAnchorPos(new Vector2(15f, -290f), 0.5f, true).SetDelay(0.2f);
				nomalButtons.DOAnchorPos(new Vector2(-105f, -300f), 0.5f, true).SetDelay(0.4f);
				storyBottons.DOAnchorPos(new Vector2(105f, -300f), 0.5f, true).SetDelay(0.4f).OnComplete(() =>
				{
					// Child 3 of storyBottons appears only when isHiddenOpen is "1". Its children
					// 1 and 2 are shown only the first time, tracked by the "Hidden" key.
					if (Singleton<UserDatabase>.Instance.userData.isHiddenOpen.Equals("1"))
					{
						storyBottons.GetChild(3).gameObject.SetActive(true);
						storyBottons.GetChild(3).DOScale(1, 0.5f).SetEase(Ease.OutBack);
						if (PlayerPrefs.HasKey("Hidden") == false)
						{
							PlayerPrefs.SetInt("Hidden", 0);
							storyBottons.GetChild(3).GetChild(1).gameObject.SetActive(true);
							storyBottons.GetChild(3).GetChild(2).gameObject.SetActive(true);
						}
					}

					// The looping hand fade is shown only on the first menu entry, tracked by the
					// "FisrtOpenMain" key; UIOut hides and kills it.
					if (PlayerPrefs.HasKey("FisrtOpenMain") == false)
					{
						PlayerPrefs.SetInt("FisrtOpenMain", 0);

						handImage.gameObject.SetActive(true);
						handImage.DOFade(1f, 1f).SetLoops(-1, LoopType.Yoyo);
					}
				});
			}
			else
			{
				StartCoroutine(UIIn());
			}
		});
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
        {
			// Escape handles the innermost layer first. The confirm popup (child 2 of configPopup)
			// closes first, then the config panel closes with the same tweens as
			// ConfigPopup.CloseButton but no sound, and only then is the hint considered. This
			// relies on child 0 being the background Image and child 1 the board.
			if(configPopup.GetChild(2).gameObject.activeSelf == true)
            {
				configPopup.GetChild(2).GetComponent<ConfirmPopup>().NoButton();
			}
			else if(configPopup.gameObject.activeSelf == true)
            {
				configPopup.GetChild(0).GetComponent<Image>().DOFade(0f, 0.5f);
				configPopup.GetChild(1).DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
				{
					configPopup.gameObject.SetActive(false);
				});
			}
            else if(tapToFinish.anchoredPosition.y > 0)
            {
				// While tapToFinish sits above y 0, Escape slides it to -480 and returns it to 250
				// after 3 s. A further Escape while it is at -480 reaches Application.Quit, so
				// quitting takes two presses.
				tapToFinish.DOAnchorPosY(-480f, 0.5f).OnComplete(() =>
                {
					tapToFinish.DOAnchorPosY(250f, 0.5f).SetDelay(3f);
				});
            }
            else
            {
				Application.Quit();
            }
		}
	}

	/// <summary>
	/// Runs only when the Intro key is missing. Sprite 0 is shown while onAuth is true, then sprite
	/// 1 while onAuth or onLoading is true, and then the Intro scene loads. Each loop checks once
	/// per frame.
	/// </summary>
	IEnumerator UIIn()
	{
		textBackgroundImage.SetActive(true);
		logInLoadingTextImage.sprite = logInLoadingTextSprites[0];
		logInLoadingTextImage.SetNativeSize();
		dotImage.DOScale(1, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
		dotImage.DOAnchorPosX(210, 2f).SetLoops(-1).SetEase(Ease.InOutQuad);

        while (Singleton<SocialManager>.Instance.onAuth == true)
        {
			yield return null;
		}

		logInLoadingTextImage.sprite = logInLoadingTextSprites[1];
		logInLoadingTextImage.SetNativeSize();

		while (Singleton<SocialManager>.Instance.onAuth == true || Singleton<SocialManager>.Instance.onLoading == true)
		{
			yield return null;
		}

		// Load Scene
		SceneManager.LoadScene("Intro");
	}

	void UIOut(string sceneName)
	{
		handImage.gameObject.SetActive(false);
		handImage.DOKill();
		optionButton.DOScale(0, 0.5f).SetEase(Ease.InBack);
		collectionBookButton.DOScale(0, 0.5f).SetEase(Ease.InBack);

		normalText.DOAnchorPos(new Vector2(-650f, 380), 0.5f, true);
		storyText.DOAnchorPos(new Vector2(650f, 395), 0.5f, true);
		leftLine.DOAnchorPos(new Vector2(-415f, 110), 0.5f, true).SetDelay(0.2f);
		rightLine.DOAnchorPos(new Vector2(415f, 110), 0.5f, true).SetDelay(0.2f);
		nomalButtons.DOAnchorPos(new Vector2(-505f, 100), 0.5f, true).SetDelay(0.4f);
		// Only the last, 0.4 s-delayed tween starts the white fade, so the scene changes about 1.4
		// s after the call.
		storyBottons.DOAnchorPos(new Vector2(505f, 100), 0.5f, true).SetDelay(0.4f).OnComplete(() =>
		{
			whiteImage.gameObject.SetActive(true);
			whiteImage.DOFade(1f, 0.5f).OnComplete(() =>
			{
				// Move Next Scene
				SceneManager.LoadScene(sceneName);
			});
		});
	}

	public void NormalButton(string category)
    {
		Singleton<SoundManager>.Instance.PlaySFX("Button");

		Singleton<GameManager>.Instance.category = category;

		// The first press of either Normal or Story creates the "HowTo" key and goes to the HowTo
		// scene instead; later presses go to the chosen scene. The category is stored in both
		// cases.
		if (PlayerPrefs.HasKey("HowTo") == true)
		{
			UIOut("Normal");
		}
		else
		{
			PlayerPrefs.SetInt("HowTo", 0);
			UIOut("HowTo");
		}
	}

	public void StoryButton(string category)
	{
		Singleton<SoundManager>.Instance.PlaySFX("Button");

		Singleton<GameManager>.Instance.category = category;

		if (PlayerPrefs.HasKey("HowTo") == true)
		{
			UIOut("Story");
		}
		else
		{
			PlayerPrefs.SetInt("HowTo", 0);
			UIOut("HowTo");
		}
	}

	public void OptionButton()
    {
		Singleton<SoundManager>.Instance.PlaySFX("Button");

		configPopup.gameObject.SetActive(true);
		configPopup.GetChild(0).GetComponent<Image>().DOFade(0.5f, 0.5f);
		configPopup.GetChild(1).DOScale(1f, 0.5f).SetEase(Ease.OutBack);
	}

	public void CollectionBookButton()
	{
		Singleton<SoundManager>.Instance.PlaySFX("Button");

		UIOut("CollectionBook");
	}

	public void RestoreButton()
    {
		// Ads are turned off only when the restore callback runs: no_ads is set, the banner and
		// interstitial are destroyed, and the data is saved.
		Singleton<PurchasingManger>.Instance.RestorePurchases(() =>
		{
			Singleton<UserDatabase>.Instance.userData.no_ads = true;
			Singleton<AdmobManager>.Instance.DestroyBanner();
			Singleton<AdmobManager>.Instance.DestroyInterstitial();
			Singleton<UserDatabase>.Instance.SaveUserData();
		});
	}
}
