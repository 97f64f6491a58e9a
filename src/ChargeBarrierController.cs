/*
 * A barrier whose laser slides up and down relative to the barrier, on its own sine wave driven by
 * the shared t.
 */
using UnityEngine;

public class ChargeBarrierController : BarrierController
{
    [Header("Charge")]
    public float chargePosY;
    public float chargeSin;
    public float chargeY;
    public float chargeAmplitude = .46f;
    public float chargeFrequence = 1;

    private void Awake()
    {
        // Records the laser's starting local height as the centre of its oscillation.
        chargePosY = laser.transform.localPosition.y;
        posY = transform.position.y;
    }

    public override void Logic()
    {
        if (laser != null)
        {
            chargeSin = chargeAmplitude * Mathf.Sin(chargeFrequence * t);
            // With the defaults, t = π/2 gives chargePosY + 0.46 and t = 3π/2 gives chargePosY -
            // 0.46.
            chargeY = chargePosY + chargeSin;
            Vector3 pos = laser.transform.localPosition;
            pos.y = chargeY;
            laser.transform.localPosition = pos;
        }
    }
}
