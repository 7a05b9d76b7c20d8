/*
 * Builds the Menu and Game scenes in code by creating GameObjects, adding components and filling
 * their public fields, and records in bars and holds what Commands needs to print and hold.
 * Register must run before any scene loads: it sets layer collisions and registers BuildMenu and
 * BuildGame with Host by name. BuildGame combines the small helpers (Make, MakeButton, MakeBar,
 * AddAbility and the ability builders) to build the player first, then the screen, shops,
 * missions, prefabs and the world. Prefabs are objects built the same way and handed to
 * Host.MakePrefab.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Menu and Game scenes as Unity would load them, with the values a designer would set in
/// the inspector. No game logic lives here.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Passed to GameManager.OpenGameURL by the pause panel's Page button.
	/// </summary>
	public const string GamePage = "https://example.com/griffin";

	// What the host needs beside the scene: the bars it prints and the buttons held down.
	public static readonly Dictionary<string, StatBar> bars = new Dictionary<string, StatBar>();
	/// <summary>
	/// Keyed by button name; the action gets true on hold and false on release. BuildGame fills in
	/// only Sprint.
	/// </summary>
	public static readonly Dictionary<string, Action<bool>> holds = new Dictionary<string, Action<bool>>();

	/// <summary>
	/// The first layer holds the feet triggers that Lander makes; BuildGame puts the Ground object
	/// on the second.
	/// </summary>
	const int LanderLayer = 8, GroundLayer = 9;

	/// <summary>
	/// Must run before Commands.Load("Game"), as Program does, because Host finds the scenes by
	/// name.
	/// </summary>
	public static void Register()
	{
		// Feet touch only the ground.
		for (int layer = 0; layer < 32; layer++)
			if (layer != GroundLayer) Physics.IgnoreLayerCollision(LanderLayer, layer);
		// These names are the ones that Commands.Load and the load command pass.
		Host.RegisterScene("Menu", BuildMenu);
		Host.RegisterScene("Game", BuildGame);
	}

	/// <summary>
	/// The parent is set before localPosition, so the position is relative to the parent, or to the
	/// world when parent is null.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3), string tag = "Untagged")
	{
		GameObject go = new GameObject(name) { tag = tag };
		go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	static Text Label(string name, Transform parent, string text = "")
	{
		Text label = Make(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// A null click leaves the button without listeners, as Sprint's is; cooldown adds a child
	/// named Cooldown with a btnCd.
	/// </summary>
	static Button MakeButton(string name, Transform parent, UnityEngine.Events.UnityAction click, bool cooldown = false)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		if (click != null) button.onClick.AddListener(click);
		if (cooldown) Make("Cooldown", go.transform).AddComponent<btnCd>();
		return button;
	}

	/// <summary>
	/// Registers the bar under its name for Show, and a later bar with the same name replaces the
	/// entry; a bar made inactive is left out of Show until something activates it.
	/// </summary>
	static StatBar MakeBar(string name, Transform parent, bool active = true)
	{
		GameObject go = Make(name, parent);
		StatBar bar = go.AddComponent<StatBar>();
		bar.image = go.AddComponent<Image>();
		bars[name] = bar;
		go.SetActive(active);
		return bar;
	}

	/// <summary>
	/// Static scenery: a MeshCollider of the given size and a material named like the object.
	/// </summary>
	static GameObject Solid(string name, Vector3 position, Vector3 size, string tag)
	{
		GameObject go = Make(name, null, position, tag);
		go.AddComponent<MeshCollider>().size = size;
		go.AddComponent<MeshRenderer>().material = new Material(name);
		return go;
	}

	/// <summary>
	/// Each ability sits on its own child object named after its type, e.g. a child called Health.
	/// </summary>
	static T AddAbility<T>(GameObject animal) where T : Ability
	{
		return Make(typeof(T).Name, animal.transform).AddComponent<T>();
	}

	/// <summary>
	/// Sets the passive ability to refresh by TimedDelay with the given refreshTime, e.g.
	/// Timed&lt;AgressiveAbility&gt;(bot, 1).
	/// </summary>
	static T Timed<T>(GameObject animal, float refreshTime) where T : PassiveAbility
	{
		T ability = AddAbility<T>(animal);
		ability.type = PassiveAbility.RefreshType.TimedDelay;
		ability.refreshTime = refreshTime;
		return ability;
	}

	/// <summary>
	/// The HUD button takes the given name, calls the ability's Act on click and gets a cooldown
	/// child.
	/// </summary>
	static T Active<T>(GameObject animal, Transform hud, string button) where T : ActiveAbility
	{
		T ability = AddAbility<T>(animal);
		ability.button = MakeButton(button, hud, ability.Act, true);
		return ability;
	}

	/// <summary>
	/// Reflection reaches public and non-public instance fields alike; for a name with no such
	/// field GetField returns null, and the SetValue call then throws.
	/// </summary>
	static void SetField(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	/// <summary>
	/// A trigger sphere on a child named Reach, centred one unit up; abilities read what is inside
	/// it through the returned PlayerTriggerCollider.
	/// </summary>
	static PlayerTriggerCollider Reach(GameObject animal, float radius)
	{
		GameObject go = Make("Reach", animal.transform);
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = radius;
		sphere.center = Vector3.up;
		return go.AddComponent<PlayerTriggerCollider>();
	}

	/// <summary>
	/// The feet are a 0.2-radius trigger on the Lander layer, which after Register collides only
	/// with the Ground layer; RefreshType None is set for this ability.
	/// </summary>
	static void Lander(GameObject animal)
	{
		Lander lander = AddAbility<Lander>(animal);
		lander.type = PassiveAbility.RefreshType.None;
		lander.gameObject.layer = LanderLayer;
		SphereCollider feet = lander.gameObject.AddComponent<SphereCollider>();
		feet.isTrigger = true;
		feet.radius = 0.2f;
	}

	// An animal's body: the script, a Rigidbody, a trigger capsule and an animator.
	static T Body<T>(string name, Animal.Side side, string tag = "Untagged") where T : Animal
	{
		GameObject go = Make(name, null, Vector3.zero, tag);
		T animal = go.AddComponent<T>();
		animal.side = side;
		// All three rotation axes are frozen, so physics moves the body without turning it.
		go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
		capsule.center = Vector3.up;
		// The capsule is a trigger here; BuildGame makes it solid for the player only.
		capsule.isTrigger = true;
		go.AddComponent<Animator>();
		// The Model child carries the body's only MeshRenderer, which CustomizeAbillity.startModel
		// later picks up through GetComponentInChildren.
		Make("Model", go.transform).AddComponent<MeshRenderer>().material = new Material(name);
		return animal;
	}

	/// <summary>
	/// max is the starting maximum and the rest become perLevelStats: Stat(health, bar, 100, 100,
	/// 130, 160, 200) gives max 100 and four per-level values, while Satiety passes none and gets
	/// an empty array.
	/// </summary>
	static void Stat(StatAbility stat, StatBar bar, float max, params int[] perLevel)
	{
		stat.statBar = bar;
		stat.maxValue = max;
		stat.perLevelStats = perLevel;
	}

	/// <summary>
	/// boss sets damage 10 in place of 5 and adds BossAbility, and neutral adds PeacefulAbility and
	/// NeutralAbility. The Bear, for example, is an enemy with 120 health and damage 10. The built
	/// object becomes the prefab that Host.MakePrefab returns.
	/// </summary>
	static GameObject BotPrefab(string name, Animal.Side side, float health, bool neutral, bool boss)
	{
		Bot bot = Body<Bot>(name, side);
		bot.mustLookOnTarget = true;
		// The one 1.2-radius reach trigger is shared by the attack and the aggression abilities.
		PlayerTriggerCollider reach = Reach(bot.gameObject, 1.2f);
		AddAbility<Health>(bot.gameObject).maxValue = health;
		AddAbility<MoveAbility>(bot.gameObject).moveSpeed = 3;
		AddAbility<PathFindAbility>(bot.gameObject);
		AttackAbility attack = AddAbility<AttackAbility>(bot.gameObject);
		attack.triggerCollider = reach;
		attack.damage = boss ? 10 : 5;
		AgressiveAbility agressive = Timed<AgressiveAbility>(bot.gameObject, 1);
		agressive.triggerCollider = reach;
		agressive.agressiveRadius = 8;
		agressive.letItGoRadius = 16;
		if (neutral)
		{
			Timed<PeacefulAbility>(bot.gameObject, 4);
			AddAbility<NeutralAbility>(bot.gameObject);
		}
		if (boss) AddAbility<BossAbility>(bot.gameObject).type = PassiveAbility.RefreshType.None;
		return Host.MakePrefab(bot.gameObject);
	}

	// The animals of the player's side: allies and the young.
	static Bot AllyBody(string name, float health, float speed, float reach, float standPossibility)
	{
		Bot ally = Body<Bot>(name, Animal.Side.Ally, "ally");
		PlayerTriggerCollider trigger = Reach(ally.gameObject, reach);
		AddAbility<Health>(ally.gameObject).maxValue = health;
		AddAbility<MoveAbility>(ally.gameObject).moveSpeed = speed;
		AddAbility<PathFindAbility>(ally.gameObject).reachDistance = reach;
		Timed<PeacefulAbility>(ally.gameObject, 4).standPossibility = standPossibility;
		AllyAbility allyAbility = Timed<AllyAbility>(ally.gameObject, 0.5f);
		allyAbility.triggerCollider = trigger;
		allyAbility.allyDefenseRadius = 10;
		// ~0 sets every bit of the mask, covering all 32 layers.
		allyAbility.allyDefenseMask = ~0;
		AttackAbility attack = AddAbility<AttackAbility>(ally.gameObject);
		attack.triggerCollider = trigger;
		attack.damage = 8;
		return ally;
	}

	static void BuildGame()
	{
		// Cleared so that a rebuilt Game scene holds only its own bars and actions, not those of
		// an earlier build.
		bars.Clear();
		holds.Clear();
		RenderSettings.skybox = new Material("Skybox");
		Make("DayAndNight").AddComponent<DayAndNight>();
		foreach (string sound in new[] { "botGethit", "botdead", "griffin_fly_2", "griffin_fly_liftup", "Eagle_super_attack" })
			Make(sound).AddComponent<AudioSource>();
		// The ground is 400 by 400 and 1 thick, with its top at y 0, on the layer the feet collide
		// with.
		Solid("Ground", new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400), "Ground").layer = GroundLayer;
		Transform marks = Make("MapMarks").transform;
		// The player wakes before the screen, whose shop switches abilities off.
		Player player = Body<Player>("Player", Animal.Side.Ally, "Player");
		Transform canvas = Make("Canvas").transform;
		Transform hud = Make("HUD", canvas).transform;
		GameObject p = player.gameObject;
		// Only the player's capsule is solid; Body made it a trigger.
		p.GetComponent<CapsuleCollider>().isTrigger = false;
		player.rb = p.GetComponent<Rigidbody>();
		// This one 2-unit reach trigger serves sleep, eat, grab, attack, super attack, group,
		// child making and opening.
		player.ptc = Reach(p, 2);
		PlayerTriggerCollider ptc = player.ptc;
		GameObject mark = Make("PlayerMark", marks);
		mark.AddComponent<MeshRenderer>().material = new Material("PlayerMark");
		// Set through reflection, which reaches the field even when it is not public.
		SetField(player, "mapMark", mark);
		AddAbility<MoveAbility>(p).moveSpeed = 5;
		SprintAbility sprint = AddAbility<SprintAbility>(p);
		sprint.disableAbilityItself = false;
		sprint.button = MakeButton("Sprint", hud, null);
		sprint.perLevelSpeedMultipliers = new[] { 2f, 2.5f, 3f };
		// The Sprint button has no click listener, so tapping it does nothing; hold and release
		// switch sprint through this action.
		holds["Sprint"] = down => { if (down) sprint.Enable(); else sprint.Disable(); };
		JumpAbility jump = Active<JumpAbility>(p, hud, "Jump");
		Active<FlyAbility>(p, hud, "Fly").disableAbilityItself = false;
		Lander(p);
		Health health = AddAbility<Health>(p);
		health.type = PassiveAbility.RefreshType.None;
		// Health and Endurance get four per-level values each, while Satiety and Sleepiness only
		// get a maximum of 100.
		Stat(health, MakeBar("Health", hud), 100, 100, 130, 160, 200);
		Stat(AddAbility<Satiety>(p), MakeBar("Satiety", hud), 100);
		Endurance endurance = AddAbility<Endurance>(p);
		Stat(endurance, MakeBar("Endurance", hud), 100, 100, 130, 160, 200);
		endurance.lowValue = 20;
		Stat(AddAbility<Sleepinness>(p), MakeBar("Sleepiness", hud), 100);
		SleepAbility sleep = Active<SleepAbility>(p, hud, "Sleep");
		sleep.triggerCollider = ptc;
		sleep.sleepSprite = new Sprite("Sleep");
		Active<EatAbility>(p, hud, "Eat").trigger = ptc;
		GrabAbility grab = Active<GrabAbility>(p, hud, "Grab");
		grab.triggerCollider = ptc;
		grab.mouth = Make("Mouth", p.transform, new Vector3(0, 0, 1.2f)).transform;
		grab.buttonImage = grab.button.GetComponent<Image>();
		// One sprite is both the button's first image and grabSprite, so Show prints Grab[Grab]
		// until something swaps the image.
		grab.grabSprite = grab.buttonImage.sprite = new Sprite("Grab");
		grab.releaseSprite = new Sprite("Release");
		grab.feedSprite = new Sprite("Feed");
		AttackAbility attack = Active<AttackAbility>(p, hud, "Attack");
		attack.triggerCollider = ptc;
		// Created inactive, so Show's bars line leaves it out until the player's first hit shows
		// it.
		attack.enemyHealthBar = MakeBar("EnemyHealth", hud, false);
		SuperAttackAbility superAttack = Active<SuperAttackAbility>(p, hud, "SuperAttack");
		superAttack.triggerCollider = ptc;
		superAttack.disableAbilityItself = false;
		GetAllysAbility group = Active<GetAllysAbility>(p, hud, "Group");
		group.triggerCollider = ptc;
		MakeChildAbility makeChild = Active<MakeChildAbility>(p, hud, "MakeChild");
		makeChild.triggerCollider = ptc;
		makeChild.disableAbilityItself = false;
		// The effect camera is a child of the player and starts switched off.
		makeChild.effectCamera = Make("EffectCamera", p.transform);
		makeChild.effectCamera.AddComponent<Camera>();
		makeChild.effectCamera.SetActive(false);
		makeChild.childsTimerBar = MakeBar("ChildsTimer", hud, false);
		Open open = Active<Open>(p, hud, "Open");
		open.trigger = ptc;
		open.openProgress = new Sprite("Open");
		// A second JumpAbility with its own HighJump button; it is the one ability the shop sells,
		// for 1000.
		JumpAbility highJump = Active<JumpAbility>(p, hud, "HighJump");
		highJump.perLevelMultiplier = new[] { 2f };
		highJump.disableAbilityItself = false;
		CustomizeAbillity customize = AddAbility<CustomizeAbillity>(p);
		// This finds Body's Model child, because the player's root has no MeshRenderer.
		customize.startModel = p.GetComponentInChildren<MeshRenderer>().gameObject;
		GameObject brownModel = Host.MakePrefab(Make("BrownGriffin"));
		brownModel.AddComponent<MeshRenderer>().material = new Material("Brown");
		GameObject blackModel = Host.MakePrefab(Make("BlackGriffin"));
		blackModel.AddComponent<MeshRenderer>().material = new Material("BlackGriffin");
		// Three looks: brown at no price, brown with the Golden material for 300, and the black
		// model for 600.
		customize.customizable = new[]
		{
			new Customizable { changeModel = true, model = brownModel },
			new Customizable { price = 300, changeModel = true, model = brownModel, changeMaterial = true, material = new Material("Golden") },
			new Customizable { price = 600, changeModel = true, model = blackModel }
		};
		// Jump is unlocked a moment after the start.
		GameObject jumpUnlock = Make("JumpUnlock");
		jumpUnlock.AddComponent<AbilityDelayedDeactivator>().parent = jump;
		// A delay of 2 in Destroy removes the unlock object two seconds after building.
		UnityEngine.Object.Destroy(jumpUnlock, 2);

		// Screen.
		UIController ui = Make("UIController", canvas).AddComponent<UIController>();
		ui.moneyText = Label("Money", hud);
		Make("Scores", hud).AddComponent<Text>().gameObject.AddComponent<CounterUpdater>();
		ui.fader = Make("Fader", canvas).AddComponent<Image>();
		ui.damageFader = Make("DamageFader", canvas).AddComponent<Image>();
		// Both faders start fully transparent, so Show prints fade 0.00 and damage flash 0.00.
		ui.fader.color = ui.damageFader.color = new Color(0, 0, 0, 0);
		ui.progressBar = MakeBar("Progress", canvas, false);
		ui.progressBarIcon = Make("Icon", ui.progressBar.transform).AddComponent<Image>();

		GameManager gm = Make("GameManager").AddComponent<GameManager>();
		gm.infoText = Label("Info", canvas);
		gm.mapMarksContainer = marks;
		gm.noMoneyPanel = Make("NoMoney", canvas);
		MakeButton("NoMoneyOk", gm.noMoneyPanel.transform, () => gm.noMoneyPanel.SetActive(false));
		// Deactivated after its OK button is added, so the panel starts hidden; the button hides
		// it again.
		gm.noMoneyPanel.SetActive(false);
		GameObject pause = Make("PausePanel", canvas), shop = Make("ShopPanel", canvas), map = Make("MapPanel", canvas);
		GameObject win = Make("WinPanel", canvas), lose = Make("LosePanel", canvas);
		// Each game state shows its own panel; the HUD belongs to Game.
		gm.panels = new[]
		{
			new GameManager.Panel { state = GameManager.GameState.Game, gameObjects = new[] { hud.gameObject } },
			new GameManager.Panel { state = GameManager.GameState.Pause, gameObjects = new[] { pause } },
			new GameManager.Panel { state = GameManager.GameState.Shop, gameObjects = new[] { shop } },
			new GameManager.Panel { state = GameManager.GameState.Win, gameObjects = new[] { win } },
			new GameManager.Panel { state = GameManager.GameState.Lose, gameObjects = new[] { lose } },
			new GameManager.Panel { state = GameManager.GameState.Map, gameObjects = new[] { map } }
		};
		// Three stars on the win panel; Show counts the active ones in starsEnabled.
		gm.starsEnabled = new GameObject[3];
		gm.starsDisabled = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			gm.starsEnabled[i] = Make("Star" + (i + 1), win.transform);
			gm.starsDisabled[i] = Make("NoStar" + (i + 1), win.transform);
		}
		// The pause and map buttons also report to AdsControl, which is created further down in
		// this method.
		MakeButton("Pause", hud, () => { gm.ButtonPause(true); AdsControl.Instance.CountPauses(); });
		MakeButton("Shop", hud, () => gm.ButtonShop(true));
		MakeButton("Map", hud, () => { gm.ButtonMap(true); AdsControl.Instance.CountMaps(); });
		MakeButton("Resume", pause.transform, () => gm.ButtonPause(false));
		MakeButton("Restart", pause.transform, gm.ButtonRestart);
		MakeButton("MainMenu", pause.transform, gm.ButtonMainMenu);
		MakeButton("Page", pause.transform, () => gm.OpenGameURL(GamePage));
		MakeButton("Sound", pause.transform, () => gm.SoundPlay("griffin_fly_liftup"));
		MakeButton("CloseShop", shop.transform, () => gm.ButtonShop(false));
		MakeButton("CloseMap", map.transform, () => gm.ButtonMap(false));
		MakeButton("NextLevel", win.transform, gm.ButtonNextLevel);
		MakeButton("Resurrect", lose.transform, gm.Resurrect);
		MakeButton("TryAgain", lose.transform, gm.ButtonRestart);

		// Abilities shop: a row per upgradable ability, prices by level, maxima and starts by skin.
		AbilitiesShop abilitiesShop = Make("AbilitiesShop", shop.transform).AddComponent<AbilitiesShop>();
		// Rows get indices 0 to 3 in this order, so Upgrade0 upgrades health and Upgrade3 the
		// group ability.
		Ability[] upgradable = { health, endurance, attack, group };
		abilitiesShop.upgradableAbilities = new UpgradableAbility[upgradable.Length];
		for (int i = 0; i < upgradable.Length; i++)
		{
			UpgradableAbility row = Make(upgradable[i].GetType().Name + "Row", abilitiesShop.transform).AddComponent<UpgradableAbility>();
			// The loop variable is copied so that each button's closure keeps its own index;
			// capturing i would give every button the value 4 the loop ends with.
			int index = i;
			row.ability = upgradable[i];
			row.buyButton = MakeButton("Upgrade" + i, row.transform, () => abilitiesShop.Upgrade(index)).gameObject;
			row.priceText = Label("Price", row.transform);
			// Every row gets the same three-entry price, maximum and start arrays.
			row.levelsPrices = new[] { 100, 200, 300 };
			row.levelsMax = new[] { 3, 3, 3 };
			row.levelsStart = new[] { 0, 0, 1 };
			row.bar = Make("Bar", row.transform).AddComponent<Bar>();
			row.bar.childsBgs = new GameObject[3];
			// Three level children for the row's Bar.
			for (int j = 0; j < 3; j++) row.bar.childsBgs[j] = Make("Level" + (j + 1), row.bar.transform);
			abilitiesShop.upgradableAbilities[i] = row;
		}
		abilitiesShop.buyableAbilities = new[] { new BuyableAbility { ability = highJump, price = 1000 } };

		// Skins shop: the template item is copied for each skin.
		SkinsShop skinsShop = Make("SkinsShop", shop.transform).AddComponent<SkinsShop>();
		skinsShop.customize = customize;
		skinsShop.skins = new[]
		{
			new SkinsShop.Skin { sprite = new Sprite("Brown"), name = "Brown", description = "The griffin of the valley" },
			new SkinsShop.Skin { sprite = new Sprite("Golden"), name = "Golden", description = "Shines in the sun" },
			new SkinsShop.Skin { sprite = new Sprite("Black"), name = "Black", description = "A griffin of the night" }
		};
		skinsShop.pushSelectedSkinImages = new[] { Make("Avatar", hud).AddComponent<Image>() };
		// The single template item sits under a SkinList parent; its Button calls Select, and
		// Commands names it Skin plus its index.
		SkinShopItem item = Make("Skin", Make("SkinList", skinsShop.transform).transform).AddComponent<SkinShopItem>();
		item.shop = skinsShop;
		item.customizable = new Customizable();
		item.skin = new SkinsShop.Skin();
		item.priceText = Label("Price", item.transform);
		item.stateText = Label("State", item.transform);
		item.skinName = Label("Name", item.transform);
		item.descriptionText = Label("Description", item.transform);
		item.skinImage = item.gameObject.AddComponent<Image>();
		item.selectedOutline = item.gameObject.AddComponent<Outline>();
		item.gameObject.AddComponent<Button>().onClick.AddListener(item.Select);
		skinsShop.templateSkin = item;

		// Missions in the order the story runs.
		MissionManager missions = Make("MissionManager").AddComponent<MissionManager>();
		missions.missionText = Label("Mission", hud);
		// Six missions, each with a count and a money reward.
		missions.missions = new[]
		{
			new Mission { type = TaskType.Eat, count = 3, reward = 50, description = "Eat three times" },
			new Mission { type = TaskType.FindFemale, count = 1, reward = 100, description = "Free a griffin and take her into your group" },
			new Mission { type = TaskType.MoveFemaleToHome, count = 1, reward = 100, description = "Bring the female to your nest" },
			new Mission { type = TaskType.MakeAChild, count = 1, reward = 150, description = "Bring an egg to the nest" },
			new Mission { type = TaskType.GrowAChild, count = 1, reward = 200, description = "Feed your young until they grow" },
			new Mission { type = TaskType.GetChildToAGroup, count = 1, reward = 300, description = "Take a grown young into your group" }
		};

		// Prefabs.
		GamePrefabs prefabs = Make("GamePrefabs").AddComponent<GamePrefabs>();
		// Wolf is an enemy, Stag is neutral, and Bear is the only boss.
		prefabs.bots = new[]
		{
			BotPrefab("Wolf", Animal.Side.Enemie, 30, false, false),
			BotPrefab("Stag", Animal.Side.Neutral, 40, true, false),
			BotPrefab("Bear", Animal.Side.Enemie, 120, false, true)
		};
		// The caged ally has 60 health, speed 5, reach 1.5 and standPossibility 0, and it is given
		// flying and feet before it becomes a prefab.
		Bot ally = AllyBody("Griffin", 60, 5, 1.5f, 0);
		AddAbility<FlyAbility>(ally.gameObject).disableAbilityItself = false;
		Lander(ally.gameObject);
		prefabs.allys = new[] { Host.MakePrefab(ally.gameObject) };
		Bot young = AllyBody("Young", 30, 4, 1, 0.5f);
		// The young is scaled to 0.4 and gets a ChildAbility refreshed every 2.
		young.transform.localScale = Vector3.one * 0.4f;
		ChildAbility child = Timed<ChildAbility>(young.gameObject, 2);
		// Passing true includes inactive children, so the Reach trigger that AllyBody added is
		// found either way.
		child.triggerCollider = young.GetComponentInChildren<PlayerTriggerCollider>(true);
		child.eatFoodRadius = 1.5f;
		CustomizeAbillity youngModel = AddAbility<CustomizeAbillity>(young.gameObject);
		youngModel.startModel = young.GetComponentInChildren<MeshRenderer>().gameObject;
		// An empty list, so the young has nothing to switch its model to.
		youngModel.customizable = new Customizable[0];
		prefabs.childBot = Host.MakePrefab(young.gameObject);
		GameObject egg = Make("Egg", null, Vector3.zero, "egg");
		egg.AddComponent<Rigidbody>();
		CapsuleCollider shell = egg.AddComponent<CapsuleCollider>();
		shell.radius = 0.3f;
		shell.height = 0.8f;
		shell.center = new Vector3(0, 0.4f, 0);
		// This EggMark child is what Show lists as an egg mark in the Map state.
		Make("EggMark", egg.transform).AddComponent<EggMark>().gameObject.AddComponent<MeshRenderer>();
		prefabs.egg = Host.MakePrefab(egg);
		GameObject cage = Make("Cage", null, Vector3.zero, "cage");
		cage.AddComponent<Cage>();
		cage.AddComponent<MeshCollider>().size = new Vector3(3, 3, 3);
		prefabs.cage = new[] { Host.MakePrefab(cage) };
		prefabs.mapMark = Host.MakePrefab(Make("MapMark"));
		prefabs.mapMark.AddComponent<MeshRenderer>().material = new Material("MapMark");
		prefabs.makeChildParticles = Host.MakePrefab(Make("Hearts"));
		prefabs.childGrowUpParticles = Host.MakePrefab(Make("GrowUpParticles"));

		// The world: bots walk a ring of waypoints; allies wait in cages farther out.
		BotManager botManager = Make("BotManager").AddComponent<BotManager>();
		botManager.bots = new List<Bot>();
		botManager.maxBots = 16;
		botManager.allysCount = 2;
		botManager.wayPoints = new Transform[8];
		// Eight waypoints at 45-degree steps on a circle of radius 22: i = 0 gives (22, 0, 0) and
		// i = 2 gives about (0, 0, 22).
		for (int i = 0; i < 8; i++)
		{
			float angle = i * Mathf.PI / 4;
			botManager.wayPoints[i] = Make("WayPoint" + i, botManager.transform, new Vector3(Mathf.Cos(angle) * 22, 0, (float)Math.Sin(angle) * 22)).transform;
		}
		// The ally points lie 34 to 36 units out, beyond the waypoint ring.
		botManager.allysPoints = new[]
		{
			Make("AllyPoint0", botManager.transform, new Vector3(34, 0, 10)).transform,
			Make("AllyPoint1", botManager.transform, new Vector3(-34, 0, 10)).transform,
			Make("AllyPoint2", botManager.transform, new Vector3(0, 0, 36)).transform
		};
		Make("AdsControl").AddComponent<AdsControl>();

		GameObject nest = Solid("Nest", new Vector3(0, 0, -8), new Vector3(3, 2, 3), "Home");
		nest.AddComponent<home>();
		// Five meat pieces on a unit circle around the nest, 1.25 radians apart and half a unit
		// up: i = 0 sits at the nest plus (1, 0.5, 0).
		for (int i = 0; i < 5; i++) Food("Meat", "food", nest.transform.position + new Vector3(Mathf.Cos(i * 1.25f), 0.5f, (float)Math.Sin(i * 1.25f)));
		Food("Fish", "food2", new Vector3(8, 0.5f, -8));
		Solid("Lake", new Vector3(10, -0.5f, 2), new Vector3(6, 1, 6), "water");
		// The first egg in the world is placed at (-8, 0, -8) as a copy of the egg prefab.
		UnityEngine.Object.Instantiate(egg, new Vector3(-8, 0, -8), Quaternion.identity);
	}

	/// <summary>
	/// Each food piece carries a FoodRespawner beside its physics parts, and its tag tells which
	/// food it is.
	/// </summary>
	static void Food(string name, string tag, Vector3 position)
	{
		GameObject food = Make(name, null, position, tag);
		food.AddComponent<SphereCollider>();
		food.AddComponent<MeshRenderer>();
		food.AddComponent<Rigidbody>();
		food.AddComponent<FoodRespawner>();
	}

	/// <summary>
	/// One counter label per CounterType, named after the type so that Show prints e.g. "Scores:
	/// ...", and a daily reward with seven day images.
	/// </summary>
	static void BuildMenu()
	{
		Make("MenuManager").AddComponent<MenuManager>();
		Make("LANRIDORMenu").AddComponent<LANRIDORMenu>();
		Transform canvas = Make("Canvas").transform;
		foreach (CounterType type in Enum.GetValues(typeof(CounterType)))
		{
			Label(type.ToString(), canvas).gameObject.AddComponent<CounterUpdater>().counterType = type;
		}
		DailyReward reward = Make("DailyReward", canvas).AddComponent<DailyReward>();
		reward.todayImage = Make("Today", reward.transform).AddComponent<Image>();
		reward.dayImages = new Image[7];
		for (int i = 0; i < 7; i++)
		{
			reward.dayImages[i] = Make("Day" + (i + 1), reward.transform).AddComponent<Image>();
			reward.dayImages[i].sprite = new Sprite("Day" + (i + 1));
		}
	}
}
