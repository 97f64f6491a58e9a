/*
 * Shows and hides an alert sign with a sound. AlertOn plays the Else clip and fades the first
 * child's Image in; AlertOff stops the audio and fades the Image out. The J and H keys call them
 * directly. Each call first cancels the other's running fade, so the last call wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Alert : MonoBehaviour 
{
	/// <summary>
	/// The first Alert to wake keeps this slot, and later ones leave it in place.
	/// </summary>
	public static Alert instance;

    public GameObject alertSign;
    public AudioClip Else;
	public float fadeInTime = 0.2f;
	public float fadeOutTime = 0.2f;

	private void Awake()
	{
		if (instance == null) 
		{
			instance = this;
		}

		// Replaces any Inspector value; the first child must carry an Image.
		alertSign = transform.GetChild(0).gameObject;
	}
	
	// Update is called once per frame
	private void Update () 
    {
        if (Input.GetKeyDown(KeyCode.J))
        {
            AlertOn();
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            AlertOff();
        }
	}

    public void AlertOn()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.clip = Else;
        source.Play();

		// A fade-out still running would hide the sign again.
		StopAllCoroutines();
		StartCoroutine(FadeIn(alertSign));
    }

    public void AlertOff()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.Stop();
        source.Pause();

		StopAllCoroutines();
		StartCoroutine(FadeOut(alertSign));
    }

	private IEnumerator FadeIn(GameObject obj)
	{
		obj.SetActive(true);

		Animator anim = obj.GetComponent<Animator>();
		if (anim != null)
			anim.enabled = true;

		Image img = obj.GetComponent<Image>();
		float currentVelocity = 0f;

		// SmoothDamp eases alpha so fadeInTime is roughly the time it takes to arrive; the loop
		// stops within 0.01 and then snaps to exactly 1.
		while (Mathf.Abs(img.color.a - 1) > 0.01f) 
		{
			img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.SmoothDamp(img.color.a, 1, ref currentVelocity, fadeInTime));
			yield return null;
		}

		img.color = new Color(img.color.r, img.color.g, img.color.b, 1);
	}

	private IEnumerator FadeOut(GameObject obj)
	{
		Animator anim = obj.GetComponent<Animator>();
		// The animator is switched off first so it cannot drive the sign while it fades.
		if (anim != null)
			anim.enabled = false;

		Image img = obj.GetComponent<Image>();
		float currentVelocity = 0f;

		while (img.color.a > 0.01f)
		{
			img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.SmoothDamp(img.color.a, 0, ref currentVelocity, fadeOutTime));
			yield return null;
		}

		img.color = new Color(img.color.r, img.color.g, img.color.b, 0);

		// The sign is deactivated only once fully transparent, which is why FadeIn reactivates it.
		obj.SetActive(false);
	}
}
