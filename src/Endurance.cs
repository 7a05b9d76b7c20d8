/*
 * Stamina stat that refills on each Act tick at regenRate per second, scaled by refreshTime.
 * Forward/back input from MoveAbility slows or stops the refill, and so does a kinematic body.
 * Falling low halves the move speed multiplier and recovering doubles it back, so the two
 * callbacks work as a pair.
 */
using UnityEngine;

public class Endurance : StatAbility
{
    public float regenRate = 10;

    MoveAbility moveAbility;
    AttackAbility attackAbility;
    Rigidbody rb;

	protected override void Start()
	{
		moveAbility = GetAbility<MoveAbility>();
        attackAbility = GetAbility<AttackAbility>();
        rb = animal.GetComponent<Rigidbody>();
		base.Start();
    }

    public override void Act()
    {
        base.Act();
        float regen = regenRate;
        // Only the forward/back axis counts: |y| above 0.5 stops regen and any smaller nonzero
        // input halves it. For example, y = 0.3 with regenRate 10 gives 5 per second.
        float moveInputMag = Mathf.Abs(moveAbility.moveDirection.y);
        if (moveInputMag > 0)
        {
            if (moveInputMag > 0.5f)
            {
                regen = 0;
            }
            else
            {
                regen /= 2;
            }
        }
        else if (rb.isKinematic)
        {
            regen = 0;
        }
		Value += regen * refreshTime;
    }

	public void Change(float change)
	{
		Value += change;
	}

    protected override void OnLowValue()
    {
        base.OnLowValue();
        moveAbility.speedMultiplyer *= 0.5f;
	}

	protected override void OnNormalValue()
    {
        base.OnNormalValue();
        if(moveAbility != null)
        moveAbility.speedMultiplyer *= 2f;
    }
}
