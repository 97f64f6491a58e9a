using UnityEngine;

/// <summary>
/// Sits on a house tile and hands its soldier and turret points to GroundEnemyControllers when the
/// tile starts.
/// </summary>
public class ForegroundSpawnController : MonoBehaviour
{
    [Header("Spawn points")]
    public Transform[] enemyPoints;
    public Transform[] turretPoints;

    void Start()
    {
        GroundEnemyControllers.instance.GetSpawnPoints(enemyPoints, turretPoints);
    }
}
