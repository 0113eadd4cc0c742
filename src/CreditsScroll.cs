using System.Collections;
using UnityEngine;

/// <summary>
/// Rolls the credits text up for creditsTime seconds, then hands the menu back.
/// </summary>
public class CreditsScroll : MonoBehaviour
{
    private static CreditsScroll instance;
    public static CreditsScroll Instance
    {
        get
        {
            return instance;
        }
    }

    public Transform creditsText;
    public float creditsTime = 20f;
    public float scrollSpeed = 60f;

    Vector3 startPosition;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
        startPosition = creditsText.localPosition;
    }

    public void StartCredits()
    {
        StopAllCoroutines();
        StartCoroutine(RollCredits());
    }

    IEnumerator RollCredits()
    {
        float t = 0f;
        while (t < creditsTime)
        {
            t += Time.deltaTime;
            creditsText.localPosition = startPosition + Vector3.up * scrollSpeed * t;
            yield return null;
        }
        creditsText.localPosition = startPosition;

        MainMenuManagerUI.Instance.FadeOutBlur(2f);
        MainMenuManagerUI.Instance.FadeInCurrentMenu(4f, true, 1f, true);
        if (MainMenuManagerUI.Instance.inMainMenu)
        {
            MainMenuTimeManager.Instance.ContinueChangingTime();
        }
    }
}
