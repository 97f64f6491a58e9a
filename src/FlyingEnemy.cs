using UnityEngine;

/// <summary>
/// Flying enemy spawned by FlyingEnemiesController: it flies its route of points relative to the
/// camera, or, when charging, straight at the player. Touching the player or the shield ends it.
/// </summary>
public class FlyingEnemy : EnemyController {

	[Header("Flying enemy")]
	public int collisionDamage;
	public FlyingEnemyBehaviourSettings behaviourSettings;

	Vector3 velocity;
	int node;

	[System.Serializable]
	public class FlyingEnemyBehaviourSettings{
		public Vector3[] route;
		public float nodeRadius = 0.5f;
		public float speed = 5f;
		public bool isCharging;

		public FlyingEnemyBehaviourSettings(){
			route = new Vector3[1];
		}

		public FlyingEnemyBehaviourSettings(FlyingEnemyBehaviourSettings settings){
			route = settings.route;
			nodeRadius = settings.nodeRadius;
			speed = settings.speed;
			isCharging = settings.isCharging;
		}

		/// <summary>
		/// The change of velocity that turns velocity toward route[node] at speed; position is
		/// relative to the camera. Added to the velocity each step.
		/// </summary>
		public Vector3 ReturnSteering(Vector3 position, int node, Vector3 velocity){
			Vector3 desiredVelocity = (route[node] - position).normalized * speed;
			return desiredVelocity - velocity;
		}
	}

	void FixedUpdate () {
		if(health <= 0 && !isDead){
			if(lastHit == PlayerController.instance.gameObject){
				KillWithAward();
			} else {
				KillWithoutAward();
			}
		}

		if(isDead){
			return;
		}

		Vector3 cameraPosition = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0f);

		if(behaviourSettings.isCharging){
			velocity = (PlayerController.instance.transform.position - transform.position).normalized * behaviourSettings.speed;
		} else {
			velocity += behaviourSettings.ReturnSteering(transform.position - cameraPosition, node, velocity);
		}

		transform.position += velocity * Time.fixedDeltaTime;

		if(!behaviourSettings.isCharging){
			// The next node is taken once inside nodeRadius, wrapping to the first at the end.
			if((transform.position - cameraPosition - behaviourSettings.route[node]).magnitude < behaviourSettings.nodeRadius){
				node++;
			}
			if(node >= behaviourSettings.route.Length){
				node = 0;
			}
		}
	}

	void Update () {
		CheckDispose();
	}

	void OnTriggerEnter2D(Collider2D collision){
		if(isDead){
			return;
		}

		if(collision.gameObject.tag == "Player"){
			collision.gameObject.GetComponent<PlayerController>().Damage(collisionDamage, gameObject);
			KillWithoutAward();
		} else if(collision.gameObject.tag == "Shield"){
			ShieldController shieldController = collision.gameObject.GetComponent<ShieldController>();
			if(!shieldController.isLocked){
				shieldController.DeleteElf();
			}
			KillWithoutAward();
		}
	}

	void KillWithoutAward(){
		isDead = true;
		lastHit = null;
		Destroy(gameObject, deathDealay);
	}

	void KillWithAward(){
		isDead = true;
		lastHit = null;
		Destroy(gameObject, deathDealay);
		Award();
	}
}
