/*
 * Handles breeding and raising young for the player. CheckItem arms the ability at a Home when a
 * free adult ally exists. Act then either places a random ally female in a male home or, at a
 * female home with an egg in the mouth, runs MakeChildCoroutine to spawn one or more children. Fed
 * counts feedings and grows the children in childs after five of them. Grown children's positions
 * are saved under "grownChildsCount" and indexed "grownChild_" keys so that Start can spawn them
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIDOR;

public class MakeChildAbility : ActiveAbility {
	public PlayerTriggerCollider triggerCollider;
	public GameObject effectCamera;
	GameObject hearts;
	public StatBar childsTimerBar;

	GetAllysAbility getAllysAbility;
	MoveAbility moveAbility;
	Transform home;
	home homeScript;
	GrabAbility grab;
	bool isFemale;

	public int childsPerBirth = 1;
	List<ChildAbility> childs;
	int feedTimes = 0;

	/// <summary>
	/// Pairs a grown child with the position saved for it.
	/// </summary>
	public class GrownChild
	{
		public ChildAbility child;
		public Vector3 position;

		public GrownChild(ChildAbility _child, Vector3 _position)
		{
			child = _child;
			position = _position;
		}
	}

	List<GrownChild> grownChilds;
	public int childsCount = 0;

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		childs = new List<ChildAbility>();
		grownChilds = new List<GrownChild>();

		triggerCollider.itemCheckers.Add(this);
		getAllysAbility = GetAbility<GetAllysAbility>();
		moveAbility = GetAbility<MoveAbility>();
		grab = GetAbility<GrabAbility>();

		// Saved young are rebuilt at start: each is spawned, offset randomly in X and Z and
		// force-started. The grown ones are then loaded, and any remaining young are grown up at
		// once by StartGrowUp.
		childsCount = PlayerPrefs.GetInt("childsCount");
		for (int i = 0; i < childsCount; i++)
		{
            ChildAbility child = MakeChild(null);
			child.animal.transform.position = child.animal.transform.position.RandomizeXZ(1);
		}

		foreach (ChildAbility child in childs)
		{
			child.ForceStart();
		}

		LoadGrownsChilds();

		if (childs.Count > 0)
		{
			StartGrowUp();
		}
	}

	public override void Act()
	{
		base.Act();

		Debug.Log(isFemale);

			// A male home (isFemale false, as set by the last CheckItem) takes the branch that
			// moves a random ally into the nest; otherwise an egg held in the mouth starts the
			// birth.
			if (!isFemale && activators[0] as GameObject != null)
		{
			home = (activators[0] as GameObject).transform;
			AllyAbility female = getAllysAbility.allies.RandomItem();
			
			if (homeScript != null)
			{
				homeScript.isFemale = true;
				homeScript.female = female;
				female.GetAbility<FlyAbility>().isInNest = true;
			}
			if (female == null || home == null)
			{
				ClearActivators();
				return;
			}
			female.animal.transform.position = home.position;
			// The female is kept in the nest by deactivating her movement. The hearts particles
			// are kept so that MakeChildCoroutine can destroy them.
			female.animal.GetAbility<MoveAbility>().AddDeactivator(this);

			Mission.Progress(TaskType.MoveFemaleToHome, 1);

			hearts = Instantiate(GamePrefabs.Instance.makeChildParticles, female.animal.transform.position, Quaternion.identity);

			ClearActivators();
		}
		else
		{
			if (grab.foodInMouth != null && grab.foodInMouth.CompareTag("egg"))
			{
				// The female comes from the home script remembered by CheckItem. The egg is
				// destroyed right away, while the coroutine plays out over later frames.
				AllyAbility female = homeScript.female;
				StartCoroutine(MakeChildCoroutine(female));
				Destroy(grab.foodInMouth);
			}
		}
	}

	public override bool CheckItem(GameObject item)
	{
		// Only Home-tagged items are checked, and only while at least one ally exists. The method
		// returns false whether or not it adds the activator.
		if (item.CompareTag("Home") && getAllysAbility.allies.Count > 0)

		{
			bool hasFreeAlly = false;
			homeScript = item.GetComponent<home>();
			
			if (homeScript != null)
			{
				isFemale = homeScript.isFemale;
				Debug.Log(isFemale);
			}
			foreach (AllyAbility ally in getAllysAbility.allies)
			{
				AllyAbility allyAbility = ally.GetAbility<AllyAbility>();
				ChildAbility childAbility = ally.GetAbility<ChildAbility>();

				// An ally counts as free when it has an active AllyAbility and no ChildAbility, so
				// young are never used for breeding.
				if(allyAbility == null || !allyAbility.gameObject.activeSelf || childAbility != null)
				{
					continue;
				}

				hasFreeAlly = true;
				break;
			}
			// A male home arms with any free ally; a female home also needs an egg held in the
			// mouth.
			if (hasFreeAlly)
			{
				if (!isFemale)
				{
					AddActivator(item);
				}
				else
				{
					if (grab.foodInMouth != null && grab.foodInMouth.CompareTag("egg"))
					{
						AddActivator(item);
					}
				}
			}
		}

		return false;
	}

	public void Restart()
    {
		// Only the saved counts are reset. The "grownChild_" position strings remain, but loading
		// reads only as many as the zero count allows.
		PlayerPrefs.SetInt("alliesCount", 0);
		PlayerPrefs.SetInt("childsCount", 0);
		PlayerPrefs.SetInt("grownChildsCount", 0);
	}

	public override void UncheckItem(GameObject item)
	{
		base.UncheckItem(item);

		if (item.CompareTag("Home"))
		{
			RemoveActivator(item);
		}
	}

	IEnumerator MakeChildCoroutine(AllyAbility female)
	{
		// Turns toward the female, freezes the player's movement and hides the button for the
		// whole sequence.
		animal.transform.LookAt(female.transform.position.XZ(animal.transform.position));
		moveAbility.AddDeactivator(this);
		button.gameObject.SetActive(false);

		female.GetAbility<PathFindAbility>().target = animal.transform;
		female.AddDeactivator(this);

		effectCamera.SetActive(true);
		Destroy(hearts);
		// Waits 2 seconds of game time, then fades to black, holds for 4 seconds and fades back
		// before spawning.
		float startTime = Time.time + 2;
		while (startTime > Time.time)
		{
			yield return 0;
		}

		UIController.Instance.FadeTo(Color.black, 1);
		yield return new WaitForSeconds(4);
		UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1);

		// The integer Random.Range excludes its maximum and the loop runs one extra time, so 1 to
		// childsPerBirth young are made.
		int childsCount = UnityEngine.Random.Range(0, childsPerBirth);
		for (int i = 0; i < childsCount + 1; i++)
		{
			MakeChild(female);
		}
		// The mother leaves the ally list and the saved ally count drops by one. Each birth pays
		// 100 money.
		if (female != null)
		{
			getAllysAbility.allies.Remove(female);
			getAllysAbility.alliesCount--;
			PlayerPrefs.SetInt("alliesCount", getAllysAbility.alliesCount);
		}
        GameManager.Instance.AddMoney(100);
		moveAbility.RemoveDeactivator(this);

		// Activators are removed one by one until none remain, leaving the ability unarmed.
		while (activators.Count > 0)
		{
			RemoveActivator(activators[0]);
		}
		effectCamera.SetActive(false);
		childsTimerBar.gameObject.SetActive(true);

		Mission.Progress(TaskType.MakeAChild, 1);
	}

	/// <summary>
	/// Spawns grown children again from their saved position strings, for indexes 0 to count minus
	/// 1, and grows each one up at once.
	/// </summary>
	public void LoadGrownsChilds()
	{
        int count = PlayerPrefs.GetInt("grownChildsCount");
        for (int i = 0; i < count; i++)
		{
			string position = PlayerPrefs.GetString("grownChild_" + i);
			Vector3 pos = VectorExtensions.Vector3FromString(position);
			ChildAbility child = MakeChild(null);
			child.ForceStart();
			child.animal.transform.position = pos;
			GrownChild grownChild = new GrownChild(child, pos);
			grownChilds.Add(grownChild);

			child.GrowUp();
		}
	}

	/// <summary>
	/// Appends the child with its current position, increments the saved count, then rewrites every
	/// position entry so the keys follow list order.
	/// </summary>
	public void AddGrownChild(ChildAbility grownChild)
	{
		int count = PlayerPrefs.GetInt("grownChildsCount");
		GrownChild gChild = new GrownChild(grownChild, grownChild.animal.transform.position);
		grownChilds.Add(gChild);
		PlayerPrefs.SetInt("grownChildsCount", count + 1);
		for (int i=0;i< grownChilds.Count; i++)
        {
			PlayerPrefs.SetString("grownChild_" + i, grownChilds[i].position.ToString());
        }
    }

	/// <summary>
	/// Removing an entry shifts later entries down, so their position strings are rewritten under
	/// the new indexes after the new list size is saved.
	/// </summary>
	public void RemoveGrownChild(ChildAbility grownChild)
    {
        int count = PlayerPrefs.GetInt("grownChildsCount");

		for (int i=0;i< grownChilds.Count; i++)
        {
			if (grownChilds[i].child == grownChild)
			{
				grownChilds.RemoveAt(i);
				count--;
				break;
			}
        }
		PlayerPrefs.SetInt("grownChildsCount", grownChilds.Count);

		for (int i = 0; i < count; i++)
		{
			PlayerPrefs.SetString("grownChild_" + i, grownChilds[i].position.ToString());
		}
	}

    /// <summary>
    /// Spawns a child 0.1 above the player and records it in childs, with the current home, the
    /// mother if one is given and this ability as parent. Each child is also added as a deactivator
    /// of this ability while it is young.
    /// </summary>
    private ChildAbility MakeChild(AllyAbility female)
    {
        GameObject child = Instantiate(GamePrefabs.Instance.childBot, animal.transform.position + 0.1f * Vector3.up, Quaternion.identity);
        Animal childAnimal = child.GetComponent<Animal>();
        ChildAbility childAbility = childAnimal.GetAbility<ChildAbility>();
        childs.Add(childAbility);
        childAbility.home = home;
        if (female != null)
            childAbility.parentFemale = female.animal;
        childAbility.parent = this;
        AddDeactivator(childAbility);
		return childAbility;
	}

	/// <summary>
	/// Each feeding resets every child's birth time. The fifth feeding (feedTimes passes 4) resets
	/// the counter and grows all the children up.
	/// </summary>
	public void Fed()
	{
		feedTimes++;
		foreach (ChildAbility child in childs)
		{
			child.childsBirthTime = Time.time;
		}
		if (feedTimes > 4)
		{
			feedTimes = 0;
			AllGrowUp();
		}
	}

	/// <summary>
	/// Each child is saved as grown. The list is then emptied so that later feedings start a new
	/// brood.
	/// </summary>
	public void AllGrowUp()
	{
		foreach (ChildAbility child in childs)
		{
			child.GrowUp();
			AddGrownChild(child);
		}
		childs.Clear();
		Mission.Progress(TaskType.GrowAChild, 1);
		childsTimerBar.gameObject.SetActive(false);
	}

	/// <summary>
	/// Grows every pending child up and makes it an ally of this animal unless it is already in
	/// grownChilds. No positions are saved here.
	/// </summary>
	public void StartGrowUp()
	{
		foreach (ChildAbility child in childs)
		{
			child.GrowUp();

			AllyAbility allyAbility = child.GetAbility<AllyAbility>();
			if (allyAbility != null)
			{
				allyAbility.ForceStart();
				if (!grownChilds.Exists(o => o.child == child))
				{
					allyAbility.SetAlly(animal);

					getAllysAbility.allies.Add(allyAbility);
				}
			}
		}
		childs.Clear();
		childsTimerBar.gameObject.SetActive(false);
	}

	/// <summary>
	/// Needs at least one child with a parentFemale, since childs[0] is read. The mother is removed
	/// and destroyed, each child is killed with overwhelming damage, and missions are reset.
	/// </summary>
	public void AllDie()
	{
		getAllysAbility.allies.Remove(childs[0].parentFemale.GetAbility<AllyAbility>());
		Destroy(childs[0].parentFemale.gameObject);
		foreach (ChildAbility child in childs)
        {
			child.animal.GetAbility<Health>().ApplyDamage(100000, true);
        }
		childs.Clear();
		GameManager.Instance.ShowInfo("All your childs starved to death.");
		MissionManager.Instance.Reset();
		childsTimerBar.gameObject.SetActive(false);
	}
}
