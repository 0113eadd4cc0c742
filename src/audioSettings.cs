/*
 * Holds music and effect volumes; ToString joins them with a colon.
 */
using UnityEngine;

[System.Serializable]
public class AudioSettings {

	public float musicVolume;
	public float sfxVolume;

	public override string ToString () {
		return musicVolume.ToString () + ":" + sfxVolume.ToString ();
	}
}
