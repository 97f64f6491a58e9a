using UnityEngine;

public class HelicopterController : EnemyController
{
	[Header("Helicopter settings")]
	public float horizontalMoveSpeed;
	public float verticalMoveSpeed;
	/// <summary>
	/// The helicopter moves only leftward toward this offset from the player, never to the right.
	/// </summary>
	public float distToSanta;
	
	//Private vars
	Animator animator;
	private void Awake()
	{
		animator = GetComponent<Animator>();
	}
	
	private void FixedUpdate()
	{
		// isDead keeps the death from running again while health stays at or below zero.
		if(health <= 0 && !isDead)
		{
			// Only a kill whose last hit came from the player object pays an award.
			if(lastHit == PlayerController.instance.gameObject)
			{
				//Award to player
				KillWithAward();
			}
			else
			{
				//Kill the enemy
				KillWithoutAward();
			}
		}
		
		// Chase only in stage 2. A move step is taken only if it fits in the remaining gap, so it
		// never overshoots. For example, speed 5 at 0.02s gives a 0.1 step, and a 0.05 gap is left
		// as it is.
		if(GameController.instance.stage == 2)
		{
			//Position to move to
			Vector3 mPos = transform.position;

			//Target pos
			Vector3 tPos = transform.position;

			//Santa's pos
			Vector3 sPos = PlayerController.instance.transform.position;


			//See if needs to move vertically
			if(sPos.y != tPos.y)
			{
				//Distance to target
				float dist = sPos.y - tPos.y;

				//How far to move
				float amt = Mathf.Sign(dist) * verticalMoveSpeed * Time.fixedDeltaTime;

				//See if the distance remaining is at least the magnitude of the amount
				if(Mathf.Abs(dist) >= Mathf.Abs(amt))
				{
					//Move by amount
					mPos.y += amt;
				}
			}

			//Neeeds to move horizontally
			if(tPos.x > sPos.x + distToSanta)
			{
				//Distance to target
				float dist = (sPos.x + distToSanta) - tPos.x;

				//How far to move
				float amt = Mathf.Sign(dist) * horizontalMoveSpeed * Time.fixedDeltaTime;

				//See if the distance remaining is at least the magnitude of the amount
				if(Mathf.Abs(dist) >= Mathf.Abs(amt))
				{
					//Move by amount
					mPos.x += amt;
				}
			}

			//Actually move any vertical or horizontal distance needed
			transform.position = mPos;
		}
	}
	
	private void KillWithoutAward()
	{
		animator.SetTrigger("Explode");
		isDead = true;
		lastHit = null;
	}
	
	private void KillWithAward()
	{
		animator.SetTrigger("Explode");
		isDead = true;
		lastHit = null;
		Award();
	}
}
