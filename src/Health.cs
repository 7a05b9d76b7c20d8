/*
 * Hit points for an animal. ApplyDamage lowers Value, and reaching zero calls Die, which plays the
 * death animation and deactivates every other ability on the animal; for the player it also ends
 * the game through GameManager.Lose. Resurrect undoes this by removing the deactivators and
 * refilling to maxValue. Non-player animals look up their hit and death sounds by name when the
 * loaded scene is not index 0. Player hits instead restart a short white screen fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LANRIDOR;

public class Health : StatAbility
{
    Coroutine damageFadeCoroutine;
    GetAllysAbility getAllysAbility;

    AudioSource getHit;
    AudioSource died;

    public float lastDamage;

	PlayerTriggerCollider ptc;
	CapsuleCollider animalCollider;

	protected override void Start()
	{
		base.Start();
		getAllysAbility = GetAbility<GetAllysAbility>();

		ptc = Player.Instance.ptc;
		animalCollider = animal.gameObject.GetComponent<CapsuleCollider>();

		if (Application.loadedLevel != 0 && !playerAbility)
		{
			getHit = GameObject.Find("botGethit").GetComponent<AudioSource>();
			died = GameObject.Find("botdead").GetComponent<AudioSource>();
		}
	}

	public void Resurrect()
	{
		animal.animator.SetBool("dead", false);
		animal.animator.SetTrigger("attack");

		foreach (Ability ability in animal.abilities)
        {
			ability.RemoveDeactivator(this);
        }

		Rigidbody rb = animal.GetComponent<Rigidbody>();
		rb.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		Value = maxValue;
	}

	public bool ApplyDamage(float damage, bool isAttack)
	{
		// An animal at exactly zero ignores further damage and reports no kill.
		if (Value == 0) return false;
		
		if (!playerAbility)
		{
			getHit.Play();
		}

		Value -= damage;
        if (playerAbility)
        {
            // When the player takes attack damage there is a 10% chance that a random ally is
            // killed with 9999 damage; a null pick is skipped.
            if (getAllysAbility != null && isAttack && Random.value < 0.1)
            {
                AllyAbility randomAlly = getAllysAbility.allies.RandomItem();
                if (randomAlly != null)
                {
                    randomAlly.GetAbility<Health>().ApplyDamage(9999, true);
                }
            }
            lastDamage = Time.realtimeSinceStartup;
            // The previous fade is stopped first so that only one coroutine writes the fader
            // colour.
            if(damageFadeCoroutine != null)
                StopCoroutine(damageFadeCoroutine);
			damageFadeCoroutine = StartCoroutine(DamageFadeCoroutine());
        }

        // Returns true only on the hit that kills, so callers can tell a kill from a plain hit.
        if (Value <= 0)
        {
            Die();
            return true;
        }
        return false;
    }

    public void Regen(float regen)
    {
        Value += regen;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Re-enabling a dead animal puts its animator back into the dead state.
        if (Value <= 0)
        {
            animal.animator.SetBool("dead", true);
            animal.animator.SetTrigger("die");
        }
    }

    void Die()
    {
        animal.animator.SetBool("dead", true);
        animal.animator.SetTrigger("die");
        if (!playerAbility)
        {
            died.Play();
        }
        if (!playerAbility)
        {
            animal.gameObject.tag = "specialFood";
			animal.gameObject.layer = 26;
        }
        foreach (Ability ability in animal.abilities)
        {
            if (ability != this)
            {
                ability.AddDeactivator(this);
            }
        }
		Rigidbody rb = animal.GetComponent<Rigidbody>();

		// An exit followed by an enter on the player's trigger collider makes it check the same
		// collider again now that its tag and layer have changed.
		ptc.OnTriggerExit(animalCollider);
		ptc.OnTriggerEnter(animalCollider);

		if (playerAbility)
        {
            GameManager.Instance.Lose();
        }
    }

    IEnumerator DamageFadeCoroutine()
    {
        float startTime = Time.time + 0.3f;
        Color fadeColor = Color.white;
        fadeColor.a = 1;

        // The fade lasts 0.3 seconds of scaled time. Alpha falls linearly from 1, so 0.15 s in
        // gives 0.5, and it is forced to 0 at the end.
        while(startTime > Time.time && fadeColor.a > 0)
        {
            float timeProgress = (Time.time - (startTime - 0.3f)) / 0.3f;
            fadeColor.a = 1 - timeProgress;
            UIController.Instance.damageFader.color = fadeColor;
            yield return 0;
        }
        fadeColor.a = 0;
        UIController.Instance.damageFader.color = fadeColor;
    }
}
