/*
 * Turns an animal hostile toward the player. Each Act compares squared distances: once the player
 * comes within agressiveRadius, the ability switches on, records where that happened, blocks
 * PeacefulAbility, points the path finder at the player and registers with the trigger collider so
 * CheckItem and UncheckItem track the animals in reach. It switches off when the player is farther
 * than letItGoRadius from that recorded point, not from the animal. While it is active with at
 * least one animal in reach, AttackAbility is acted.
 */
using UnityEngine;
using System.Collections.Generic;

public class AgressiveAbility : PassiveAbility {
    public PlayerTriggerCollider triggerCollider;

    private float agressiveRadiusSquared;
    private float letItGoRadiusSquared;
    public Transform player;
    private PeacefulAbility peaceful;
    public PathFindAbility pathFinder;
    private AttackAbility attackAbility;
    public bool activated;

    private Vector3 agressiveStartPos;
    private List<Animal> otherAnimals;

    public float agressiveRadius = 20;
    public float letItGoRadius = 30;

    protected override void Start() {
        base.Start();
        // Squared once, so the per-frame checks can compare sqrMagnitude without a square root; a
        // radius of 20 gives 400.
        agressiveRadiusSquared = agressiveRadius * agressiveRadius;
        letItGoRadiusSquared = letItGoRadius * letItGoRadius;
        otherAnimals = new List<Animal>();
        player = Player.Instance.transform;
        peaceful = GetAbility<PeacefulAbility>();
        pathFinder = GetAbility<PathFindAbility>();
        attackAbility = GetAbility<AttackAbility>();
        pathFinder.needToLookAtTarget = true;
    }

    public override void Act() {
        base.Act();
        if (!activated) {
            var dist = (animal.transform.position - player.position).sqrMagnitude;
            if (dist < agressiveRadiusSquared) {
                activated = true;
                agressiveStartPos = animal.transform.position;
                if (peaceful != null) { peaceful.AddDeactivator(this); }
                pathFinder.target = player;
                triggerCollider.itemCheckers.Add(this);
                // What is already in the reach counts.
                otherAnimals.Clear();
                foreach (GameObject item in triggerCollider.collidedObjects) {
                    if (item != null) { CheckItem(item); }
                }
            }
        } else {
            // Measured from the point of activation, so a chasing animal can follow the player
            // well beyond the release radius as long as the player stays within letItGoRadius of
            // where the chase began.
            var dist = (agressiveStartPos - player.position).sqrMagnitude;
            if (dist > letItGoRadiusSquared) {
                activated = false;
                if (peaceful != null) { peaceful.RemoveDeactivator(this);}
                pathFinder.target = animal.transform;
                triggerCollider.itemCheckers.Remove(this);
            }
        }

        if (activated && otherAnimals.Count > 0) {
            attackAbility.Act();
        }
    }

    

    public override bool CheckItem(GameObject item) {
        Animal iAnimal = item.GetComponent<Animal>();
        if (iAnimal != null) {
            otherAnimals.Add(iAnimal);
        }

        return base.CheckItem(item);
    }

    public override void UncheckItem(GameObject item) {
        Animal iAnimal = item.GetComponent<Animal>();
        if (iAnimal != null) {
            otherAnimals.Remove(iAnimal);
        }
        base.UncheckItem(item);
    }
}
