/*
 * Keeps an animal neutral. Start deactivates its aggression; once health drops below the maximum,
 * the animal stops being peaceful, turns aggressive and deactivates this ability.
 */
using UnityEngine;

public class NeutralAbility : PassiveAbility {

    private Health health;
    private PeacefulAbility peacefulAbility;
    private AgressiveAbility agressiveAbility;

    protected override void Start() {
        base.Start();
        health = GetAbility<Health>();
        peacefulAbility = GetAbility<PeacefulAbility>();
        agressiveAbility = GetAbility<AgressiveAbility>();
        agressiveAbility.AddDeactivator(this);
	}

	public override void Act () {
		base.Act();
        if (health.Value < health.maxValue) {
            peacefulAbility.AddDeactivator(this);
            agressiveAbility.RemoveDeactivator(this);
            this.AddDeactivator(this);
        }
	}
}
