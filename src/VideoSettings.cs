using UnityEngine;

[System.Serializable]
public class VideoSettings {

	public Resolution res;
	public int AntiAliasing;
	public int fullscreenMode;
	public bool needConfirmation; //Save to a settings file to see if this options has been tested yet
	public int shadowQuality;
	public int vSyncCount;
	public int anistropicFilteringQuality;
	public int textureQuality;

	public override string ToString () {
		// Fields are joined with ':' in declaration order; reordering fields or adding one changes
		// every printed string.
		return res.ToString () + ":" + AntiAliasing.ToString () + ":" + fullscreenMode.ToString () + ":" + needConfirmation.ToString () + ":" + shadowQuality.ToString () + ":" + vSyncCount.ToString () + ":" 
			+ anistropicFilteringQuality.ToString () + ":" + textureQuality.ToString ();
	}

}
