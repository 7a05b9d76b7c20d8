/*
 * Gathers other animals into the player's group. A trigger collider reports objects tagged "ally"
 * through CheckItem and UncheckItem. Each live, non-ally candidate becomes an activator, and the
 * latest one is held in ally, so the ability is on while a candidate is near. Act recruits that
 * candidate, saves the running count in PlayerPrefs and reports mission progress. On start the
 * group is rebuilt: existing children are re-attached and random ally prefabs are spawned to
 * restore the saved count.
 */
using System.Collections.Generic;
using LANRIDOR;
using UnityEngine;

public class GetAllysAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public AllyAbility ally;
    public List<AllyAbility> allies;
    public int alliesCount;
    public int alliesPerLevel = 2;

    private MakeChildAbility makeChildAbility;

    protected override void Start()
    {
        base.Start();
        allies = new List<AllyAbility>();
        // Registers with the trigger collider so this ability receives enter and leave checks.
        triggerCollider.itemCheckers.Add(this);
        makeChildAbility = GetAbility<MakeChildAbility>();
        SpawnAllies();
    }

    void SpawnAllies()
    {
        // A missing key reads as 0, so a first run spawns nobody.
        alliesCount = PlayerPrefs.GetInt("alliesCount");
        // Existing children are gathered only when the animal can make children.
        if (makeChildAbility != null)
        {
            ChildAbility[] childs = FindObjectsOfType<ChildAbility>();
            foreach (var child in childs)
            {
                AllyAbility ally = child.GetAbility<AllyAbility>();
                if (ally != null)
                {
                    ally.SetAlly(animal);
                    allies.Add(ally);
                }
            }
        }

        int childsCount = PlayerPrefs.GetInt("childsCount");
        // Children raise both saved counts in Act, so only the difference is spawned: with 5
        // allies saved, 2 of them children, i runs from 2 to 4 and three prefabs are made.
        for (int i = childsCount; i < alliesCount; i++)
        {
            GameObject anim = Instantiate(GamePrefabs.Instance.allys.RandomItem(), animal.transform.position,
                animal.transform.rotation);
            Animal ally = anim.GetComponent<Animal>();
            AllyAbility allyAbility = ally.GetAbility<AllyAbility>();
            allyAbility.ForceStart();
            allyAbility.SetAlly(animal);
            allies.Add(allyAbility);
        }
    }

    public override void Act()
    {
        base.Act();
        // The cap grows by alliesPerLevel per level on top of two: at level 1 with the default 2,
        // Act refuses once the group holds 4.
        if (allies.Count >= level*alliesPerLevel + 2)
        {
            Debug.Log("Allies overflow");
            GameManager.Instance.ShowInfo("Upgrade your group ability in shop to get more animals!");
            return;
        }
        if (ally != null && !ally.isAlly)
        {
            ally.SetAlly(animal);
            alliesCount++;
            PlayerPrefs.SetInt("alliesCount", alliesCount);
            // Dropping the recruit as activator switches the ability off if it was the only
            // candidate nearby.
            RemoveActivator(ally.animal.gameObject);
            allies.Add(ally);
            GameManager.Instance.ShowInfo("You've got a new animal in your group!");
            // A recruit without ChildAbility counts toward finding a female; a child instead
            // raises and saves the child count and is taken off the grown-child list.
            if (ally.GetAbility<ChildAbility>() == null)
            {
                Mission.Progress(TaskType.FindFemale, 1);
            }
            else
            {
                makeChildAbility.childsCount++;
                PlayerPrefs.SetInt("childsCount", makeChildAbility.childsCount);
                makeChildAbility.RemoveGrownChild(ally.GetAbility<ChildAbility>());

                Mission.Progress(TaskType.GetChildToAGroup, 1000);
            }
        }
    }

    public override bool CheckItem(GameObject item)
    {
        if (item.CompareTag("ally"))
        {
            Animal animal = item.GetComponent<Animal>();
            if (animal != null)
            {
                AllyAbility allyAbility = animal.GetAbility<AllyAbility>();
                // An ally ability whose object is inactive in the hierarchy makes the item
                // rejected outright.
                if (!allyAbility.gameObject.activeInHierarchy)
                {
                    return false;
                }
                ChildAbility childAbility = animal.GetAbility<ChildAbility>();
                Health health = animal.GetAbility<Health>();
                if (!allyAbility.isAlly && health.Value > 0 )
                {
                    if (childAbility == null || !childAbility.gameObject.activeSelf)
                    {
                        AddActivator(item);
                        ally = allyAbility;
                    }
                }
            }
            // True for any ally-tagged object, even one not taken as candidate.
            return true;
        }
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        if (item.CompareTag("ally"))
        {
            RemoveActivator(item);
            ally = null;
            foreach (Object activator in activators)
            {
                // Activators that are not GameObjects are skipped; the first remaining one whose
                // animal is not yet an ally becomes the new candidate.
                GameObject other = activator as GameObject;
                var allyAbility = other != null ? other.GetComponent<Animal>().GetAbility<AllyAbility>() : null;
                if (allyAbility != null && !allyAbility.isAlly)
                {
                    ally = allyAbility;
                    break;
                }
            }
        }
    }
}
