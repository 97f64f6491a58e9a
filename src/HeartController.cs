/*
 * Shows one heart of a hit-point row as full and animated, or empty and still, by comparing its
 * own number with the shared displayedHP value each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartController : MonoBehaviour
{
    /// <summary>
    /// Static, so every heart instance reads this same value, and setting it once updates the whole
    /// row.
    /// </summary>
    public static int displayedHP = 3;

    public static int prevDisplayedHP = 0;

    public int number;

    public Sprite fullHeart;
    public Sprite emptyHeart;

    private Animator anim;
    private Image img;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // The hearts refresh only while displayedHP differs from prevDisplayedHP.
        if (displayedHP != prevDisplayedHP)
        {
            // Example: with displayedHP 2, heart 3 turns empty with its animator off, while hearts
            // 1 and 2 stay full and animated.
            if (number > displayedHP)
            {
                anim.enabled = false;
                img.sprite = emptyHeart;
            }

            if (number <= displayedHP)
            {
                anim.enabled = true;
                img.sprite = fullHeart;
            }
        }
    }
}
