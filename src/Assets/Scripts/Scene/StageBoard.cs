using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StageBoard : MonoBehaviour
{
    public string key;

    void Start()
    {
        // Child 5 is expected to hold the Button, and each click both swaps the board and plays
        // the click sound.
        transform.GetChild(5).GetComponent<Button>().onClick.AddListener(SwapButton);
        transform.GetChild(5).GetComponent<Button>().onClick.AddListener(SoundSwapButton);
    }
    void SoundSwapButton()
    {
        SoundManager.Instance.PlaySFX("Button");
    }
    public void SwapButton()
    {
        if (transform.GetChild(0).gameObject.activeSelf)
        {
            transform.GetChild(0).gameObject.SetActive(false);

            for (int i = 0; i < transform.GetChild(1).childCount; i++)
            {
                transform.GetChild(1).GetChild(i).GetComponent<Image>().raycastTarget = true;
                // Each image starts 0.02 s after the one before, so with ten images the last one
                // starts at 0.18 s.
                transform.GetChild(1).GetChild(i).GetComponent<Image>().DOFade(1, 0.5f).SetDelay(0.02f * i);
            }
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(true);

            for (int i = 0; i < transform.GetChild(1).childCount; i++)
            {
                // The loop index is copied so each completion callback keeps its own value.
                int index = i;
                // Fading images stop taking clicks so they don't block the board shown under child
                // 0.
                transform.GetChild(1).GetChild(i).GetComponent<Image>().raycastTarget = false;
                Image img = transform.GetChild(1).GetChild(i).GetComponent<Image>();
                transform.GetChild(1).GetChild(i).GetComponent<Image>().DOFade(0, 0.5f).SetDelay(0.02f * i)
                    .OnComplete(()=> 
                    {
                        img.raycastTarget = false;
                        // The Animator trigger fires only once, after the last image finishes
                        // fading out.
                        if (index == transform.GetChild(1).childCount - 1)
                        {
                            transform.GetChild(0).GetComponent<Animator>().SetTrigger("On");
                        }
                    });
            }
        }
    }
}
