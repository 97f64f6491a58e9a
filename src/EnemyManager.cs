/*
 * Declares only a static instance field; nothing here assigns it.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public static EnemyManager instance;
}
