/*
 * Heavy attack that costs enduranceCost endurance. Outside scene index 0 it is armed whenever the
 * attack ability's object is active in the hierarchy. Act damages every animal of another side
 * inside the trigger collider.
 */
using UnityEngine;

public class SuperAttackAbility : ActiveAbility {
	public PlayerTriggerCollider triggerCollider;

	AttackAbility attackAbility;
	Endurance endurance;
	AudioSource superAttackSound;
	public float enduranceCost = 25;

	// Use this for initialization
	protected override void Start () {
        base.Start();
        attackAbility = GetAbility<AttackAbility>();
        endurance = GetAbility<Endurance>();
		if (Application.loadedLevel != 0)
		{
			superAttackSound = GameObject.Find("Eagle_super_attack").GetComponent<AudioSource>();
		}
	}

	protected override void Update()
	{
		base.Update();
		if (Application.loadedLevel != 0)
		{
			// Checked every frame so that the button follows the attack ability as its object is
			// enabled or disabled, as sleeping does to other abilities.
			if (attackAbility.gameObject.activeInHierarchy)
			{
				AddActivator(this);
			}
			else
			{
				RemoveActivator(this);
			}
		}
	}

	public override void Act()
	{
		base.Act();
        // With less endurance than the cost, nothing happens.
        if (endurance.Value >= enduranceCost)
        {
            endurance.Value -= enduranceCost;
            animal.animator.SetTrigger("specialAttack");
            superAttackSound.Play();
            animal.animator.SetTrigger("attack");
            for (int i = 0; i < triggerCollider.collidedObjects.Count; i++)
            {
                GameObject obj = triggerCollider.collidedObjects[i];
                if (obj == null)
                {
                    // A destroyed entry is skipped.
                    continue;
                }
                Animal an = obj.GetComponent<Animal>();
                if (an != null && an.side != animal.side)
                {
                    Health health = an.GetAbility<Health>();
                    if (health != null)
                    {
                        // Damage is 2.5 times the normal attack plus 0.5 per level; base 10 at
                        // level 2 gives 26.
                        health.ApplyDamage(attackAbility.damage * 2.5f + level * 0.5f, true);
                        if (playerAbility)
                        {
                            // The player is shown the target's remaining health as a fraction of
                            // its maximum.
                            attackAbility.ShowEnemyHealth(health.Value / health.maxValue);
                        }
                    }
                }
            }
        }
	}
}
