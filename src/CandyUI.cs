using UnityEngine;
using UnityEngine.UI;

public class CandyUI : MonoBehaviour
{
    public static CandyUI instance;
    public Text text;
    public Image image;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // An owned upgrade shows the bought state from the start.
        if (DataWrapper.Instance.DataContainer.doubleMoney == true)
        {
            Bought();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Bought()
    {
        // Disabling raycasts stops the button taking taps once owned.
        image.raycastTarget = false;
        text.text = "Bought";
    }

}
