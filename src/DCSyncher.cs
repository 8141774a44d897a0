// class that gets run on the first run and jsut syncs stuff with death crossing

using UnityEngine;
using CasualUtilities;
using TELVOVIO.Engine;

public class DCSyncher : MonoBehaviour {

	void Start() {
		if (TELVOVIO.Engine.GlobalGameSettingsManager.Instance != null && SoundManager.Instance != null)
		{
			// set music
			SoundManager.Instance.MusicMuted = !GlobalGameSettingsManager.Instance.m_enableMusic;
			// set sounds
			SoundManager.Instance.SoundsOnlyMuted = !GlobalGameSettingsManager.Instance.m_enableSoundEffects;
		}
	}
}
