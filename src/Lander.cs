/*
 * Calls the fly ability's Land each time a trigger is entered.
 */
using UnityEngine;

public class Lander : PassiveAbility {
    FlyAbility flyAbility;
    protected override void Start () {
        base.Start();
        flyAbility = GetAbility<FlyAbility>();
	}

    void OnTriggerEnter()
    {
        flyAbility.Land();

    }
}
