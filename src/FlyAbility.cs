/*
 * Lets an animal take off and land. Act blocks the ability itself, lifts the body two units, makes
 * its rigidbody kinematic without gravity, and blocks attacking; Land reverses all of it. The move
 * ability is added as activator, so flying is offered while movement is available. Player flight
 * ends once endurance reaches zero. An allied non-player animal outside the nest mirrors the
 * player, taking off when the player's body is kinematic and landing when it is not.
 */
using LANRIDOR;
using UnityEngine;

public class FlyAbility : ActiveAbility
{
    public float jumpHeight = 5f;
    public float jumpLength = 3f;
    public float jumpMultiplier = 1;
    public float[] perLevelMultiplier;

    Rigidbody rb;
    MoveAbility moveAbility;
    AttackAbility attackAbility;
    PathFindAbility pathFindingAbility;
    AllyAbility allyAbility;
    SuperAttackAbility attackSuperAbility;
    Open openAbility;
    public bool isInNest;
    Endurance endurance;
    AudioSource liftUp;

    protected override void Start()
    {
        base.Start();
        if (Application.loadedLevel != 0)
        {
            // Looked up by scene object name, and only outside scene 0; in scene 0, liftUp stays
            // unset.
            liftUp = GameObject.Find("griffin_fly_liftup").GetComponent<AudioSource>();
        }
        endurance = GetAbility<Endurance>();
        moveAbility = GetAbility<MoveAbility>();
        attackAbility = GetAbility<AttackAbility>();
        attackSuperAbility = GetAbility<SuperAttackAbility>();
        pathFindingAbility = GetAbility<PathFindAbility>();
        allyAbility = GetAbility<AllyAbility>();
        openAbility = GetAbility<Open>();
        rb = animal.GetComponent<Rigidbody>();
        AddActivator(moveAbility);
        UpdateLevel();
    }

    public override void Act()
    {
        base.Act();
        // Registering itself as deactivator switches flying off while airborne, so Act cannot
        // repeat until Land removes it.
        AddDeactivator(this);
        Fly();
        liftUp.Play();
    }

    protected override void Update()
    {
        base.Update();
        if (!playerAbility)
        {
            if (!isInNest && allyAbility && allyAbility.isAlly)
            {
                if (Player.Instance.rb.isKinematic)
                {
                    // Checks this animal's own body, so take-off happens once per player flight
                    // rather than every frame.
                    if (!rb.isKinematic)
                        Act();
                }
                else
                {
                    if (rb.isKinematic)
                    {
                        Land();
                    }
                }
            }
        }
        else
        {
            // Forced landing at zero or negative endurance.
            if (endurance.Value <= 0)
            {
                Land();
            }
        }
    }

    public void Fly()
    {
        animal.animator.SetBool("unjump", false);
        animal.animator.SetTrigger("jump");
        // Raises the animal by 2 units, for example from y 0.5 to 2.5, before physics is frozen.
        animal.transform.position = new Vector3(animal.transform.position.x, animal.transform.position.y + 2f, animal.transform.position.z);
        rb.isKinematic = true;
        rb.useGravity = false;
        attackAbility.AddDeactivator(this);
        if (attackSuperAbility)
        {
            attackSuperAbility.AddDeactivator(this);
        }
    }

    public void Land()
    {
        RemoveDeactivator(this);
        if (playerAbility)
        {
            moveAbility.fly.Stop();
        }
        attackAbility.RemoveDeactivator(this);
        // A jump blocks attacking until the landing too.
        foreach (Ability ability in animal.abilities)
        {
            // Every JumpAbility among the animal's abilities is removed as attack deactivator,
            // matching what JumpAbility.Act adds.
            if (ability is JumpAbility) attackAbility.RemoveDeactivator(ability);
        }
        if (attackSuperAbility)
        {
            attackSuperAbility.RemoveDeactivator(this);
        }
        rb.useGravity = true;
        rb.isKinematic = false;
        animal.animator.SetBool("unjump", true);
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        if (playerAbility && perLevelMultiplier != null && perLevelMultiplier.Length > 0)
        {
            // Writes the move ability's multiplier, not this class's own field; level indexes the
            // array directly and must be below its length.
            moveAbility.jumpMultiplier = perLevelMultiplier[level];
        }
    }
}
