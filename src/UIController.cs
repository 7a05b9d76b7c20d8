/*
 * Found once through FindObjectOfType and then cached, it sets the money label and fades the fader
 * image to a colour over real time, with at most one fade coroutine running. It also shows the
 * progress bar with an icon while a coroutine fills it from one value to another in scaled or
 * unscaled time, then hides it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen-wide effects: the fader, the progress bar and the money text. Fades run in real time.
/// </summary>
public class UIController : MonoBehaviour
{
    private static UIController instance;
    public static UIController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIController>();
            }
            return instance;
        }
    }

    public Image fader;
    public Image damageFader;
    public StatBar progressBar;
    public Image progressBarIcon;
    public Text moneyText;

    private Coroutine fadeCoroutine;

    public void SetMoney(int money)
    {
        moneyText.text = money.ToString();
    }

    public void FadeTo(Color color, float seconds)
    {
        if (fadeCoroutine != null)
            StopCoroutine(fadeCoroutine);
        fadeCoroutine = StartCoroutine(FadeCoroutine(color, seconds));
    }

    IEnumerator FadeCoroutine(Color color, float seconds)
    {
        // Starting from the current colour lets a fade that interrupts another continue without a
        // jump.
        Color startColor = fader.color;
        float startTime = Time.realtimeSinceStartup;
        while (startTime + seconds > Time.realtimeSinceStartup)
        {
            // With seconds of 0.5 and 0.25 elapsed, the colour is halfway. Seconds of 0 skip the
            // loop and set the colour at once.
            fader.color = Color.Lerp(startColor, color, (Time.realtimeSinceStartup - startTime) / seconds);
            yield return 0;
        }
        fader.color = color;
    }

    public void ShowProgressBar(Sprite icon, float from, float to, float seconds, bool realtime)
    {
        progressBarIcon.sprite = icon;
        progressBar.gameObject.SetActive(true);
        StartCoroutine(ProgressBarCoroutine(from, to, seconds, realtime));
    }

    IEnumerator ProgressBarCoroutine(float from, float to, float seconds, bool realtime)
    {
        float passed = 0;
        while (passed < seconds)
        {
            progressBar.FillRaw(Mathf.Lerp(from, to, passed / seconds));
            yield return 0;
            // Time is added after the yield, so the first frame shows from. With realtime set, the
            // bar still moves when timeScale is 0.
            passed += realtime ? Time.unscaledDeltaTime : Time.deltaTime;
        }
        progressBar.FillRaw(to);
        progressBar.gameObject.SetActive(false);
    }
}
