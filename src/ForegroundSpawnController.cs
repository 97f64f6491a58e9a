using UnityEngine;

/// <summary>
/// Has no members.
/// </summary>
public class ForegroundSpawnController : MonoBehaviour
{
}
