/*
 * Base for scene UI controllers. On Awake it picks a canvas scaling mode from the screen aspect
 * and pins top bars to the top edge of the safe area. It also provides the back and remove-ads
 * button handlers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
	[SerializeField]
	protected CanvasScaler uiCanvasScaler;
	[SerializeField]
	protected RectTransform[] topUserInterfases;

	protected Vector2 safeAnchorMin;
	protected Vector2 safeAnchorMax;

	protected virtual void Awake() {
		// Example: 1080x1920 gives 1.78, so width is matched (0); 1536x2048 gives 1.33, so height
		// is matched (1).
		if (((float)Screen.height / (float)Screen.width) <= 1.4f) {
			uiCanvasScaler.matchWidthOrHeight = 1f;
		}
		else {
			uiCanvasScaler.matchWidthOrHeight = 0f;
		}

		// Converts the safe area to 0..1 fractions of the screen, the units that anchors use.
		safeAnchorMin.x = Screen.safeArea.x / Screen.width;
		safeAnchorMin.y = Screen.safeArea.y / Screen.height;
		safeAnchorMax.x = (Screen.safeArea.x + Screen.safeArea.width) / Screen.width;
		safeAnchorMax.y = (Screen.safeArea.y + Screen.safeArea.height) / Screen.height;

		for (int i = 0; i < topUserInterfases.Length; i++) {
			// Both vertical anchors move to the safe top. The saved position is restored so each
			// bar keeps its offset from that edge.
			Vector2 loc = topUserInterfases[i].anchoredPosition;

			topUserInterfases[i].anchorMax = new Vector2(topUserInterfases[i].anchorMax.x, safeAnchorMax.y);
			topUserInterfases[i].anchorMin = new Vector2(topUserInterfases[i].anchorMin.x, safeAnchorMax.y);
			topUserInterfases[i].anchoredPosition = loc;
		}
	}

	public void BackButton() {
		SoundManager.Instance.PlaySFX("Button");
		GameManager.Instance.prevScene = null;
		SceneManager.LoadScene("Main");
	}

	public void NoAdsButton() {
		PurchasingManger.Instance.BuyConsumable(0, () => {
		UserDatabase.Instance.userData.no_ads = true;

		AdmobManager.Instance.DestroyBanner();
		AdmobManager.Instance.DestroyInterstitial();

		UserDatabase.Instance.SaveUserData();
		});
	}
}
