/*
 * Drives a barrier made of two machines and a laser. Each frame it bobs on a sine wave while
 * drifting left, runs the Logic hook that subclasses override, and is removed once off-screen. A
 * machine whose health reaches zero calls MachineDestroyed, which blows up the whole set once.
 */
using UnityEngine;

public class BarrierController : EnemyController
{
    [Header("References")]
    public BarrierMachineController topMachine;
    public BarrierMachineController bottomMachine;
    public LaserController laser;

    [Header("Damage")]
    public int laserDamage;

    [Header("Movement")]
    public float amplitude;
    public float frequence;
    public float horizontalSpeed;
    public float t;
    public float posY;

    private void Awake()
    {
        // Bob centre; subclasses with their own Awake set it themselves.
        posY = transform.position.y;
    }

    void Update()
    {
        Movement();
        Logic();
        CheckDispose();
    }

    public virtual void GiveStats()
    {
        // Pushes the barrier's health into each machine and its laser damage into the laser,
        // skipping any reference left unassigned.
        if (topMachine != null)
            topMachine.health = health;

        if (bottomMachine != null)
            bottomMachine.health = health;

        if (laser != null)
        {
            laser.damage = laserDamage;
        }
    }

    public virtual void Movement()
    {
        Vector3 pos = transform.position;

        //up&down
        pos.y = posY + amplitude * Mathf.Sin(frequence * t);

        // t is advanced after use, so a subclass's Logic, which runs after Movement in Update,
        // already sees the new t.
        t += Time.deltaTime;

        //left
        pos.x -= horizontalSpeed * Time.deltaTime;

        transform.position = pos;
    }

    //Overridden by barriers with extra behaviour
    public virtual void Logic()
    {
    }

    public void MachineDestroyed(GameObject lastHit)
    {
        // Both machines call this every frame while their health is at or below zero, so this flag
        // keeps the teardown and the award to a single run.
        if (isDead == false)
        {
            topMachine.Explode();
            bottomMachine.Explode();
            Destroy(laser.gameObject);
            isDead = true;

            // The score goes only when the player's own object dealt the last hit; a hit from a
            // laser does not count.
            if (lastHit == PlayerController.instance.gameObject)
            {
                KillWithAward();
            }
            else
            {
                KillWithoutAward();
            }
            // The barrier object is destroyed 0.8 seconds after the machines' Explode triggers are
            // set.
            Destroy(gameObject, 0.8f);
        }
    }

    private void KillWithoutAward()
    {
        lastHit = null;
    }

    void KillWithAward()
    {
        lastHit = null;
        Award();
    }
}
