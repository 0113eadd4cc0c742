/*
 * Shows queued hint messages one at a time as a singleton. RecievedNotification appends to a list,
 * and doNotification displays the head, fades its text in, holds it, fades it out, removes it and
 * restarts itself while more remain. Display only starts on an append that leaves the list holding
 * exactly one message, since a longer list already has a run in progress.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotificationController : MonoBehaviour
{
    private static NotificationController instance;
    public static NotificationController Instance
    {
        get
        {
            return instance;
        }
    }

    List<NotificationData> notificationList = new List<NotificationData>();

    public TextMeshProUGUI notificationText;
    public Animator notificationPanelAnimator;

    public Color textOriginal;
    public Color textHidden;

    /// <summary>
    /// False until Start, so messages received earlier are only queued; enableMe is the other path
    /// that sets it and then drains the queue.
    /// </summary>
    private bool _enabled = false;

    struct NotificationData
    {
        public string message;
        public float timeToDisplay;
    }

    void Awake() {
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
        } else {
            instance = this;
        }
    }
    void Start()
    {
        _enabled = true;
    }

    IEnumerator enableMe(float time)
    {
        yield return new WaitForSeconds(time);
        _enabled = true;
        
        if (notificationList.Count >= 1)
        {
            StartCoroutine(doNotification());
        }
    }

    public void RecievedNotification(string message, float timeToDisplay = 2f)
    {
        NotificationData data = new NotificationData();
        data.message = message;
        data.timeToDisplay = timeToDisplay;
        notificationList.Add(data);

        if (notificationList.Count == 1 && _enabled == true)
        {
            StartCoroutine(doNotification());
        }

    }

    IEnumerator doNotification()
    {
        if (Util.getHintsEnabled() == true)
        {
            NotificationData currentData = notificationList[0];

            notificationText.text = currentData.message;

            notificationPanelAnimator.SetTrigger("show");
            // The fade-in length is the display time clamped to 0.1..4.5 seconds, so a 6-second
            // message holds for 6 seconds but fades in over 4.5.
            StartCoroutine(ChangeColor(textHidden, textOriginal, Mathf.Clamp(currentData.timeToDisplay, 0.1f, 4.5f)));

            // The hold before the hide trigger totals 0.55 seconds plus the display time.
            yield return new WaitForSeconds(0.55f);

            yield return new WaitForSeconds(currentData.timeToDisplay);

            notificationPanelAnimator.SetTrigger("hide");
            StartCoroutine(ChangeColor(textOriginal, textHidden, 0.55f));

            yield return new WaitForSeconds(0.55f);

            notificationList.RemoveAt(0);

            if (notificationList.Count > 0)
            {
                // RunMe stops every coroutine on this component, including any colour fade still
                // running, before starting the next message.
                RunMe();
            }

        }

    }

    void RunMe()
    {
        StopAllCoroutines();
        StartCoroutine(doNotification());
    }

    public IEnumerator ChangeColor(Color originalColor, Color goToColor, float timeToTake)
    {
        float t = 0.0f;
        while (t < 1.0f)
        {
            // t rises each frame by deltaTime divided by the duration. Color.Lerp clamps t, so the
            // last frame lands exactly on the target colour, and a zero duration finishes in one
            // frame.
            t += Time.deltaTime / (timeToTake);
            notificationText.color = Color.Lerp(originalColor, goToColor, t);
            yield return null;
        }
    }
}
