using UnityEngine;

/// <summary>
/// Puts a score popup on the canvas it sits on, where an enemy was killed.
/// </summary>
public class EnemyScoreSpawner : MonoBehaviour {

	public static EnemyScoreSpawner instance;

	[Header("Prefabs")]
	public GameObject scorePrefab;

	void Awake () {
		// The first instance is kept; later ones never replace it.
		if (instance == null) {
			instance = this;
		}
	}

	public void Spawn (Vector3 position, int score) {
		// EnemyScore places, tilts and colours itself in its Start from myPos and score.
		GameObject popup = Instantiate(scorePrefab, position, Quaternion.identity, transform);
		EnemyScore enemyScore = popup.GetComponent<EnemyScore>();
		enemyScore.myPos = position;
		enemyScore.score = score.ToString();
	}
}
