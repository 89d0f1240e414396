// Stand-in for the sign-in, cloud-save and achievements service (Google Play Games in the game):
// sign-in succeeds locally, the "cloud" is a file beside the save, achievements are kept in a set.
// After sign-in the saved cloud copy is handed to UserDatabase.SetData, as the real service does.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SocialManager : Singleton<SocialManager> {
	public bool onAuth;
	public bool onLoading;
	public HashSet<string> achievements = new HashSet<string>();
	private bool authenticated;

	private string CloudPath {
		get { return Application.persistentDataPath + "/Cloud.json"; }
	}

	public void Initialize(Action onSuccess) {
		onAuth = true;
		authenticated = true;
		onAuth = false;

		onLoading = true;
		if (File.Exists(CloudPath)) {
			UserDatabase.Instance.SetData(File.ReadAllText(CloudPath));
		}
		onLoading = false;

		if (onSuccess != null) {
			onSuccess();
		}
	}

	public bool IsAuthenticated() {
		return authenticated;
	}

	public void SignOut() {
		authenticated = false;
	}

	public void UnlockAchievement(string id, Action<bool> onComplete = null) {
		if (authenticated) {
			achievements.Add(id);
		}
		if (onComplete != null) {
			onComplete(authenticated);
		}
	}

	public void ShowAchievements() {
		Debug.Log("achievements: " + string.Join(", ", achievements));
	}

	public void SaveToCloud(string json) {
		if (authenticated) {
			File.WriteAllText(CloudPath, json);
		}
	}
}
