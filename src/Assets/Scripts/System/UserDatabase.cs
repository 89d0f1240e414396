/*
 * Persists UserData as JSON in an encrypted file under persistentDataPath and hands the plain JSON
 * to SocialManager for the cloud. LoadUserData restores the file over the defaults built by
 * UserData. SetData merges cloud JSON into the current data, then saves, which writes both the
 * file and the cloud copy again.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using LitJson;

public class UserDatabase : Singleton<UserDatabase> {
	private JsonData jsonData;

	public UserData userData = new UserData();

	public void SaveUserData() {
		jsonData = JsonMapper.ToJson(userData);
		// Plain JSON is written first, then read back and replaced by its encrypted form; the
		// cloud receives the unencrypted text.
		File.WriteAllText(Application.persistentDataPath + "/UserData.json", jsonData.ToString());
		string encryptData = Encryption.EncryptData(File.ReadAllText(Application.persistentDataPath + "/UserData.json"));
		File.WriteAllText(Application.persistentDataPath + "/UserData.json", encryptData);

		SocialManager.Instance.SaveToCloud(jsonData.ToString());
	}

	public void LoadUserData() {
		string decryptString = string.Empty;
		try {
			decryptString = Encryption.DecryptData(File.ReadAllText(Application.persistentDataPath + "/UserData.json"));
		}
		catch (Exception) {
			return;
		}

		jsonData = JsonMapper.ToObject(decryptString);

		userData.isAutoLogin = bool.Parse(jsonData["isAutoLogin"].ToString());
		userData.isHiddenOpen = jsonData["isHiddenOpen"].ToString();
		userData.isEnding = jsonData["isEnding"].ToString();
        userData.no_ads = bool.Parse(jsonData["no_ads"].ToString());

        // Each saved map key must already exist in mapData. List length follows the current
        // layout, so saved lists need at least that many entries.
        foreach (KeyValuePair<string, JsonData> obj in jsonData["mapData"]) {
			userData.mapData[obj.Key].isClear = obj.Value["isClear"].ToString();

			for (int i = 0; i < userData.mapData[obj.Key].completeDivision.Count; i++) {
				userData.mapData[obj.Key].completeDivision[i] = obj.Value["completeDivision"][i].ToString();
			}
		}
	}

	public void SetData(string _cloudData) {
		try {
			JsonData jsonData = JsonMapper.ToObject(_cloudData);

			UserData tempData = new UserData();
			tempData.isAutoLogin = bool.Parse(jsonData["isAutoLogin"].ToString());
			tempData.isHiddenOpen = jsonData["isHiddenOpen"].ToString();
			tempData.isEnding = jsonData["isEnding"].ToString();
            tempData.no_ads = bool.Parse(jsonData["no_ads"].ToString());

			// Parsed into a fresh UserData so that a malformed payload throws before any change to
			// userData.
			foreach (KeyValuePair<string, JsonData> obj in jsonData["mapData"]) {
				tempData.mapData[obj.Key].isClear = obj.Value["isClear"].ToString();

				for (int i = 0; i < tempData.mapData[obj.Key].completeDivision.Count; i++) {
					tempData.mapData[obj.Key].completeDivision[i] = obj.Value["completeDivision"][i].ToString();
				}
			}

			// The merge only raises flags: a "1" or true from either side wins, so cloud data
			// never clears local progress.
			if (tempData.isHiddenOpen.Equals("1")) {
				userData.isHiddenOpen = "1";
			}

			if(tempData.isEnding.Equals("1")) {
				userData.isEnding = "1";
			}

            if(tempData.no_ads == true) {
                userData.no_ads = true;
            }

            // Shows or removes the banner according to the merged no_ads value.
            if(!userData.no_ads) {
                AdmobManager.Instance.LoadBanner();
                AdmobManager.Instance.ShowBanner();
            }
            else {
                AdmobManager.Instance.DestroyBanner();
            }

			foreach (KeyValuePair<string, MapData> obj in userData.mapData) {
				if (tempData.mapData[obj.Key].isClear.Equals("1")) {
					userData.mapData[obj.Key].isClear = "1";
				}
				if (tempData.mapData[obj.Key].completeDivision != null) { 
					for (int i = 0; i<tempData.mapData[obj.Key].completeDivision.Count; i++) {
						if (tempData.mapData[obj.Key].completeDivision[i].Equals("1")) {
							userData.mapData[obj.Key].completeDivision[i] = "1";
						}
					}
				}
			}
			// onLoading is reset on both the success and failure paths.
			Singleton<SocialManager>.Instance.onLoading = false;
			SaveUserData();
		}
		catch (Exception) {
			Singleton<SocialManager>.Instance.onLoading = false;
		}
	}
}
