/*
 * Drives one selectable picture slot on the stage-select screen. Normal.SetContent assigns key,
 * normal and isOne to each slot, and calls SetContent once the slot counts as cleared.
 * ContentButton stores the current page for the active board size in PlayerPrefs. For a whole
 * picture it then starts the game by activating the scene that was preloaded in the background.
 * For a divided picture it instead opens the shared popup so the player can choose a single tile.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Content : MonoBehaviour
{
    public string key;
    public Normal normal;
    public Text completeDivisionText;
    public bool isOne = true;

    public void SetContent()
    {
        GetComponent<Image>().SetNativeSize();

        // Reads the entry for key, so key must already be assigned by Normal before this runs.
        ImageInfo imageInfo = ImageInfoManager.Instance.normalImageInfoContainer[key];
        transform.GetChild(0).GetComponent<Image>().sprite = imageInfo.sprite;
        transform.GetChild(1).GetComponent<Text>().text = imageInfo.name[ImageInfoManager.Instance.language];
        // Divided slots hide child 2 once they are shown as cleared; whole-picture slots keep it.
        if (!isOne)
        {
            transform.GetChild(2).gameObject.SetActive(false);
        }
    }

    public void ContentButton()
    {
        SoundManager.Instance.PlaySFX("Button");

        //게임에 들어갈때 저장
        if(isOne)
        {
            if (GameManager.Instance.category.Equals("10"))
            {
                // The page is the sibling index of the slot's parent. Normal restores it as the
                // StartingScreen of the matching scroll view.
                PlayerPrefs.SetInt("Normal10curPage", transform.parent.GetSiblingIndex());
            }
            else if (GameManager.Instance.category.Equals("15"))
            {
                PlayerPrefs.SetInt("Normal15curPage", transform.parent.GetSiblingIndex());
            }
            else if (GameManager.Instance.category.Equals("20"))
            {
                PlayerPrefs.SetInt("Normal20curPage", transform.parent.GetSiblingIndex());
            }

            GameManager.Instance.imageKey = key;
            // Grid index 0 is paired with a whole-picture slot. Setting prevScene to null lets
            // Normal.Start begin a new background load on its next visit.
            GameManager.Instance.gridIndex = 0;

            if (GameManager.Instance.prevScene != null) GameManager.Instance.prevScene.allowSceneActivation = true;
            GameManager.Instance.prevScene = null;
        }
        else
        {
            if (GameManager.Instance.category.Equals("10"))
            {
                PlayerPrefs.SetInt("Normal10curPage", transform.parent.GetSiblingIndex());
            }
            else if (GameManager.Instance.category.Equals("15"))
            {
                PlayerPrefs.SetInt("Normal15curPage", transform.parent.GetSiblingIndex());
            }
            else if (GameManager.Instance.category.Equals("20"))
            {
                PlayerPrefs.SetInt("Normal20curPage", transform.parent.GetSiblingIndex());
            }    

            // Popup reads key in OnEnable, so key is set before the popup is activated.
            normal.popup.GetComponent<Popup>().key = key;
            normal.popup.SetActive(true);
        }    
    }   
}
