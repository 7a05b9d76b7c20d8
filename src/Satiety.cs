/*
 * Hunger stat that drains by lowingSpeed per second. While it is exactly empty, it damages Health
 * by damageSpeed per second, and this damage is not counted as an attack.
 */
using UnityEngine;

public class Satiety : StatAbility {

    public float lowingSpeed = 0.5f;
    public float damageSpeed = 1;

    Health health;

	protected override void Start()
	{
		base.Start();
		health = GetAbility<Health>();
	}

	public override void Act()
    {
        base.Act();
        Value -= lowingSpeed * refreshTime;
        if (Value == 0)
        {
            health.ApplyDamage(damageSpeed * refreshTime, false);
        }
    }
}
