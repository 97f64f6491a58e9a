using UnityEngine;

public class GroundEnemyControllers : MonoBehaviour
{
	//This will hold onto the current instance of this class

	public static GroundEnemyControllers instance;
	//Prefabs
	[Header("Prefabs")]
	public GameObject[] groundEnemies;
	/// <summary>
	/// Heavy prefabs are used only while the director's allowTurrets is set.
	/// </summary>
	public GameObject[] groundHeavyEnemies;
	
	//Spawn chance
	[Header("Spawn chance")]
	public float lightBaseSpawnChance; 
	public float heavyBaseSpawnChance; 
	
	//Difficutly settings
	[Header("Difficulty settings")]
	public float lightChancePerLevel; 
	/// <summary>
	/// Chance is base plus difficulty times the per-level rate. For example, 0.2 + 3 * 0.1 = 0.5,
	/// so about half the points spawn. At 0 or below nothing spawns.
	/// </summary>
	public float heavyChancePerLevel; 

	[Header("Difficulty groups")]
	public DifficultyGroup[] difficultyGroups;
	[System.Serializable]
	public class DifficultyGroup
	{
		public string name;
		[Header("Light enemy stats")]
		public int lightHealth;
		public int lightDamage;
		public float lightAward;
		public float lightCooldown;
		public float lightStartCooldown;
		[Header("Heavy enemy stats")]
		public int heavyHealth;
		public int heavyDamage;
		public float heavyAward;
		public float heavyCooldown;
		public float heavyStartCooldown;
	}
	
/// <summary>
/// The first instance is kept; any later one leaves the static reference pointing at the earlier
/// object.
/// </summary>
private void Awake()
 {
 	//If instance has not been assigned anything, assign this as the instance value	
     if(instance == null)
     {
     	instance = this;
     }
 }

	/// <summary>
	/// Spawns only in stage 0. Each point rolls on its own, and an empty point or prefab array
	/// skips that enemy type.
	/// </summary>
	public void GetSpawnPoints(Transform[] enemyPoints, Transform[] turretPoints)
	{
		// This value indexes difficultyGroups directly, so there must be a group for every
		// difficulty level the director can report.
		int difficulty = GameDirector.instance.difficulty;
		if(HyperChase.instance.stage == 0)
		{
			//Regular enemy
			if(enemyPoints.Length > 0 && groundEnemies.Length > 0)
			{
				//Decide chance to spawn
				float spawnChance = lightBaseSpawnChance + GameDirector.instance.difficulty * lightChancePerLevel;
				//For each spawn point, decide if an enemy should spawn
				for(int i = 0; i < enemyPoints.Length; i++)
				{
					//Random value
					float randValue = Random.Range(0f,1f);
					
					//Spawn an enemy if condition is met
					if(randValue < spawnChance)
					{
						//Spawn random enemy
						int randEnemy = Random.Range(0,groundEnemies.Length);
						// The enemy is placed at the point in world space, then parented so it
						// follows that point.
						GameObject enemy = Instantiate(groundEnemies[randEnemy], enemyPoints[i].position, Quaternion.identity);

						//Set its parent to its spawn point
						enemy.transform.parent = enemyPoints[i];

						//Grab its health controller and change its options
						ShootingEnemy sEnemy = enemy.GetComponent<ShootingEnemy>();
						// Each prefab must carry a ShootingEnemy. These values replace whatever
						// the prefab held.
						sEnemy.health = difficultyGroups[difficulty].lightHealth;
						sEnemy.damage = difficultyGroups[difficulty].lightDamage;
						sEnemy.awardForKilling = difficultyGroups[difficulty].lightAward;
						sEnemy.coolDown = difficultyGroups[difficulty].lightCooldown;
						// The timer starts from its own start value, so the first shot can be
						// delayed differently from the later ones.
						sEnemy.timer = difficultyGroups[difficulty].lightStartCooldown;
					}
				}
			}
			//Turret enemy
			if(turretPoints.Length > 0 && groundHeavyEnemies.Length > 0 && GameDirector.instance.allowTurrets)
			{
				//Decide chance to spawn
				float spawnChance = heavyBaseSpawnChance + GameDirector.instance.difficulty * heavyChancePerLevel;
				//For each spawn point, decide if an enemy should spawn
				for(int i = 0; i < turretPoints.Length; i++)
				{
					//Random value
					float randValue = Random.Range(0f,1f);
					
					//Spawn an enemy if condition is met
					if(randValue < spawnChance)
					{
						//Spawn random enemy
						int randEnemy = Random.Range(0,groundHeavyEnemies.Length);
						GameObject enemy = Instantiate(groundHeavyEnemies[randEnemy], turretPoints[i].position, Quaternion.identity);

						//Set its parent to its spawn point
						enemy.transform.parent = turretPoints[i];

						//Grab its health controller and change its options
						TurretController tEnemy = enemy.GetComponent<TurretController>();
						tEnemy.health = difficultyGroups[difficulty].heavyHealth;
						tEnemy.damage = difficultyGroups[difficulty].heavyDamage;
						tEnemy.awardForKilling = difficultyGroups[difficulty].heavyAward;
						tEnemy.coolDown = difficultyGroups[difficulty].heavyCooldown;
						tEnemy.timer = difficultyGroups[difficulty].heavyStartCooldown;
					}
				}
			}
		}
	}
	
	
}
