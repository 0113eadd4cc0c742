/*
 * Sends a hint to NotificationController when a Player-tagged collider enters, either once or on
 * every entry, and replaces key-binding names in the text with their bound keys.
 */
using UnityEngine;

public class NotificationTrigger : MonoBehaviour {

    public string TextToNotifiy = "Please Spin Around And Touch Your Toes 5 Times!";
    public float ExtraTimeToAdd = 0;

    public bool oneUse = true;
    bool used = false;
	
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && NotificationController.Instance != null)
        {
            if (used == true)
            {
                return;
            }
            // Multi-use triggers leave used false and fire on every entry; one-use triggers also
            // block repeats until the deferred Destroy takes effect.
            used = oneUse;

            string returnText = "<font=\"Amatic-Bold SDF\">";

            // Segments between pipes that contain both angle brackets are binding names, so the
            // text Press |<Jump>| now yields Press, then the key bound to Jump in bold, then now.
            string[] stringsInBody = TextToNotifiy.Split('|');

            foreach (string str in stringsInBody)
            {
                if (str.Contains("<") && str.Contains(">"))
                {
                    string actualStr = str.Replace("<", string.Empty);
                    actualStr = actualStr.Replace(">", string.Empty);

                    returnText += "</font>" + "<font=\"Amatic-Bold SDF\"><b>" + Util.KeycodeToString(InputManager.Instance.GetKeyBind(actualStr)) + "</font></b>" + "<font=\"Amatic-Bold SDF\">";
                }
                else
                {
                    returnText += str;
                }
            }

            returnText += "</font>";

            // PlayerPrefs.GetFloat returns 0 when HintsAppearTime is unset, leaving only
            // ExtraTimeToAdd as the display time.
            NotificationController.Instance.RecievedNotification(returnText, PlayerPrefs.GetFloat("HintsAppearTime") + ExtraTimeToAdd);
                

            if (oneUse == true)
            {
                Destroy(this.gameObject);
            }
        }     
    }


}
