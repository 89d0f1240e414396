/*
 * Plays named sound effects and background music through AudioSource components that are added to
 * this object as needed, one per clip key. LoadSound fills the key-to-clip tables. PlaySFX and
 * PlayBGM look up a clip, create a source the first time a key is played and reuse it after that,
 * so the Pause, Stop and IsPlay methods act only on keys already played. Each channel's on/off
 * state is kept in PlayerPrefs as 1 or 0, while volume lives only in fields, and both are applied
 * to existing sources and to each new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : Singleton<SoundManager> {
	/// <summary>
	/// Sources are keyed by clip key; a key gets its source on first play and keeps it, so
	/// replaying a key restarts the same source.
	/// </summary>
	private Dictionary<string, AudioSource> sfxPlayerContainer = new Dictionary<string, AudioSource>();
	private Dictionary<string, AudioSource> bgmPlayerContainer = new Dictionary<string, AudioSource>();

	private Dictionary<string, AudioClip> sfxContainer = new Dictionary<string, AudioClip>();
	private Dictionary<string, AudioClip> bgmContainer = new Dictionary<string, AudioClip>();

	/// <summary>
	/// Kept so that sources created after a volume change start at the current level; volume is not
	/// saved between sessions.
	/// </summary>
	private float sfxVolume = 1;
	private float bgmVolume = 1;

	protected override void Awake() {
		base.Awake();

        // An absent key counts as on. Calling the setter also writes the key, so the Get methods,
        // which read 0 for a missing key, report the right state. No sources exist yet at this
        // point, so only the stored value changes.
        if (PlayerPrefs.HasKey("SFX"))
        {
            if(PlayerPrefs.GetInt("SFX") == 1)
            {
                SetSFXOnOff(true);
            }
            else
            {
                SetSFXOnOff(false);
            }
        }
        else
        {
            SetSFXOnOff(true);
        }

        if (PlayerPrefs.HasKey("BGM"))
        {
            if (PlayerPrefs.GetInt("BGM") == 1)
            {
                SetBGMOnOff(true);
            }
            else
            {
                SetBGMOnOff(false);
            }
        }
        else
        {
            
            SetBGMOnOff(true);
        }
	}

	public void LoadSound() {
		// Must run once; a second call throws because Dictionary.Add rejects keys already present.
		bgmContainer.Add("MainBGM", Resources.Load<AudioClip>("Sound/Once Upon a Time"));
		sfxContainer.Add("Button", Resources.Load<AudioClip>("Sound/Eft_BtnClick_BUTTON_Clean_with_Tail_mono"));
		sfxContainer.Add("Clear", Resources.Load<AudioClip>("Sound/Eft_Game_Clear_MUSIC_EFFECT_Bell_Voice_Positive_15_stereo"));
		sfxContainer.Add("Fail", Resources.Load<AudioClip>("Sound/Eft_Game_Fail_Event 12"));
		sfxContainer.Add("GetIllust", Resources.Load<AudioClip>("Sound/Eft_GetNewIllust"));
		sfxContainer.Add("HowToPopup", Resources.Load<AudioClip>("Sound/Eft_HowTo_YelloBarOn_DROP_Designed_mono"));
		sfxContainer.Add("PixelSelect", Resources.Load<AudioClip>("Sound/Eft_TileTouch1_BUTTON_Very_Bright_Click_mono"));
	}

	#region SFX

    public bool GetSFXOnOff()
    {
        return PlayerPrefs.GetInt("SFX").Equals(1) ? true : false;
    }

	public void SetSFXOnOff(bool value) {
        PlayerPrefs.SetInt("SFX", value == true ? 1 : 0);
		foreach (var obj in sfxPlayerContainer.Values) {
			obj.mute = !value;
		}
	}

	public void PlaySFX(string key) {
		AudioSource audio = FindSFXPlayer(key);

		if (audio) {
			if (sfxContainer.ContainsKey(key)) {
				audio.clip = sfxContainer[key];
				audio.Play();
			}
		}
		else {
			if (sfxContainer.ContainsKey(key)) {
				// Creates a source for a key not played before and gives it the current volume and
				// mute state before playing. Keys absent from sfxContainer are ignored in both
				// branches.
				audio = gameObject.AddComponent<AudioSource>();
				sfxPlayerContainer.Add(key, audio);

				audio.volume = sfxVolume;
				audio.mute = !GetSFXOnOff();
				audio.clip = sfxContainer[key];
				audio.Play();
			}
		}
	}

	/// <summary>
	/// Returns false for keys never played, since no source exists for them yet.
	/// </summary>
	public bool IsPlaySFX(string key) {
		AudioSource audio = FindSFXPlayer(key);

		if (audio) {
			return audio.isPlaying;
		}
		return false;
	}

	public void PauseSFX(string key) {
		AudioSource audio = FindSFXPlayer(key);

		if (audio) {
			audio.Pause();
		}
	}

	public void StopSFX(string key) {
		AudioSource audio = FindSFXPlayer(key);

		if (audio) {
			audio.Stop();
		}
	}

	private AudioSource FindSFXPlayer(string key) {
		if (sfxPlayerContainer.ContainsKey(key)) {
			return sfxPlayerContainer[key];
		}
		return null;
	}

	public void SetAllSFXVolume(float volume) {
		sfxVolume = volume;
		foreach (var obj in sfxPlayerContainer.Values) {
			obj.volume = volume;
		}
	}
	#endregion

	#region BGM

    public void SetBGMOnOff(bool value)
    {
        PlayerPrefs.SetInt("BGM", value == true ? 1 : 0);
        foreach (var obj in bgmPlayerContainer.Values)
        {
            obj.mute = !value;
        }
    }

    public bool GetBGMOnOff()
    {
        return PlayerPrefs.GetInt("BGM").Equals(1) ? true : false;
    }

	public void PlayBGM(string key) {
		AudioSource audio = FindBGMPlayer(key);

		if (audio) {
			if (bgmContainer.ContainsKey(key)) {
				audio.clip = bgmContainer[key];
				audio.Play();
			}
		}
		else {
			if (bgmContainer.ContainsKey(key)) {
				audio = gameObject.AddComponent<AudioSource>();
				bgmPlayerContainer.Add(key, audio);

				// Unlike effects, music sources loop.
				audio.loop = true;

				audio.volume = bgmVolume;
				// Same as !GetBGMOnOff(): muted unless the stored value is 1.
				audio.mute = !PlayerPrefs.GetInt("BGM").Equals(1) ? true : false;
				audio.clip = bgmContainer[key];
				audio.Play();
			}
		}
	}

	public bool IsPlayBGM(string key) {
		AudioSource audio = FindBGMPlayer(key);

		if (audio) {
			return audio.isPlaying;
		}
		return false;
	}

	public void PauseBGM(string key) {
		AudioSource audio = FindBGMPlayer(key);

		if (audio) {
			audio.Pause();
		}
	}

	public void StopBGM(string key) {
		AudioSource audio = FindBGMPlayer(key);

		if (audio) {
			audio.Stop();
		}
	}

	private AudioSource FindBGMPlayer(string key) {
		if (bgmPlayerContainer.ContainsKey(key)) {
			return bgmPlayerContainer[key];
		}
		return null;
	}

	public void SetAllBGMVolume(float volume) {
		bgmVolume = volume;
		foreach (var obj in bgmPlayerContainer.Values) {
			obj.volume = volume;
		}
	}
	#endregion
}
