/*
 * Handles a tile click inside the division popup. It starts the game on one division of the
 * picture shown in the popup, by setting its grid index and activating the preloaded scene. It
 * stores no page: Content.ContentButton stores the page before opening the popup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class NormalTileButtonEffect : TileButtonEffect
{
    public override void TileButton()
    {
        SoundManager.Instance.PlaySFX("Button");
        // The image key comes from the Popup three levels up, and the division index is this
        // tile's sibling index.
        GameManager.Instance.imageKey = transform.parent.parent.parent.GetComponent<Popup>().key;
        GameManager.Instance.gridIndex = transform.GetSiblingIndex();

        if (GameManager.Instance.prevScene != null) GameManager.Instance.prevScene.allowSceneActivation = true;
        GameManager.Instance.prevScene = null;
    }
}
