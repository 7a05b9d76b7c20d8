/*
 * Lets an animal eat items in its trigger. CheckItem keeps the latest item tagged food, food2,
 * specialFood or water as food and adds it as an activator. When an activator leaves, UncheckItem
 * rescans the trigger's objects and stops at the first one that qualifies. Act, for the player,
 * chooses health and satiety gains by tag and reports one Eat mission step. Special food is moved
 * away and destroyed after one second, ordinary food is handed to its FoodRespawner, and water
 * stays where it is.
 */
using UnityEngine;

public class EatAbility : ActiveAbility 
{
	public PlayerTriggerCollider trigger;
	public GameObject food;
	private Health health;
    private Satiety satiety;
	public int specialFoodReward = 200;
	
	protected override void Start ()
	{
		base.Start();
		health = GetAbility<Health>();
		satiety = GetAbility<Satiety>();

		trigger.itemCheckers.Add (this);
	}
	
	public override void Act ()
	{
		base.Act();

        float addHealth = 0;
        float addSatiety = 0;

		if (food != null)
        {
		    if (playerAbility)
		    {
		        if (food.CompareTag("specialFood"))
		        {
		            addHealth = 25;
                    addSatiety = 25;
		        }
		        // An object has exactly one tag, so at most one of these branches sets the values;
		        // specialFood gives 25 health and 25 satiety.
		        if (food.CompareTag("food")) { addHealth = 10; addSatiety = 00; }
		        if (food.CompareTag("food2")) { addHealth = 20; addSatiety = 00; }
		        if (food.CompareTag("water")) { addHealth = 2; addSatiety = 2; }
                Mission.Progress(TaskType.Eat, 1);
		    }

		    if (food.CompareTag("specialFood")) {
		        food.transform.parent = null;
		        // Vector3.down multiplied by a negative number points up, so the item is lifted
		        // 999999 units above the origin.
		        food.transform.position = Vector3.down * -999999;
                Destroy(food, 1);
		    } else if (food.CompareTag("food") || food.CompareTag("food2")) {
				food.transform.parent = null;
		        food.transform.position = Vector3.down*-999999;
                food.GetComponent<FoodRespawner>().beEaten();
            }
			if (health != null) { health.Value += addHealth; }
            if (satiety != null) { satiety.Value += addSatiety; int addCoin = Random.Range(10, 25); }
        }
    }

    public override bool CheckItem(GameObject item)
	{	
		bool check = false;
		if (item.CompareTag ("food")) {
			AddActivator(item); 
			food = item; 
			check = true;
		} else if (item.CompareTag("specialFood")) {
		    AddActivator(item);
            food = item;
            check = true;
		} else if (item.CompareTag("food2")) {
            AddActivator(item);
            food = item;
            check = true;
        } else if (item.CompareTag("water")) {
            AddActivator(item);
            food = item;
            check = true;
        }

        base.CheckItem(item);

		return check;
	}
	
	public override void UncheckItem(GameObject item)
	{
		if (RemoveActivator(item)) {
			foreach (GameObject obj in trigger.collidedObjects) {
				if (obj != null) {
					if (CheckItem(obj)) break;
				}
				
			}
			
		}
	}
}
