/*
 * Runs a full-screen fade. init picks a plain fade or a loading screen and darkens one overlay
 * image to black. fadeOut later clears that image and asks GUI2D to destroy the fade GUI.
 * loadingMode also serves as the index into fadeImg, so the loading screen darkens fadeImg[1]
 * while fadeImg[0] is hidden. smallLoadingInit and splashInit only change which loading background
 * is visible.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeGUI : WindowGUI
{

    public Image[] fadeImg;
    public RectTransform[] loadingBgr;
    public Text loadingText;
    public Image loadingAnim;
    public Image title;
    public const float eFadeInTime = 0.75f;

    private int loadingMode;
    private float fadeSpeed = 1;

    private float fadeTime = 1;

    public float FadeTime
    {

        get
        {
            return fadeTime;
        }

        set
        {
            fadeTime = value;
        }
    }

    public void init(bool isLoadingMode = false)
    {
        loadingMode = isLoadingMode ? 1 : 0;
        if (loadingMode == 1)
        {
            fadeImg[0].gameObject.SetActive(false);
            loadingBgr[0].gameObject.SetActive(true);
        }
        // Uses whatever FadeTime held when init is called.
        StartCoroutine(fadeToBlack(fadeTime));
    }

    public void smallLoadingInit()
    {
        loadingBgr[0].gameObject.SetActive(false);
        loadingBgr[1].gameObject.SetActive(false);
        loadingBgr[2].gameObject.SetActive(true);
    }

    public void splashInit()
    {
        for (int i = 0; i < loadingBgr.Length - 1; i++)
        {
            loadingBgr[i].gameObject.SetActive(false);
        }
        // The loop hides every background except the last one, then shows index 3.
        loadingBgr[3].gameObject.SetActive(true);
    }

    private IEnumerator fadeToBlack(float time)
    {
        float t = 0;
        // A zero time sets the image to black at once, and the division below is never reached.
        if (time == 0)
        {
            fadeImg[loadingMode].color = Color.black;
            yield break;
        }
        if (loadingMode == 1)
        {
            loadingText.CrossFadeAlpha(1, time, true);
            title.CrossFadeAlpha(1, time, true);
        }
        while (t < time)
        {
            t += Time.deltaTime * fadeSpeed;
            // Each frame lerps from the current colour, so the fade eases out instead of moving
            // linearly. On the last pass t/time reaches at least 1, which Lerp clamps, so the
            // image ends exactly black. For example, with time 1 and 0.25 s frames, the image
            // moves a quarter of the way, then half of what remains, then three quarters of the
            // rest, then all of it.
            fadeImg[loadingMode].color = Color.Lerp(fadeImg[loadingMode].color, Color.black, t / time);
            yield return null;
        }
    }

    public void stopFade()
    {
        // This also cancels a running fadeToClear, so that fade then never reaches its
        // destroyFadeGUI call.
        StopAllCoroutines();
    }

    public void fadeOut(float fTime = eFadeInTime)
    {
        StartCoroutine(fadeToClear(fTime));
    }

    private IEnumerator fadeToClear(float time)
    {
        float t = 0;
        // The text and title finish clearing at 75% of the fade, before the overlay does; for
        // example, time 0.75 gives subTime 0.5625.
        float subTime = time * eFadeInTime;
        while (t < time)
        {
            t += Time.deltaTime * fadeSpeed;
            fadeImg[loadingMode].color = Color.Lerp(fadeImg[loadingMode].color, Color.clear, t / time);
            if (loadingMode == 1)
            {
                loadingText.color = Color.Lerp(loadingText.color, Color.clear, t / subTime);
                title.color = Color.Lerp(title.color, Color.clear, t / subTime);
            }
            yield return null;
        }

        GUI2D.Instance.destroyFadeGUI();
    }
}
