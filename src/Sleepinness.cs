/*
 * Tiredness stat that falls by decreaseSpeed per second. At 5 or below it calls ForcedSleep on
 * every tick it stays there. Regen refills it.
 */
using UnityEngine;

public class Sleepinness : StatAbility {

    public float decreaseSpeed = 0.3f;

    SleepAbility sleepAbility;

	protected override void Start()
	{
		base.Start();
		sleepAbility = GetAbility<SleepAbility>();
	}

	public override void Act()
    {
        base.Act();
        Value -= decreaseSpeed * refreshTime;
        if (Value <= 5)
        {
            sleepAbility.ForcedSleep();
        }
    }

    public void Regen(float regen)
    {
        Value += regen;
    }
}
