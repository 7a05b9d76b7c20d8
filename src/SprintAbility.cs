/*
 * Sprint toggle. While on, it multiplies move speed by perLevelSpeedMultipliers[level] and drains
 * endurance by enduranceDecrease per second. Disable divides out the factor for the current level.
 */
using UnityEngine;
using UnityEngine.UI;

public class SprintAbility : PassiveAbility
{
	public Button button;
	public float enduranceDecrease = 5;
	public float[] perLevelSpeedMultipliers;

	MoveAbility moveAbility;
	Endurance endurance;
	float startTime;
	// Its own on/off: Ability.active follows the deactivators.
	bool sprinting;

	protected override void Start ()
	{
		base.Start();
		// The ability deactivates itself at start; sprinting is driven by Enable and Disable
		// instead.
		AddDeactivator(this);
		moveAbility = GetAbility<MoveAbility>();
		endurance = GetAbility<Endurance>();
	}

	public void Enable()
	{
		if (!sprinting && endurance.Value > 0)
		{
			sprinting = true;
			moveAbility.speedMultiplyer *= perLevelSpeedMultipliers[level];
		}
	}

	public void Disable()
	{
		if (sprinting)
		{
			moveAbility.speedMultiplyer /= perLevelSpeedMultipliers[level];
			sprinting = false;
		}
	}

	public override void Act()
	{
		base.Act();
		if (sprinting)
		{
			endurance.Value -= enduranceDecrease * refreshTime;
		}

		// Empty endurance disables the button and stops the sprint. At 5 per second, 25 endurance
		// lasts 5 seconds.
		if (endurance.Value <= 0)
		{
			button.interactable = false;
			Disable();
		}
		else
		{
			button.interactable = true;
		}
	}
}
