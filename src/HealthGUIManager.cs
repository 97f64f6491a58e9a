/*
 * Draws a row of heart icons sized to the player's maximum health, then each frame polls the
 * player's current health and passes any change into static fields that HeartController reads.
 * Hearts are spawned once in Start, and health changes are found by comparing successive polls.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealthGUIManager : MonoBehaviour
{

    [HideInInspector]
    public static HealthGUIManager instance;
    public GameObject heartPrefab;
    [HideInInspector]
    public List<GameObject> hearts;
    int currentHealth;
    int previousHealth;
    int displayedHP;

    void Awake()
    {
        if (instance == null) instance = this;
    }

    void Start()
    {
        hearts = new List<GameObject>();
        SpawnHearts();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateHealth();
    }

    void UpdateHealth()
    {
        previousHealth = currentHealth;
        currentHealth = PlayerController.instance.health;
        // currentHealth starts at 0, so on the first frame a health of 3 reads as a rise of 3 and
        // displayedHP goes from 0 to 3.
        if(currentHealth != previousHealth)
        {
            if(previousHealth > currentHealth)
            {
                displayedHP -= Mathf.Abs(previousHealth - currentHealth);
            }
            else
            {
                displayedHP += Mathf.Abs(currentHealth - previousHealth);
            }
            HeartController.prevDisplayedHP = HeartController.displayedHP;
            HeartController.displayedHP = displayedHP;
        }
    }

    void SpawnHearts()
    {
        Vector3 heartPosition = new Vector3(23f, -28f, 0f);
        for (int i = 0; i < PlayerController.instance.maxHealth; i++)
        {
            GameObject heart = Instantiate(heartPrefab, this.transform);
            heart.GetComponent<RectTransform>().localPosition = heartPosition;
            hearts.Add(heart);
            hearts[i].GetComponent<HeartController>().number = i + 1;
            // Each heart sits 32 units right of the previous one, so x runs 23, 55, 87 and on.
            heartPosition = new Vector3(heartPosition.x + 32f, heartPosition.y, heartPosition.z);
        }
    }
}
