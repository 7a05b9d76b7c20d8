/*
 * Makes a bot follow and defend an animal once SetAlly is called. SetAlly removes the bot from
 * BotManager, blocks its PeacefulAbility, sets the given animal's side to Ally and registers with
 * the trigger collider, whose CheckItem calls collect animals in reach with an active
 * AgressiveAbility. Each Act drops dead or destroyed enemies and attacks if any remain. Otherwise
 * a sphere cast looks for living, active aggressive animals and steers toward one, or back to the
 * ally when none is found. On destroy the bot removes itself from the ally's GetAllysAbility list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllyAbility : PassiveAbility {
    public PlayerTriggerCollider triggerCollider;
    public bool isAlly;
    public bool iFuckedWithYou;
    public float allyDefenseRadius;
    public LayerMask allyDefenseMask;
    private PathFindAbility pathFindAbility;
    private PeacefulAbility peacefulAbility;
    private AttackAbility attackAbility;
    private Animal ally;
    private List<AgressiveAbility> enemies;
    private List<GameObject> attackEnemies;

    protected override void Awake() {
        base.Awake();
        enemies = new List<AgressiveAbility>();
        attackEnemies = new List<GameObject>();
    }

    protected override void Start() {
        base.Start();
        pathFindAbility = GetAbility<PathFindAbility>();
        peacefulAbility = GetAbility<PeacefulAbility>();
        attackAbility = GetAbility<AttackAbility>();
    }

    /// <summary>
    /// Runs Start directly, so the ability references used by SetAlly and Act are fetched without
    /// waiting for Unity to call Start.
    /// </summary>
    public void ForceStart() {
        Start();
    }

    public override void Act() {
        base.Act();
        if (!isAlly) { return; }

        // A dead enemy is no longer attacked.
        attackEnemies.RemoveAll(e => e == null || e.GetComponent<Animal>().GetAbility<Health>().Value <= 0);
        if (attackEnemies.Count > 0) {
            attackAbility.Act();
        } else {
            // Stays true while no aggressive animal is among the hits; then the ally is followed.
            bool alone = true;
            RaycastHit[] hits = Physics.SphereCastAll(this.animal.transform.position, allyDefenseRadius, Vector3.up, allyDefenseRadius, allyDefenseMask);
            foreach (RaycastHit hit in hits) {
                Animal animal = hit.collider.GetComponent<Animal>();
                if (animal != null) {
                    AgressiveAbility aggressive = animal.GetAbility<AgressiveAbility>();
                    if (aggressive != null && aggressive.activated && animal.GetAbility<Health>().Value > 0) {
                        // With several matching hits, the last one in the array becomes the
                        // target.
                        pathFindAbility.target = animal.transform;
                        alone = false;
                    }
                }
            }
            if (alone) {
                pathFindAbility.target = this.ally.transform;
            }
        }
    }
    

    public override bool CheckItem(GameObject item) {
        Animal iAnimal = item.GetComponent<Animal>();
        if (iAnimal != null) {
            AgressiveAbility aggressive = iAnimal.GetAbility<AgressiveAbility>();
            if (aggressive != null && aggressive.activated) {
                attackEnemies.Add(item);
            }
        }
        
        return base.CheckItem(item);
    }

    public override void UncheckItem(GameObject item) {
        attackEnemies.Remove(item);
        base.UncheckItem(item);
    }

    public void SetAlly(Animal animal) {
        RemoveDeactivator(this);
        BotManager.Instance.bots.Remove(this.animal as Bot);

        peacefulAbility.AddDeactivator(this);
        isAlly = true;
        ally = animal;
        animal.side = Animal.Side.Ally;
        pathFindAbility.target = ally.transform;
        triggerCollider.itemCheckers.Add(this);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if (ally != null) {
            ally.GetAbility<GetAllysAbility>().allies.Remove(this);
        }
    }
}
