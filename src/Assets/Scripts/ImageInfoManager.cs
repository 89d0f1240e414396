/*
 * Loads the ImageInfo resource table on Awake, then picks the display language. Each JSON row
 * becomes an ImageInfo. The row's container field files it in the normal or big dictionary under
 * its key, or keeps it as the how-to entry; rows with any other container value are dropped. Other
 * scripts read these fields directly, so the fields are filled only after this Awake has run.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LitJson;

public class ImageInfoManager : Singleton<ImageInfoManager> {
	public Dictionary<string, ImageInfo> normalImageInfoContainer = new Dictionary<string, ImageInfo>();
	public Dictionary<string, ImageInfo> bigImageInfoContainer = new Dictionary<string, ImageInfo>();
	public ImageInfo howToImageInfo;

	public SystemLanguage language = SystemLanguage.English;

	private static readonly SystemLanguage[] languages = {
		SystemLanguage.English, SystemLanguage.French, SystemLanguage.German, SystemLanguage.Japanese,
		SystemLanguage.Korean, SystemLanguage.Russian, SystemLanguage.Spanish
	};

	protected override void Awake() {
		base.Awake();

		LoadImageInfo();
		SetLanguage();
	}

	public void SetLanguage() {
		if (PlayerPrefs.HasKey("Language")) {
			// The pref holds the enum as an int, so it is cast back.
			language = (SystemLanguage)PlayerPrefs.GetInt("Language");
		}
		else {
			language = Application.systemLanguage;
		}

		// Any language outside the seven in languages, including a saved one, falls back to
		// English.
		if (System.Array.IndexOf(languages, language) < 0) {
			language = SystemLanguage.English;
		}
	}

	private void LoadImageInfo() {
		JsonData table = JsonMapper.ToObject(Resources.Load<TextAsset>("ImageInfo").text);

		for (int i = 0; i < table.Count; i++) {
			JsonData data = table[i];
			ImageInfo imageInfo = new ImageInfo();

			imageInfo.size = int.Parse(data["size"].ToString(), CultureInfo.InvariantCulture);
			int gridX = int.Parse(data["gridX"].ToString(), CultureInfo.InvariantCulture);
			int gridY = int.Parse(data["gridY"].ToString(), CultureInfo.InvariantCulture);
			imageInfo.gridByCellCount = new Vector2(gridX, gridY);
			// A grid of 10 by 15 cells of size 20 gives width 200 and height 300.
			imageInfo.width = gridX * imageInfo.size;
			imageInfo.height = gridY * imageInfo.size;
			imageInfo.sprite = Resources.Load<Sprite>(data["file"].ToString());

			// Invariant culture reads '.' as the decimal point whatever the device locale.
			imageInfo.blankAlphaValue = float.Parse(data["blankAlpha"].ToString(), CultureInfo.InvariantCulture);
			JsonData blankColor = data["blankColor"];
			imageInfo.blankColorValue = new Color32(
				byte.Parse(blankColor[0].ToString(), CultureInfo.InvariantCulture),
				byte.Parse(blankColor[1].ToString(), CultureInfo.InvariantCulture),
				byte.Parse(blankColor[2].ToString(), CultureInfo.InvariantCulture),
				byte.Parse(blankColor[3].ToString(), CultureInfo.InvariantCulture));

			foreach (KeyValuePair<string, JsonData> obj in data["name"]) {
				// Keys are SystemLanguage numbers written as text, so each is parsed and cast.
				imageInfo.name[(SystemLanguage)int.Parse(obj.Key, CultureInfo.InvariantCulture)] = obj.Value.ToString();
			}
			foreach (KeyValuePair<string, JsonData> obj in data["contents"]) {
				imageInfo.contents[(SystemLanguage)int.Parse(obj.Key, CultureInfo.InvariantCulture)] = obj.Value.ToString();
			}

			string container = data["container"].ToString();
			if (container.Equals("normal")) {
				// Add throws on a repeated key within a container; a later howto row replaces an
				// earlier one.
				normalImageInfoContainer.Add(data["key"].ToString(), imageInfo);
			}
			else if (container.Equals("big")) {
				bigImageInfoContainer.Add(data["key"].ToString(), imageInfo);
			}
			else if (container.Equals("howto")) {
				howToImageInfo = imageInfo;
			}
		}
	}
}
