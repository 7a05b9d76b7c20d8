/*
 * Makes the animal jump: each Act costs 10 endurance, lifts the body two units, makes it kinematic
 * without gravity and blocks attacking. Nothing here undoes these changes; FlyAbility.Land lifts
 * the attack block for every JumpAbility.
 */
using UnityEngine;

public class JumpAbility : ActiveAbility
{
    public float jumpHeight = 5f;
    public float jumpLength = 3f;
    public float jumpMultiplier = 1f;
    public float[] perLevelMultiplier;

    Rigidbody rb;
    MoveAbility moveAbility;
    AttackAbility attackAbility;
    Endurance endurance;

    protected override void Start()
    {
        base.Start();
        endurance = GetAbility<Endurance>();
        moveAbility = GetAbility<MoveAbility>();
        attackAbility = GetAbility<AttackAbility>();
        rb = animal.GetComponent<Rigidbody>();
        // The move ability is added as activator, so jumping is offered while movement is
        // available.
        AddActivator(moveAbility);
        UpdateLevel();
    }

    public override void Act()
    {
        base.Act();
        endurance.Value -= 10;
        animal.transform.position = new Vector3(animal.transform.position.x, animal.transform.position.y + 2f, animal.transform.position.z);
        rb.isKinematic = true;
        rb.useGravity = false;
        attackAbility.AddDeactivator(this);
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        if (playerAbility && perLevelMultiplier != null && perLevelMultiplier.Length > 0)
        {
            // Level indexes the array directly, so it must be below its length.
            jumpMultiplier = perLevelMultiplier[level];
        }
    }
}
