/*
 * One of the two end machines of a barrier: it starts with the barrier's health and hands its own
 * death to the barrier.
 */
using UnityEngine;

public class BarrierMachineController : EnemyController
{
    public BarrierController barrier;
    Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();

        if (barrier != null)
            health = barrier.health;
    }

    void Update()
    {
        if(health <= 0)
        {
            // Repeats every frame while dead; BarrierController's isDead flag ignores repeat
            // calls.
            barrier.MachineDestroyed(lastHit);
        }
    }

    public void Explode()
    {
        animator.SetTrigger("Explode");
    }
}
