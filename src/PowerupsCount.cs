/*
 * Writes the player's bomb and shield counts to two text labels each frame. Each shows as a number
 * followed by x, or as max when the count equals a maximum greater than 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpsCount : MonoBehaviour
{
    public Text bombText;
    public Text shieldText;

    public int bombTextNumber;
    public int shieldTextNumber;

    // Update is called once per frame
    void Update()
    {
        bombTextNumber = PlayerController.instance.bombCurrentNumber;
        shieldTextNumber = PlayerController.instance.shieldCurrentNumber;
        // Example: with bombMaxNumber 6 and 6 bombs the label shows max, but with a maximum of 5
        // and 5 bombs it shows 5x.
        if (PlayerController.instance.bombCurrentNumber == PlayerController.instance.bombMaxNumber && PlayerController.instance.bombMaxNumber > 5)
        {
            bombText.text = "max";
        }
        else
        {
            bombText.text = bombTextNumber + "x";
        }

        if (PlayerController.instance.shieldCurrentNumber == PlayerController.instance.shieldMaxNumber && PlayerController.instance.shieldMaxNumber > 5)
        {
            shieldText.text = "max";
        } 
        else
        {
            shieldText.text = shieldTextNumber + "x";
        }
    }
}
