/*
 * Eases the BlurOptimized effect on the main camera in and out. BlurOn enables it, steps
 * downsample up to 1 and eases blurSize to 3.5. BlurOff brings both back to 0 and disables the
 * effect once the given time has passed. Each call first stops every coroutine on this component,
 * so a new call takes over from an unfinished one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class BlurController : MonoBehaviour 
{
    /// <summary>
    /// Only the first BlurController to wake takes this slot.
    /// </summary>
    public static BlurController instance;
	private BlurOptimized blur;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}

		// Camera.main must exist and carry BlurOptimized when this wakes.
		blur = Camera.main.gameObject.GetComponent<BlurOptimized>();
	}

    public void BlurOn(float time) 
    {
        // A fade still running, or a pending DisableBlur, would fight this one.
        StopAllCoroutines();
        blur.enabled = true;

        StartCoroutine(ChangeDownsample(1, time));
        StartCoroutine(ChangeSize(3.5f, time));
    }

    public void BlurOff(float time) 
    {
        StopAllCoroutines();
        StartCoroutine(ChangeDownsample(0, time));
        StartCoroutine(ChangeSize(0, time));
        StartCoroutine(DisableBlur(time));
    }

    private IEnumerator ChangeDownsample(int downsample, float time)
    {
        // Moves downsample one unit per step toward the target. Between steps it waits with
        // WaitForSeconds, which runs on scaled time, unlike ChangeSize.
        if (downsample > blur.downsample)
        {
            while (downsample - blur.downsample != 0) 
            {
                blur.downsample += 1;
                yield return new WaitForSeconds(time / Mathf.Abs(downsample - blur.downsample));
            }
        }
        else 
        {
            while (downsample - blur.downsample != 0) 
            {
                blur.downsample -= 1;
                yield return new WaitForSeconds(time / Mathf.Abs(downsample - blur.downsample));
            }
        }
    }

    private IEnumerator ChangeSize(float size, float time) 
    {
        float currentVelocity = 0f;
        // Stops within 0.05 of the target size, since SmoothDamp never lands exactly. Unscaled
        // time, as a pause freezes time right after turning the blur on.
        while (Mathf.Abs(size - blur.blurSize) > 0.05) 
        {
            blur.blurSize = Mathf.SmoothDamp(blur.blurSize, size, ref currentVelocity, time, Mathf.Infinity, Time.unscaledDeltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Same stepping as ChangeDownsample, applied to blurIterations.
    /// </summary>
    private IEnumerator ChangeIterations(int iterations, float time)
    {
        if (iterations > blur.blurIterations)
        {
            while (iterations - blur.blurIterations != 0)
            {
                blur.blurIterations += 1;
                yield return new WaitForSeconds(time / Mathf.Abs (iterations - blur.blurIterations));
            }
        }
        else
        {
            while (iterations - blur.blurIterations != 0)
            {
                blur.blurIterations -= 1;
                yield return new WaitForSeconds(time / Mathf.Abs(iterations - blur.blurIterations));
            }
        }
    }

    private IEnumerator DisableBlur(float time) 
    {
        // Also runs on scaled time, and switches the effect off after time seconds even if the
        // size ease is still going.
        yield return new WaitForSeconds(time);
        blur.enabled = false;
    }
}
