using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Intro : UIManager
{
    [Header("Intro")]
    [SerializeField]
    private Transform orbTrans;

    [SerializeField]
    private Text text;

    /// <summary>
    /// Rows follow the language order used in ScriptChange (Korean, English, Japanese, German,
    /// French, Spanish, Russian), and each row holds the six intro lines in display order.
    /// </summary>
    string[,] scripts = new string[7,6] {
        {
            "하늘을 나는 고래 위에 지어진 전설의 섬. 하늘섬.",
            "하늘섬 깊은 곳에는 엄청난 보물이 숨겨져 있다고 전해진다.",
            "그것은 어떠한 소원이라도 이뤄준다는 구슬.",
            "\"신의 구슬\".",
            "하지만 명심할지어다.",
            "소원에는 대가가 필요하다는 것을..."
        },
        {
            "Sky Island, the legendary island built on top of a flying whale.",
            "Legends say that an enormous treasure is hidden deep in Sky Island.",
            "A marble that grants any wish you may have.",
            "\"God's marble\".",
            "But mark these words.",
            "Every wish comes with a price…"
        },
        {
            "空を飛ぶクジラの上に作られた伝説の島、空島。",
            "空島の奥深くにはとんでもない宝物が隠されているらしい。",
            "それは、どんな願いでも叶えてくれるという球。",
            "「神の球」",
            "しかし、心しておくが良い。",
            "願いを叶えるためには対価が必要だということを…。"
        },
        {
            "Die legendäre Himmelsinsel, die auf dem Rücken eines fliegenden Wals durch den Himmel reist.",
            "Legenden besagen, dass ein riesiger Schatz tief im Inneren der Himmelsinsel versteckt ist.",
            "Es handelt sich um eine Murmel, die jeden Wunsch erfüllt.",
            "Man nennt sie die „Murmel der Götter“.",
            "Aber denke immer daran...",
            "Jeder Wunsch hat seinen Preis."
        },
        {
            "L'Île céleste, la légendaire île bâtie sur une baleine volante.",
            "La légende dit qu'un trésor énorme se cache à sur l'Île céleste.",
            "Un galet qui accorde n'importe lequel de vos souhaits.",
            "«\u00a0Le galet de Dieu\u00a0»",
            "Mais notez bien ceci.",
            "Toute médaille a sa face cachée..."
        },
        {
            "\"Isla del Cielo, la legendaria isla está erigida sobre una ballena voladora.",
            "Según la leyenda hay un enorme tesoro oculto en lo profundo de la Isla del Cielo.",
            "Una esfera que te otorga cualquier deseo que tengas.",
            "\"\"La esfera de Dios\"\".",
            "Pero no olvides estas palabras.",
            "Todo deseo tiene un precio...\""
        },
        {
            "Небесный остров ― легендарный остров на летающем ките.",
            "Легенда утверждает, что огромное сокровище скрыто в глубине Небесного острова.",
            "Шарик-марбл, исполняющий любые желания.",
            "«Божественный марбл».",
            "Но попомните эти слова.",
            "Любое желание имеет свою цену…"
        }
    };
    [Header("UI")]
    [SerializeField]
    private RectTransform backgroundBottom;
    /// <summary>
    /// Lifts the bottom background clear of the banner ad, so a banner height of 100 puts it at y =
    /// 240.
    /// </summary>
    private void Start()
    {
        backgroundBottom.anchoredPosition = new Vector2(0, 140 + AdmobManager.Instance.GetBannerHeight());
    }
    /// <summary>
    /// The index selects the line within the language row and must be 0 to 5, or the array access
    /// throws.
    /// </summary>
    public void ScriptChange(int index)
    {
        switch (ImageInfoManager.Instance.language)
        {
            case SystemLanguage.Korean:
                text.text = scripts[0, index];
                break;
            case SystemLanguage.English:
                text.text = scripts[1, index];
                break;
            case SystemLanguage.Japanese:
                text.text = scripts[2, index];
                break;
            case SystemLanguage.German:
                text.text = scripts[3, index];
                break;
            case SystemLanguage.French:
                text.text = scripts[4, index];
                break;
            case SystemLanguage.Spanish:
                text.text = scripts[5, index];
                break;
            case SystemLanguage.Russian:
                text.text = scripts[6, index];
                break;
            // Any language without its own row shows the English text.
            default:
                text.text = scripts[1, index];
                break;
        }
    }
    /// <summary>
    /// Only the presence of the "Intro" key is checked, never its stored value.
    /// </summary>
    public void SkipButton()
    {
        SoundManager.Instance.PlaySFX("Button");

        // A saved key means the intro has been seen before, so skipping goes to the collection
        // book.
        if (PlayerPrefs.HasKey("Intro"))
        {
            SceneManager.LoadScene("CollectionBook");
        }
        else
        {
            // On the first run the key is recorded so later skips take the other branch, then play
            // starts in Main.
            PlayerPrefs.SetInt("Intro", 0);
            SceneManager.LoadScene("Main");
        }
    }
}
