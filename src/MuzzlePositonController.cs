/*
 * Moves its first child, the muzzle, to one of two fixed local heights on request, keeping its x
 * and resetting its z to zero.
 */
using UnityEngine;

public class MuzzlePositonController : MonoBehaviour
{
    GameObject muzzle;

    private void Start()
    {
        muzzle = transform.GetChild(0).gameObject;
    }

    public void UpperPosition()
    {
        muzzle.transform.localPosition = new Vector3(muzzle.transform.localPosition.x, -0.035f, 0);
    }
    public void LowerPosition()
    {
        muzzle.transform.localPosition = new Vector3(muzzle.transform.localPosition.x, -0.045f, 0);
    }
}
