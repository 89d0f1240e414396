using System.Collections.Generic;
using UnityEngine;

public class GameManager : Singleton<GameManager> {
	public string category = string.Empty;
	public string imageKey = string.Empty;
	public int gridIndex;
	public AsyncOperation prevScene;
	public string prevSceneName = string.Empty;
	public List<string> clearKeys = new List<string>();
	public bool isNormalBigClear = true;

	public int adStageClearCount;
	public float adTimeCount;
	public float adMinTimeCount = 60f;
	public float adMaxTimeCount = 300f;
	public int adThreadholdStageClearCount = 3;
	public int firstReviewCount = 3;
	public int secondReviewCount = 10;

	protected override void Awake() {
		base.Awake();
		// A duplicate returns here, so LoadSound runs only once; its Dictionary.Add would throw on
		// a repeated key. The data load also runs only once.
		if (Instance != this) {
			return;
		}

		// User data must be loaded before the check below reads isAutoLogin.
		UserDatabase.Instance.LoadUserData();
		SoundManager.Instance.LoadSound();
		ImageInfoManager.Instance.SetLanguage();

		if (UserDatabase.Instance.userData.isAutoLogin) {
			SocialManager.Instance.Initialize(null);
		}
	}

	void Update() {
		adTimeCount += Time.deltaTime;
	}
}
