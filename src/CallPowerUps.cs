/*
 * Forwards bomb and shield requests to the player, and does nothing while no PlayerController
 * instance exists.
 */
using UnityEngine;

public class CallPowerUps : MonoBehaviour 
{
    public CallPowerUps() 
    {
	}

    public void Bomb()
    {
        if (PlayerController.instance != null) 
        {
            PlayerController.instance.UseBomb();
        }
    }

    public void Shield()
    {
        if (PlayerController.instance != null)
        {
            PlayerController.instance.ShieldOn();
        }
    }
}
