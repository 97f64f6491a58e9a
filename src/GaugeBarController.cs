/*
 * Draws a quick-time tap gauge and its countdown from the shared HyperChase state every frame, and
 * can roll the main camera briefly. IncreaseTap adds to that state while FillBar and ChangeTimer
 * only read it, so the bar follows any change to the counter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GaugeBarController : MonoBehaviour 
{
    Image bar;
	bool isShaking;
	public Text timer;
	bool activated;
	bool reset = true;

	[Header("Bar")]
	public float increasePerTap = 1.5f;
	public float decreaseMultiplier = 1f;
	

	[Header("Camera Shake")]
	public float shakeDuration = 1f;
	public float shakeMagnitude = 1f;
	

    void Start()
    {	
		bar = GetComponent<Image>();
    }

    void Update()
    {
		FillBar();
		ChangeTimer();
    }

    public void IncreaseTap()
    {
		// Taps add QTEtapPerTap only while the count is under QTEtapMax, so one tap can carry it
		// past the max; the clamp in FillBar then keeps the bar full.
		if (HyperChase.instance.QTEtapNum < HyperChase.instance.QTEtapMax) {
			HyperChase.instance.QTEtapNum += HyperChase.instance.QTEtapPerTap;
		} else if (HyperChase.instance.QTEtapNum > HyperChase.instance.QTEtapMax) {
			bar.fillAmount = HyperChase.instance.QTEtapMax;
		}
    }

	void FillBar() {
		bar.fillAmount = Mathf.Clamp(HyperChase.instance.QTEtapNum / HyperChase.instance.QTEtapMax, 0f, 1f);
	}

	void ChangeTimer() {
		if (HyperChase.instance.QTEtimer <= 0) {
			timer.text = "00:00";
		} else {
			// Rounds to hundredths first: a timer of 3.456 becomes 346, giving 3 seconds and 46
			// hundredths, shown as 3:46.
			var sec = Math.Truncate(Math.Round(HyperChase.instance.QTEtimer * 100) / 100);
			var hundredths = Math.Round(HyperChase.instance.QTEtimer * 100) - sec * 100;
			timer.text = sec.ToString() + ":" + hundredths.ToString();
		}
	}

	public void ShakeCamera() {
		if (!isShaking) {
			StartCoroutine(ShakeIt());
		}
	}

	IEnumerator ShakeIt() {
        isShaking = true;
        float timer = 0;
        float time = 0.1f;
        float range = 2f;
        
        // The elapsed time grows by the fixed step once per rendered frame, so the shake lasts a
        // count of frames, about five with a step of 0.02.
        while (timer < time)
        {
            timer += Time.fixedDeltaTime;

            
            Quaternion current = Camera.main.transform.rotation;
            Vector3 euler = current.eulerAngles;

            euler.z = UnityEngine.Random.Range(-range, range);

            Camera.main.transform.rotation = Quaternion.Euler(euler);

            yield return null;
        }
        // The roll is reset to zero on all axes, not to the rotation held before the shake.
        Camera.main.transform.rotation = Quaternion.Euler(0, 0, 0);
        isShaking = false;
	}

  IEnumerator Shake()
    {
        float elapsed = 0.0f;

        Vector3 originalCamPosition = Camera.main.transform.position;
        Quaternion originalCamRotation = Camera.main.transform.rotation;

        while (elapsed < shakeDuration)
        {

            elapsed += Time.deltaTime;

            float percentComplete = elapsed / shakeDuration;
            // damper stays at 1 for the first three quarters, then falls linearly to 0, e.g. 0.5
            // at 87.5 percent of shakeDuration.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = UnityEngine.Random.value * 2.0f - 1.0f;
            float y = UnityEngine.Random.value * 2.0f - 1.0f;
            x *= shakeMagnitude * damper;
            y *= shakeMagnitude * damper;

			float rotationBlyat = UnityEngine.Random.Range(-1, 1);

            Camera.main.transform.rotation = Quaternion.Euler(0, 0, x);

            yield return null;
        }
        Camera.main.transform.position = originalCamPosition;
        Camera.main.transform.rotation = originalCamRotation;
    }
}
