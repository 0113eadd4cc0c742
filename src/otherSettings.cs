/*
 * Holds intro, hint toggle and hint delay settings; ToString joins them with colons in field
 * order.
 */
using UnityEngine;

[System.Serializable]
public class OtherSettings {

	public int introAnimationSetting;
	public int hintsEnabled;
	public float hintsAppearTime;

	public override string ToString () {
		return introAnimationSetting.ToString () + ":" + hintsEnabled.ToString () + ":" + hintsAppearTime.ToString ();
	}

}
