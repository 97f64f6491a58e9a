/*
 * Spins the elf about its z axis by rotationSpeed degrees every frame while rotation is enabled,
 * and lets callers change that speed at once or ease it toward a target with a coroutine. Fall
 * stops the spin, triggers the fall animation and turns on physics simulation. The object destroys
 * itself once no camera renders it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElfController : MonoBehaviour
{
    Rigidbody2D rb2D;
    Animator anim;

    private float rotationSpeed = 1; //how fast elf rotates around the player
    private bool canRotate = true;

    // Use this for initialization
    void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (canRotate)
        {
            RotateElf();
        }
    }

    private void RotateElf()
    {
        // The step is applied per frame rather than per second, so the spin rate grows with frame
        // rate.
        transform.Rotate(new Vector3(0, 0, rotationSpeed));
    }

    public void StartRotation()
    {
        canRotate = true;
    }

    public void StopRotation()
    {
        canRotate = false;
    }

    public void Fall()
    {
        canRotate = false;
        anim.SetTrigger("Fall");
        rb2D.simulated = true;
    }

    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    public void SetSpeed(float speed)
    {
        rotationSpeed = speed;
    }

    public void SetSpeedSmoothly(float targetSpeed, float timeOfTransition)
    {
        StartCoroutine(ChangeSpeedSmoothly(targetSpeed, timeOfTransition));
    }

    public void StopChangingSpeed()
    {
        StopAllCoroutines();
    }

    IEnumerator ChangeSpeedSmoothly(float speed, float time)
    {
        float currentVelocity = 0;
        while (Mathf.Abs(this.rotationSpeed - speed) > 0.05f)
        {
            this.rotationSpeed = Mathf.SmoothDamp(this.rotationSpeed, speed, ref currentVelocity, time);
            yield return null;
        }
    }
}
