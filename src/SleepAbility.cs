/*
 * Sleep action. Entering a Home arms the button, and Act sleeps with a large sleepiness refill.
 * ForcedSleep, called by Sleepinness when it runs low, lands a flying animal and sleeps with
 * forcedSleepRegen. The coroutine disables the animal's other active ability objects, fades out
 * and pauses the game. On waking it restores sleepiness, half of max health and the disabled
 * abilities.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SleepAbility : ActiveAbility
{
	public Sprite sleepSprite;
	public PlayerTriggerCollider triggerCollider;

	Sleepinness sleepiness;
	FlyAbility flyAbility;
	Health health;

	List<Ability> disabledAbilities;
    GameObject home;

	public float sleepTime = 5;
	public float forcedSleepRegen = 30;

	protected override void Start()
	{
		base.Start();
		health = GetAbility<Health>();
		flyAbility = GetAbility<FlyAbility>();
		sleepiness = GetAbility<Sleepinness>();
		triggerCollider.itemCheckers.Add(this);
		gameObject.SetActive(false);
	}

	public override void Act()
	{
		base.Act();
		StartCoroutine(SleepCoroutine(10000));
	}

	public override bool CheckItem(GameObject item)
	{
		if (item.CompareTag("Home"))
		{
			AddActivator(item);
			return true;
		}
		return false;
	}

	public override void UncheckItem(GameObject item)
	{
		if (item.CompareTag("Home"))
		{
			RemoveActivator(item);
		}
	}

	public void ForcedSleep()
	{
		// Adds itself as an activator so the ability counts as armed during forced sleep; the
		// coroutine removes it at the end.
		AddActivator(this);
		if (animal.GetComponent<Rigidbody>().isKinematic)
		{
			flyAbility.Land();
		}
		StartCoroutine(SleepCoroutine(forcedSleepRegen));
	}

	IEnumerator SleepCoroutine(float sleepinnessRegen)
	{
		button.gameObject.SetActive(false);
		// Only abilities that were active are remembered, so ones already off stay off on waking.
		disabledAbilities = new List<Ability>();
		foreach (Ability ability in animal.abilities)
		{
			if (ability != this && ability.gameObject.activeSelf)
			{
				disabledAbilities.Add(ability);
				ability.gameObject.SetActive(false);
			}
		}
		UIController.Instance.FadeTo(Color.black, 1);
		yield return new WaitForSeconds(1.5f);
		// Game time is frozen here, so the 6-second wait below uses realtimeSinceStartup rather
		// than scaled time.
		Time.timeScale = 0;
		UIController.Instance.ShowProgressBar(sleepSprite, 0, 1, 5, true);
		float startTime = Time.realtimeSinceStartup;
		while (startTime + 6 > Time.realtimeSinceStartup)
		{
			yield return 0;
		}
		Time.timeScale = 1;
		UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1);
		sleepiness.Regen(sleepinnessRegen);
		health.Value += health.maxValue / 2;
		foreach (Ability ability in disabledAbilities)
		{
			ability.gameObject.SetActive(true);
		}
		RemoveActivator(this);
	}
}
