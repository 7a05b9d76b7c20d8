/*
 * Cage-opening action. A cage entering the trigger arms the ability and is remembered. Pressing
 * the button marks that cage as opening, disarms the ability and shows a full progress bar with
 * the openProgress icon. When the cage leaves the trigger, its opening flag is cleared.
 */
using UnityEngine;

public class Open : ActiveAbility {
	public PlayerTriggerCollider trigger;

	Cage openingCage;
	public Sprite openProgress;

	// Use this for initialization
	protected override void Start () {
		base.Start();
		trigger.itemCheckers.Add(this);
	}

	public override void Act()
	{
		base.Act();
		openingCage.isOpening = true;
		RemoveActivator(openingCage.gameObject);
		UIController.Instance.progressBar.FillRaw(1.0f);
		UIController.Instance.progressBarIcon.sprite = openProgress;
		UIController.Instance.progressBar.gameObject.SetActive(true);
	}

	public override bool CheckItem(GameObject item)
	{
		if (item.CompareTag("cage"))
		{
			AddActivator(item);
			// Only the latest cage is kept, so a second cage replaces the first.
			openingCage = item.GetComponent<Cage>();
			return true;
		}
		return false;
	}

	public override void UncheckItem(GameObject item)
	{
		base.UncheckItem(item);
		if (item.CompareTag("cage"))
		{
			RemoveActivator(item);
			openingCage.isOpening = false;
			openingCage = null;
		}
	}
}
