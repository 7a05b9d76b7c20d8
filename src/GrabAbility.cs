/*
 * Picks up and drops objects with the animal's mouth. A trigger collider reports items: objects
 * tagged as food or egg become activators, the first one held as target in food, and nearby active
 * children are collected for feeding. Act toggles between two states. With nothing held, it
 * parents the target to the mouth, disables its capsule collider, freezes its body and blocks
 * attacking. When holding something, it releases the item, restores its physics and rescans the
 * collider's contents for a target. For the player, the button sprite tracks grab, release or
 * feed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GrabAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public Transform mouth;
    public Image buttonImage;
    public Sprite grabSprite;
    public Sprite releaseSprite;
    public Sprite feedSprite;

    private EatAbility eatAbility;
    private AttackAbility attackAbility;
    private GameObject food;
    public GameObject foodInMouth;
    private bool inHome;
    private MakeChildAbility makeChildAbility;
    private List<ChildAbility> childs;

    protected override void Start()
    {
        base.Start();
        eatAbility = GetAbility<EatAbility>();
        attackAbility = GetAbility<AttackAbility>();
        triggerCollider.itemCheckers.Add(this);
        makeChildAbility = GetAbility<MakeChildAbility>();
        if (makeChildAbility != null)
        {
            // childs is created only when the animal can make children; Act and Update check
            // makeChildAbility before reading it.
            childs = new List<ChildAbility>();
        }
    }

    public override void Act()
    {
        base.Act();
        if (foodInMouth == null)
        {
            if (food != null)
            {
                foodInMouth = food;

                // This ability blocks attacking while something is held; Update lifts the block
                // once the item is gone or no longer under the mouth.
                attackAbility.AddDeactivator(this);

                // With its capsule collider off and all motion frozen, the held object stays put
                // at the mouth instead of reacting to physics.
                if (foodInMouth.GetComponentInChildren<CapsuleCollider>())
                {
                    foodInMouth.GetComponentInChildren<CapsuleCollider>().enabled = false;
                }
                if (foodInMouth.GetComponent<Rigidbody>())
                {
                    foodInMouth.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                }

                foodInMouth.transform.parent = mouth;
                foodInMouth.transform.localPosition = Vector3.zero;
                // Fox, Stag and Wolf, with or without the "(Clone)" suffix, are turned 180 degrees
                // around the vertical axis; everything else takes the mouth's rotation.
                if ((foodInMouth.name == "Fox") || (foodInMouth.name == "Fox(Clone)") || (foodInMouth.name == "Stag") ||
                    (foodInMouth.name == "Stag(Clone)") || (foodInMouth.name == "Wolf") || (foodInMouth.name == "Wolf(Clone)"))
                {
                    foodInMouth.transform.localRotation = Quaternion.Euler(0, 180, 0);
                }
                else
                {
                    foodInMouth.transform.localRotation = Quaternion.identity;
                }
                if (playerAbility)
                {
                    buttonImage.sprite = releaseSprite;
                    // When inHome is set, the feed sprite replaces the release sprite.
                    if (inHome)
                    {
                        buttonImage.sprite = feedSprite;
                    }
                }
            }
        }
        else
        {
            if (playerAbility)
            {
                buttonImage.sprite = grabSprite;
                if (makeChildAbility != null && childs.Count>0)
                {
                    //hack for feeding child
                    foodInMouth.transform.position = Vector3.down*9999;
                    // With a child nearby, the item is moved far below the scene rather than
                    // dropped in place, and Fed is called on the child-making ability.
                    makeChildAbility.Fed();
                }
            }

            foodInMouth.transform.parent = null;
            if (foodInMouth.GetComponentInChildren<CapsuleCollider>())
            {
                foodInMouth.GetComponentInChildren<CapsuleCollider>().enabled = true;
                // OnTriggerExit is called directly on the player's trigger collider for the
                // released item, and the collider is then set as a trigger.
                Player.Instance.ptc.OnTriggerExit(foodInMouth.GetComponentInChildren<CapsuleCollider>());
                foodInMouth.GetComponentInChildren<CapsuleCollider>().isTrigger = true;
            }
            if (foodInMouth.GetComponent<Rigidbody>())
            {
                foodInMouth.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            }
            attackAbility.RemoveDeactivator(foodInMouth);
            foodInMouth = null;
            // Stops at the first collided object that CheckItem reports as the current target.
            foreach (GameObject item in triggerCollider.collidedObjects)
            {
                if (CheckItem(item))
                    break;
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        // Also lifts the block when the held item has been reparented away from the mouth.
        if (foodInMouth == null || foodInMouth.transform.parent != mouth)
        {
            attackAbility.RemoveDeactivator(this);
        }
        else if (makeChildAbility != null && childs.Count > 0)
        {
            buttonImage.sprite = feedSprite;
        }
        else
        {
            buttonImage.sprite = releaseSprite;
        }
    }

    public override bool CheckItem(GameObject item)
    {
        // Four tags count as grabbable.
        if (item.CompareTag("food") || item.CompareTag("specialFood") || item.CompareTag("food2") || item.CompareTag("egg"))
        {
            if (food == null)
            {
                food = item;
            }
            if (item.GetComponent<Animal>())
            {
                // Bosses cannot be picked up, nor stay the target.
                if (!item.GetComponent<Animal>().GetAbility<BossAbility>())
                {
                    AddActivator(item);
                }
                else if (food == item)
                {
                    food = null;
                }
            }
            else
            {
                AddActivator(item);
            }
        }
        else if (item.CompareTag("ally"))
        {
            Animal child = item.GetComponent<Animal>();
            if (child != null)
            {
                ChildAbility childAbility = child.GetAbility<ChildAbility>();
                if (childAbility != null && childAbility.gameObject.activeInHierarchy)
                {
                    childs.Add(childAbility);
                }
            }
        }
        // True only for the current target, so the rescans after a drop go on to the next item.
        return food == item;
    }

    public override void UncheckItem(GameObject item)
    {
        if (item.CompareTag("ally"))
        {
            Animal child = item.GetComponent<Animal>();
            if (child != null)
            {
                ChildAbility childAbility = child.GetAbility<ChildAbility>();
                if (childAbility != null)
                {
                    childs.Remove(childAbility);
                }
            }
        }
        // Only a registered activator resets the target; a missing target or one with no collider
        // in its children leaves everything else as is.
        if (RemoveActivator(item))
        {
            if (food == null || food.GetComponentInChildren<Collider>() == null)
                return;
            if (playerAbility)
            {
                buttonImage.sprite = grabSprite;
            }
            food = null;
            // After the target is cleared, the first grabbable object still inside the collider
            // becomes the new one.
            foreach (GameObject o in triggerCollider.collidedObjects)
            {
                if (CheckItem(o))
                    break;
            }
        }
        // With nothing held, attacking is unblocked.
        if (foodInMouth == null)
        {
            attackAbility.RemoveDeactivator(this);
        }
        base.UncheckItem(item);
    }
}
