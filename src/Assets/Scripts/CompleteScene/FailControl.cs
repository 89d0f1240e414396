/*
 * Runs the failed-stage screen: plays the fail sound, slides the top shadow to y = 473, scatters
 * its children and bobs them endlessly, and slides both buttons up. ListButton releases the held
 * previous scene load; RetryButton reloads the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class Fail : MonoBehaviour
{
    [SerializeField]
    private RectTransform topShadow;
    [SerializeField]
    private RectTransform listButton;
    [SerializeField]
    private RectTransform retryButton;

    private void Start()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Fail");
        topShadow.DOAnchorPosY(473f, 1f, false);

        for (int i = 0; i < topShadow.childCount; ++i)
        {
            // Each child starts at a random point within ±320 by ±110, then after a 0.5–1.5 s
            // delay yoyos forever to a random y.
            topShadow.GetChild(i).localPosition = new Vector3(Random.Range(-320, 320), Random.Range(-110, 110));
            topShadow.GetChild(i).DOLocalMoveY(Random.Range(-110, 110), 1f).SetDelay(Random.Range(0.5f, 1.5f)).SetLoops(-1, LoopType.Yoyo);
        }

        listButton.DOAnchorPosY(150f, 0.5f, false);
        retryButton.DOAnchorPosY(150f, 0.5f, false);
    }

    public void ListButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        if (Singleton<GameManager>.Instance.prevScene != null) Singleton<GameManager>.Instance.prevScene.allowSceneActivation = true;
        Singleton<GameManager>.Instance.prevScene = null;
    }

    public void RetryButton()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Button");

        Singleton<GameManager>.Instance.prevScene = null;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
} // Fail
