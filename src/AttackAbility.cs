/*
 * Gives an animal an attack that damages each animal of a different side inside its trigger. For
 * the player, it also shows the last hit enemy's health fraction. Act walks a copy of the
 * trigger's collided objects, and ShowEnemyHealth switches on the enemy bar and sets its fill.
 */
using UnityEngine;

/// <summary>
/// Hits every animal of another side inside the trigger; the player also sees the enemy's health.
/// </summary>
public class AttackAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public float damage = 10;
    public StatBar enemyHealthBar;

    protected override void Start()
    {
        base.Start();
        AddActivator(GetAbility<MoveAbility>());
    }

    public override void Act()
    {
        base.Act();
        animal.animator.SetTrigger("attack");
        foreach (GameObject obj in triggerCollider.collidedObjects.ToArray())
        {
            Animal an = obj != null ? obj.GetComponent<Animal>() : null;
            if (an != null && an.side != animal.side)
            {
                Health health = an.GetAbility<Health>();
                if (health != null)
                {
                    // Damage rises by half a point per level: the player's default 10 at level 2
                    // deals 11.
                    health.ApplyDamage(damage + level * 0.5f, true);
                    if (playerAbility)
                    {
                        ShowEnemyHealth(health.Value / health.maxValue);
                    }
                }
            }
        }
    }

    public void ShowEnemyHealth(float value)
    {
        enemyHealthBar.gameObject.SetActive(true);
        enemyHealthBar.FillAmount = value;
    }
}
