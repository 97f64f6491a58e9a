/*
 * Fades a quick-time-event overlay and a skip label in and out by animating the alpha of their
 * Image or Text components with coroutines. Every fade goes through Fade, which keeps at most one
 * running fade per object. Fading in switches the object and its parent on first, and fading out
 * switches both off once alpha reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class QTE : MonoBehaviour
{

    public static QTE instance;
    public List<GameObject> elements;
    public GameObject tapButton;
    public GameObject skipButton;
    public float fadeInTime = 0.5f;
    public float fadeOutTime = 0.5f;
    // The fade running on each object, stopped when the opposite fade starts on it.
    private Dictionary<GameObject, Coroutine> fades = new Dictionary<GameObject, Coroutine>();

    void Awake()
    {
        if (instance == null) instance = this;
    }

    void Update()
    {

    }

    public void SkipButtonOn()
    {
        Text textIcon = skipButton.transform.GetChild(0).gameObject.GetComponent<Text>();
        // A visible label is reset to fully transparent, so the fade-in always starts from alpha
        // 0.
        if (textIcon.color.a > 0)
        {
            textIcon.color = new Color(textIcon.color.r, textIcon.color.g, textIcon.color.b, 0f);
        }
        Fade(textIcon.gameObject, FadeIn(skipButton.transform.GetChild(0).gameObject));
    }

    public void SkipButtonOff()
    {
        Text textIcon = skipButton.transform.GetChild(0).gameObject.GetComponent<Text>();
        // As in SkipButtonOn, but the fade-out always starts from full opacity.
        if (textIcon.color.a < 1)
        {
            textIcon.color = new Color(textIcon.color.r, textIcon.color.g, textIcon.color.b, 1f);
        }
        Fade(textIcon.gameObject, FadeOut(skipButton.transform.GetChild(0).gameObject));
    }

    public void QTEOn()
    {
        foreach (GameObject elem in elements)
        {
            Fade(elem, FadeIn(elem));
        }
        tapButton.SetActive(true);
    }

    public void QTEOff()
    {
        // The tap button is hidden before the fades start, so it can't be pressed while the
        // elements fade out.
        tapButton.SetActive(false);
        foreach (GameObject elem in elements)
        {
            Fade(elem, FadeOut(elem));
        }
    }

    void Fade(GameObject obj, IEnumerator fade)
    {
        // Stopping the earlier coroutine first keeps an interrupted FadeOut from later switching
        // off an object that a newer FadeIn has shown.
        if (fades.ContainsKey(obj))
            StopCoroutine(fades[obj]);
        fades[obj] = StartCoroutine(fade);
    }

    IEnumerator FadeIn(GameObject obj)
    {
        obj.transform.parent.gameObject.SetActive(true);
        obj.SetActive(true);
        // Velocity is local, so a restarted fade begins from rest while SmoothDamp eases alpha
        // toward 1 over roughly fadeInTime seconds.
        float currentVelocity = 0f;
        Image img = obj.GetComponent<Image>();
        if (img == null)
        {
            Text txt = obj.GetComponent<Text>();
            while (Mathf.Abs(txt.color.a - 1f) > 0.01f)
            {
                txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, Mathf.SmoothDamp(txt.color.a, 1f, ref currentVelocity, fadeInTime));
                yield return null;
            }
            // The loop stops within 0.01 of the target, so alpha is snapped to exactly 1.
            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 1f);
        }
        else
        {
            while (Mathf.Abs(img.color.a - 1f) > 0.01f)
            {
                img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.SmoothDamp(img.color.a, 1f, ref currentVelocity, fadeInTime));
                yield return null;
            }
            img.color = new Color(img.color.r, img.color.g, img.color.b, 1f);
        }
    }

    IEnumerator FadeOut(GameObject obj)
    {
        float currentVelocity = 0f;
        Image img = obj.GetComponent<Image>();
        if (img == null)
        {
            Text txt = obj.GetComponent<Text>();
            while (txt.color.a > 0.01f)
            {
                txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, Mathf.SmoothDamp(txt.color.a, 0f, ref currentVelocity, fadeOutTime));
                yield return null;
            }
            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 0f);
        }
        else
        {
            while (img.color.a > 0.01f)
            {
                img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.SmoothDamp(img.color.a, 0f, ref currentVelocity, fadeOutTime));
                yield return null;
            }
            img.color = new Color(img.color.r, img.color.g, img.color.b, 0f);
        }
        // The object is switched off only after the fade completes, and its parent goes with it.
        obj.SetActive(false);
        obj.transform.parent.gameObject.SetActive(false);
    }
}
