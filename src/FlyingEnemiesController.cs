/*
 * Spawns timed groups of flying enemies as a singleton that GameDirector starts with Spawn and
 * then polls through isDone. Spawn starts a coroutine that picks a random group index from the
 * difficulty's range and calls SpawnGroup once per frame. SpawnGroup works out the group's total
 * length once and then instantiates each entry's enemies on a delay-plus-interval schedule, placed
 * relative to the camera. When the coroutine's timer passes that length, the group's counters are
 * reset and isFinished is set. Update counts the enemies still alive and raises isDone either at
 * once or only after all of them are destroyed, depending on GameDirector.needClearScreen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlyingEnemiesController : MonoBehaviour {

	public static FlyingEnemiesController instance;
	
	[Header("Spawn")]
	public float currentTimer;
	public float maxTimer;


	public int currentGroup;


	[Header("Enemy groups")]
	public FlyingGroup[] groups;

	[System.Serializable]
	public class FlyingEnemySpawnSettings{
		public bool isCharging;
		public int chargeEvery = 1;
		
		public float enemySpawnDelay;
		public float enemySpawnInterval;
		public int numberOfEnemies;

		public int enemiesSpawned;


		public string spawnName;
		public Vector3 spawnPoint;

		public GameObject prefab;
		public FlyingEnemy.FlyingEnemyBehaviourSettings behaviour;

		public FlyingEnemySpawnSettings(){
			spawnName = "New enemy";
		}
	}

	[System.Serializable]
	public class FlyingGroup{
		public float fixedTimer;
		public float randomTimer;

		public float chargeChance = 0.1f;

		public string groupName;

		public FlyingEnemySpawnSettings[] enemies;

		public FlyingGroup(){
			groupName = "New group";
			enemies = new FlyingEnemySpawnSettings[1];

			enemies[0] = new FlyingEnemySpawnSettings();
		}

		public void RefreshEnemiesSpawned(){
			for(int i = 0; i < enemies.Length; i++){
				enemies[i].enemiesSpawned = 0;
			}
		}
	}

	[Header("Spawn State")]
	public bool isDone;
	
	bool isFinished;
	
	List<GameObject> enemies;
	int currentNumberOfEnemies;

	[System.Serializable]
	public class DifficultyGroup{
		public string name;
		
		[Header("Spawn settings")]
		public int minRange;
		public int maxRange;

		[Header("Stats")]
		public int health;
		public int damage;
		public float award;
	}

	[Header("Difficulty groups")]
	public DifficultyGroup[] difficultyGroups;

	// Use this for initialization
	void Awake(){
		if(instance == null){
			instance = this;
		}
	}

	void Start () {
		enemies = new List<GameObject>();
	}

	/// <summary>
	/// Marking both flags done lets GameDirector.CheckSubWaveState move on even though the spawn
	/// coroutine was stopped mid-group; that group's counters are reset, so it spawns in full when
	/// picked again.
	/// </summary>
	void OnDisable(){
		StopAllCoroutines();
		if(currentGroup > 0)
			groups[currentGroup].RefreshEnemiesSpawned();
		isFinished = true;
		isDone = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Destroyed GameObjects compare equal to null in Unity, so this count covers only enemies
		// still alive.
		currentNumberOfEnemies = 0;

		foreach(GameObject enemy in enemies){
			if(enemy != null){
				currentNumberOfEnemies++;
			}
		}

		// Without clear-screen the controller is done as soon as spawning ends; with it, it also
		// waits until no tracked enemy is left alive.
		if(!GameDirector.instance.needClearScreen){
			if(isFinished){
				isDone = true;
				enemies.Clear();
			}
		} else {
			if(isFinished && currentNumberOfEnemies == 0){
				isDone = true;
				enemies.Clear();
			}
		}
	}

	public void Spawn(int difficulty){
		StartCoroutine(SpawnIt(difficulty));
	}
	
	IEnumerator SpawnIt(int difficulty){
		currentTimer = 0;
		// -1 marks the length as not yet known, so the first SpawnGroup call computes it.
		maxTimer = -1;

		isFinished = false;
		isDone = false;


		// The int overload of Random.Range excludes its upper bound, so the +1 makes maxRange
		// reachable. With minRange 1 and maxRange 3 the result is 1, 2 or 3. A roll of 0 or below
		// skips the loop and finishes with nothing spawned.
		currentGroup = Random.Range(difficultyGroups[difficulty].minRange, difficultyGroups[difficulty].maxRange + 1);


		while(currentGroup > 0){
			SpawnGroup(currentGroup, difficulty);

			// Advances by the frame's time, since the loop yields null once per frame.
			currentTimer += Time.deltaTime;

			// The length is delay + interval × count, while the last enemy appears at delay +
			// interval × (count − 1), so every enemy of the group has spawned before this check
			// passes.
			if(currentTimer > maxTimer){
				groups[currentGroup].RefreshEnemiesSpawned();
				
				currentGroup = -1;
				isFinished = true;
			}

			yield return null;
		}


		isFinished = true;
	}

	void SpawnGroup(int groupNumber, int difficulty){
		if(groups[groupNumber].enemies.Length > 0){
			if(maxTimer == -1){
				for(int i = 0; i < groups[groupNumber].enemies.Length; i++){
					// With delay 1, interval 0.5 and 4 enemies this gives 3 seconds. maxTimer
					// keeps the largest value among the entries.
					float totalTime = groups[groupNumber].enemies[i].enemySpawnDelay + groups[groupNumber].enemies[i].enemySpawnInterval * groups[groupNumber].enemies[i].numberOfEnemies;

					if(maxTimer < totalTime)
						maxTimer = totalTime;
				}
			}

			for(int i = 0; i < groups[groupNumber].enemies.Length; i++){
				// The k-th enemy of an entry (enemiesSpawned = k) spawns once the time since its
				// delay reaches interval × k. With delay 1 and interval 0.5 the enemies appear at
				// 1, 1.5, 2 and 2.5 seconds. At most one enemy per entry spawns each frame.
				if(currentTimer >= groups[groupNumber].enemies[i].enemySpawnDelay
					&& groups[groupNumber].enemies[i].enemiesSpawned < groups[groupNumber].enemies[i].numberOfEnemies
					&& currentTimer - groups[groupNumber].enemies[i].enemySpawnDelay >= groups[groupNumber].enemies[i].enemySpawnInterval * groups[groupNumber].enemies[i].enemiesSpawned
				){
					// spawnPoint is an offset from the camera's x and y, and its own z is kept.
					Vector3 spawnPosition = groups[groupNumber].enemies[i].spawnPoint 
											+ new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);

					GameObject newEnemyGo = Instantiate(groups[groupNumber].enemies[i].prefab, spawnPosition, Quaternion.identity);
					enemies.Add(newEnemyGo);

					FlyingEnemy newEnemy = newEnemyGo.GetComponent<FlyingEnemy>();
					newEnemy.maxHealth = difficultyGroups[difficulty].health;
					newEnemy.health = difficultyGroups[difficulty].health;
					newEnemy.awardForKilling = difficultyGroups[difficulty].award;
					newEnemy.collisionDamage = difficultyGroups[difficulty].damage;

					// A new settings object is built from the entry's behaviour, so the charge
					// flag set below changes only this enemy's copy and not the entry.
					newEnemy.behaviourSettings = new FlyingEnemy.FlyingEnemyBehaviourSettings(groups[groupNumber].enemies[i].behaviour);
					
					// Only entries flagged for charging roll. Each enemy then charges with the
					// group's chargeChance, for example 0.1 gives about one in ten.
					if(groups[groupNumber].enemies[i].isCharging){
						float chargeRoll = Random.Range(0.0f, 1.0f);

						if(chargeRoll < groups[groupNumber].chargeChance){
							newEnemy.behaviourSettings.isCharging = true;
						}
					}

					groups[currentGroup].enemies[i].enemiesSpawned++;
				}
			}
		}
	}
}
