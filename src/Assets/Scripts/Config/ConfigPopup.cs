/*
 * Drives the settings panel: on Start it copies the saved sound flags, the current language and
 * the sign-in state into the controls, then connects each button and toggle to a handler. Sound
 * toggles pass their value to SoundManager. Language toggles store the chosen SystemLanguage under
 * the "Language" PlayerPrefs key and ask ImageInfoManager to apply it. The sign-in button swaps
 * both its sprite and its handler whenever the state changes. The reset button only opens the
 * confirm popup, and closing shrinks the board and deactivates the object, which Main.OptionButton
 * later reopens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class ConfigPopup : MonoBehaviour
{
    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private Transform configBoard;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Toggle bgmToggle;
    [SerializeField]
    private Toggle sfxToggle;
    [SerializeField]
    private Button howToButton;
    [SerializeField]
    private Button logInOutButton;
    [SerializeField]
    private Sprite[] logInOutSprites;
    [SerializeField]
    private Button achieveButton;
    [SerializeField]
    private Button resetGameButton;
    [SerializeField]
    private Toggle englishToggle;
    [SerializeField]
    private Toggle japaneseToggle;
    [SerializeField]
    private Toggle spanishToggle;
    [SerializeField]
    private Toggle germanToggle;
    [SerializeField]
    private Toggle russianToggle;
    [SerializeField]
    private Toggle frenchToggle;
    [SerializeField]
    private Toggle koreanToggle;
    [SerializeField]
    private GameObject confirmPopup;

    /// <summary>
    /// Unity calls Start once per component, so the listeners added in SetToggles are registered
    /// only once, even when the panel is closed and reopened.
    /// </summary>
    void Start()
    {
        SetToggles();
    }

    /// <summary>
    /// Initial values are set before any listener is added, so these assignments do not run the
    /// handlers and write nothing back to PlayerPrefs or the sound manager.
    /// </summary>
    void SetToggles()
    {
        // Sound
        bgmToggle.isOn = PlayerPrefs.GetInt("BGM") == 1 ? true : false;
        sfxToggle.isOn = PlayerPrefs.GetInt("SFX") == 1 ? true : false;

        // Language
        englishToggle.isOn = false;
        japaneseToggle.isOn = false;
        spanishToggle.isOn = false;
        germanToggle.isOn = false;
        russianToggle.isOn = false;
        frenchToggle.isOn = false;
        koreanToggle.isOn = false;

        switch (Singleton<ImageInfoManager>.Instance.language)
        {
            case SystemLanguage.English:
                englishToggle.isOn = true;
                break;
            case SystemLanguage.Japanese:
                japaneseToggle.isOn = true;
                break;
            case SystemLanguage.Spanish:
                spanishToggle.isOn = true;
                break;
            case SystemLanguage.German:
                germanToggle.isOn = true;
                break;
            case SystemLanguage.Russian:
                russianToggle.isOn = true;
                break;
            case SystemLanguage.French:
                frenchToggle.isOn = true;
                break;
            case SystemLanguage.Korean:
                koreanToggle.isOn = true;
                break;
            // Any language outside these seven, for example SystemLanguage.Chinese, shows English
            // as selected.
            default:
                englishToggle.isOn = true;
                break;
        }

        // Sound
        closeButton.onClick.AddListener(CloseButton);
        bgmToggle.onValueChanged.AddListener(BGMToggle);
        sfxToggle.onValueChanged.AddListener(SFXToggle);

        // Info
        howToButton.onClick.AddListener(HowToButton);
        // The sign-in state decides both the sprite and which handler this one button gets;
        // LogInButton and LogOutButton swap them afterwards.
        if (Singleton<SocialManager>.Instance.IsAuthenticated() == true)
        {
            // Log In Out
            logInOutButton.GetComponent<Image>().sprite = logInOutSprites[1];
            // SetNativeSize resizes the button to the new sprite's pixel size.
            logInOutButton.GetComponent<Image>().SetNativeSize();
            logInOutButton.onClick.AddListener(LogOutButton);
        }
        else
        {
            // Log In Out
            logInOutButton.GetComponent<Image>().sprite = logInOutSprites[0];
            logInOutButton.GetComponent<Image>().SetNativeSize();
            logInOutButton.onClick.AddListener(LogInButton);
        }
        achieveButton.onClick.AddListener(AchievementButton);
        // Achievements can only be opened while authenticated; the sign-in and sign-out handlers
        // keep this flag in step.
        if (Singleton<SocialManager>.Instance.IsAuthenticated() == true)
        {
            achieveButton.interactable = true;
        }
        else
        {
            achieveButton.interactable = false;
        }

        // Reset
        resetGameButton.onClick.AddListener(ResetGameButton);

        // Language
        englishToggle.onValueChanged.AddListener(EnglishToggle);
        japaneseToggle.onValueChanged.AddListener(JapaneseToggle);
        spanishToggle.onValueChanged.AddListener(SpanishToggle);
        germanToggle.onValueChanged.AddListener(GermanToggle);
        russianToggle.onValueChanged.AddListener(RussianToggle);
        frenchToggle.onValueChanged.AddListener(FrenchToggle);
        koreanToggle.onValueChanged.AddListener(KoreanToggle);
    }

    /// <summary>
    /// The background fade and the board shrink each take 0.5 s. The object is deactivated only
    /// when the shrink completes, so the exit animation stays visible. Main.OptionButton runs the
    /// reverse tweens to reopen the panel.
    /// </summary>
    void CloseButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        backgroundImage.DOFade(0f, 0.5f);
        configBoard.DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    void BGMToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        Singleton<SoundManager>.Instance.SetBGMOnOff(value);
    }

    void SFXToggle(bool value)
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        Singleton<SoundManager>.Instance.SetSFXOnOff(value);
    }

    void HowToButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        SceneManager.LoadScene("HowTo");
    }

    void LogInButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        Singleton<UserDatabase>.Instance.userData.isAutoLogin = true;
        if (PlayerPrefs.HasKey("FirstLoading"))
        {
            PlayerPrefs.DeleteKey("FirstLoading");
        }

        // Sign-in reports back through a callback. The button keeps its signed-out sprite and
        // handler until Initialize invokes this callback, and if it never does, nothing here
        // changes.
        Singleton<SocialManager>.Instance.Initialize(() =>
        {
            // Log In Out
            logInOutButton.GetComponent<Image>().sprite = logInOutSprites[1];
            logInOutButton.GetComponent<Image>().SetNativeSize();
            // Clearing LogInButton before adding LogOutButton keeps a single handler; without it,
            // one click would run both.
            logInOutButton.onClick.RemoveAllListeners();
            logInOutButton.onClick.AddListener(LogOutButton);
            achieveButton.interactable = true;
        });
    }

    void LogOutButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        // Unlike sign-in, the UI switches to the signed-out form right after SignOut, without
        // waiting for any callback.
        Singleton<UserDatabase>.Instance.userData.isAutoLogin = false;
        Singleton<SocialManager>.Instance.SignOut();
        // Log In Out
        logInOutButton.GetComponent<Image>().sprite = logInOutSprites[0];
        logInOutButton.GetComponent<Image>().SetNativeSize();
        logInOutButton.onClick.RemoveAllListeners();
        logInOutButton.onClick.AddListener(LogInButton);
        achieveButton.interactable = false;
    }

    void AchievementButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        Singleton<SocialManager>.Instance.ShowAchievements();
    }

    void ResetGameButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        // This only opens the dialog; the progress reset itself happens in ConfirmPopup.YesButton.
        confirmPopup.SetActive(true);
    }

    // Language
    void EnglishToggle(bool value)
    {
        // A call with false does nothing. Only a toggle turned on stores its language as the
        // enum's int value and asks ImageInfoManager to reapply the language.
        if (value == true)
        {
            PlayerPrefs.SetInt("Language", (int)SystemLanguage.English);
            Singleton<ImageInfoManager>.Instance.SetLanguage();
        }
    }

    void JapaneseToggle(bool value)
    {
        // Same pattern as EnglishToggle, with a button sound played before the language is stored.
        if (value == true)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");

            PlayerPrefs.SetInt("Language", (int)SystemLanguage.Japanese);
            Singleton<ImageInfoManager>.Instance.SetLanguage();
        }
    }

    void SpanishToggle(bool value)
    {
        if (value == true)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");

            PlayerPrefs.SetInt("Language", (int)SystemLanguage.Spanish);
            Singleton<ImageInfoManager>.Instance.SetLanguage();
        }
    }

    void GermanToggle(bool value)
    {
        if (value == true)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");

            PlayerPrefs.SetInt("Language", (int)SystemLanguage.German);
            Singleton<ImageInfoManager>.Instance.SetLanguage();
        }
    }

    void RussianToggle(bool value)
    {
        if (value == true)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");

            PlayerPrefs.SetInt("Language", (int)SystemLanguage.Russian);
            Singleton<ImageInfoManager>.Instance.SetLanguage();
        }
    }

    void FrenchToggle(bool value)
    {
        if (value == true)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");

            PlayerPrefs.SetInt("Language", (int)SystemLanguage.French);
            Singleton<ImageInfoManager>.Instance.SetLanguage();
        }
    }

    void KoreanToggle(bool value)
    {
        if (value == true)
        {
            Singleton<SoundManager>.Instance.PlaySFX("Button");

            PlayerPrefs.SetInt("Language", (int)SystemLanguage.Korean);
            Singleton<ImageInfoManager>.Instance.SetLanguage();
        }
    }
}
