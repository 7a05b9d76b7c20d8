/*
 * Tests the animal group and breeding by playing the loaded game scene through the GameTest
 * helpers: freeing and recruiting allies, the cap on the group, allies following and fighting,
 * nesting a female, hatching and feeding the young, and their starving. Most tests set PlayerPrefs
 * before calling Load, so the scene starts from that saved game. Several tests call Load a second
 * time to check that what the play saved to PlayerPrefs comes back in a fresh scene.
 */
using System.Linq;
using LANRIDOR;
using UnityEngine;
using Xunit;

public class FamilyTests : GameTest
{
	/// <summary>
	/// Looked up again on each read, so it follows the scene that the latest Load built.
	/// </summary>
	static Vector3 Nest { get { return GameObject.Find("Nest").transform.position; } }

	[Fact]
	public void RecruitingAFreedAllyCountsItAndItComesBackAtTheNextStart()
	{
		// Set before Load so that the loaded scene starts at this mission.
		PlayerPrefs.SetInt("currentMission", 1);
		Load();
		AllyAbility ally = FreeAnAlly();
		Recruit(ally);
		Assert.True(ally.isAlly);
		Assert.Equal(new[] { ally }, Ability<GetAllysAbility>().allies);
		Assert.DoesNotContain(ally.animal, Find<BotManager>().bots);
		Assert.Equal("You've got a new animal in your group!", GameManager.Instance.infoText.text);
		Assert.Equal(1, PlayerPrefs.GetInt("alliesCount"));
		// The second Load rebuilds the scene from the saved alliesCount of 1, so the one ally must
		// come back already in the group and placed within 1 unit of the player.
		Load();
		AllyAbility back = Ability<GetAllysAbility>().allies.Single();
		Assert.True(back.isAlly);
		Assert.True((back.transform.position - Player.transform.position).magnitude < 1);
	}

	[Fact]
	public void TheGroupIsCappedByTheAbilityLevel()
	{
		// Two saved allies already fill the group at the starting ability level, so this recruit
		// is refused and the count stays at 2.
		PlayerPrefs.SetInt("alliesCount", 2);
		Load();
		AllyAbility ally = FreeAnAlly();
		Recruit(ally);
		Assert.False(ally.isAlly);
		Assert.Equal(2, Ability<GetAllysAbility>().allies.Count);
		Assert.Equal("Upgrade your group ability in shop to get more animals!", GameManager.Instance.infoText.text);
	}

	[Fact]
	public void AlliesFollowTheirMarksFollowAndTheyAttackChasingEnemies()
	{
		PlayerPrefs.SetInt("alliesCount", 1);
		Load();
		AllyAbility ally = Ability<GetAllysAbility>().allies.Single();
		WalkTo(new Vector3(-10, 0, 10));
		Run("wait 3");
		// After the player walks off and stands for 3 seconds, the ally must have caught up to
		// within 2.5 units.
		Assert.InRange((ally.transform.position - Player.transform.position).magnitude, 0, 2.5f);
		// The ally's map mark is the yellow renderer under the marks container that sits within
		// 0.1 of the ally in the horizontal plane.
		Renderer mark = GameManager.Instance.mapMarksContainer.GetComponentsInChildren<Renderer>().First(m => m.material.color.Equals(Color.yellow)
			&& (m.transform.position - ally.transform.position).XZ(Vector3.zero).magnitude < 0.1f);
		// Guardian wolves are left out so the wolf chosen is one that roams.
		Bot wolf = Bots("Wolf").First(b => !b.isGuardian);
		// Coming within 5 units of the wolf is enough for the ally to take it as its target within
		// a second.
		WalkTo(wolf.transform.position, 5);
		Run("wait 1");
		Assert.Equal(wolf.transform, ally.GetAbility<PathFindAbility>().target);
		// After 7 more seconds the wolf has turned into a carcass, tagged specialFood, and the
		// ally's target is the player again.
		Run("wait 7");
		Assert.Equal("specialFood", wolf.tag);
		Assert.Equal(Player.transform, ally.GetAbility<PathFindAbility>().target);
		// Steps 12 units straight away from the wolf, so the ally has to follow.
		WalkTo(Player.transform.position + (Player.transform.position - wolf.transform.position).normalized * 12);
		Run("wait 5");
		Assert.InRange((ally.transform.position - Player.transform.position).magnitude, 0, 2.5f);
		// Destroying the ally's animal must take its map mark away too, which the test sees as the
		// mark comparing equal to null.
		Object.Destroy(ally.animal.gameObject);
		Run("wait 0.1");
		Assert.True(mark == null);
	}

	[Fact]
	public void WhenOneFreeAnimalLeavesTheGroupButtonTakesTheOther()
	{
		PlayerPrefs.SetInt("grownChildsCount", 2);
		// The saved positions use the Vector3 ToString format; both young lie about half a unit
		// from the point the player walks to, so both can be reached.
		PlayerPrefs.SetString("grownChild_0", "(0.0, 0.0, 4.0)");
		PlayerPrefs.SetString("grownChild_1", "(1.0, 0.0, 4.0)");
		Load();
		Bot[] young = Bots("Young");
		WalkTo(new Vector3(0.5f, 0, 3));
		Run("wait 0.1");
		Assert.Contains("Group", Show());
		// Unchecking the first young takes it out of the group ability's choice, so the Group tap
		// has to recruit the second.
		Ability<GetAllysAbility>().UncheckItem(young[0].gameObject);
		Run("tap Group");
		Assert.True(young[1].GetAbility<AllyAbility>().isAlly);
	}

	// Puts the saved ally in the nest as the female.
	AllyAbility PutFemaleInNest()
	{
		// One saved ally at mission 2; that single ally is the one that becomes the female.
		PlayerPrefs.SetInt("alliesCount", 1);
		PlayerPrefs.SetInt("currentMission", 2);
		Load();
		WalkTo(Nest, 1);
		// The short wait lets the game update after the walk before MakeChild is tapped.
		Run("wait 0.1", "tap MakeChild");
		return Ability<GetAllysAbility>().allies.Single();
	}

	// Brings the egg lying near the nest and waits for the young.
	void BringTheEgg()
	{
		// The egg is a spawned copy, so it is found by its Clone name.
		WalkTo(GameObject.Find("Egg(Clone)").transform.position, 1);
		Run("wait 0.1", "tap Grab");
		WalkTo(Nest, 1);
		// The 6.5 second wait gives the egg time to hatch into the young.
		Run("wait 0.1", "tap MakeChild", "wait 6.5");
	}

	AllyAbility MakeYoung()
	{
		// Returns the female so that a test can check what became of her after the hatching.
		AllyAbility female = PutFemaleInNest();
		BringTheEgg();
		return female;
	}

	[Fact]
	public void BreedingPutsAFemaleInTheNestAndAnEggMakesTheYoung()
	{
		AllyAbility female = PutFemaleInNest();
		Assert.Equal(Nest.x, female.transform.position.x);
		Assert.True(female.GetAbility<FlyAbility>().isInNest);
		Assert.False(female.GetAbility<MoveAbility>().gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("Hearts(Clone)"));
		Assert.Contains("Bring an egg to the nest 0/1", Show());
		BringTheEgg();
		// After hatching there is one young, the female has left the ally list and the saved
		// alliesCount drops to 0.
		Assert.Single(Object.FindObjectsOfType<ChildAbility>());
		Assert.Empty(Ability<GetAllysAbility>().allies);
		Assert.Equal(0, PlayerPrefs.GetInt("alliesCount"));
		Assert.True(Scenes.bars["ChildsTimer"].gameObject.activeSelf);
		Assert.Equal("350", UIController.Instance.moneyText.text);
		Assert.Contains("Feed your young until they grow 0/1", Show());
	}

	[Fact]
	public void FeedingTheYoungFiveTimesGrowsThemAndAGrownYoungJoins()
	{
		MakeYoung();
		ChildAbility young = Object.FindObjectOfType<ChildAbility>();
		Run("wait 5");
		// A new young moves at a quarter of the normal speed and stays within 3 units of the nest.
		Assert.Equal(0.25f, young.GetAbility<MoveAbility>().speedMultiplyer);
		Assert.InRange((young.transform.position - Nest).magnitude, 0, 3);
		WalkTo(Nest + new Vector3(0, 0, 6));
		WalkTo(Nest, 1);
		// Five rounds, each of two Grab taps with a short wait before each, make up the five
		// feedings in the test's name.
		for (int i = 0; i < 5; i++) Run("wait 0.1", "tap Grab", "wait 0.1", "tap Grab");
		Assert.False(young.gameObject.activeSelf);
		// Growing up deactivates the young's child object, sets the animal to 0.75 scale and full
		// speed, and saves its position.
		Assert.Equal(0.75f, young.animal.transform.localScale.x);
		Assert.Equal(1, young.GetAbility<MoveAbility>().speedMultiplyer);
		Assert.Equal(1, PlayerPrefs.GetInt("grownChildsCount"));
		Assert.Equal(young.animal.transform.position.ToString(), PlayerPrefs.GetString("grownChild_0"));
		Assert.Contains("Take a grown young into your group 0/1", Show());
		// After reload the grown young is a free bot at its saved position, compared as strings
		// because the position is saved as text.
		Load();
		Bot grown = Bots("Young").Single();
		Assert.Equal(PlayerPrefs.GetString("grownChild_0"), grown.transform.position.ToString());
		Assert.False(grown.GetAbility<AllyAbility>().isAlly);
		// Recruiting moves it from grownChildsCount to childsCount, and the mission ends in a win.
		Recruit(grown.GetAbility<AllyAbility>());
		Assert.Equal(1, PlayerPrefs.GetInt("childsCount"));
		Assert.Equal(0, PlayerPrefs.GetInt("grownChildsCount"));
		Assert.Equal(GameManager.GameState.Win, GameManager.Instance.state);
		Load();
		// Another reload must bring back exactly one ally that carries a ChildAbility.
		Assert.Single(Ability<GetAllysAbility>().allies, a => a.GetAbility<ChildAbility>() != null);
	}

	[Fact]
	public void YoungStarveAfterNinetySecondsWithoutFood()
	{
		AllyAbility female = MakeYoung();
		ChildAbility[] young = Object.FindObjectsOfType<ChildAbility>();
		// Half of the 90 seconds has passed, so the starving timer bar reads 0.5, to one digit.
		Run("wait 45");
		Assert.Equal(0.5f, Scenes.bars["ChildsTimer"].FillAmount, 1);
		// 45 plus 46 gives 91 seconds, past the 90 limit, so every young is dead.
		Run("wait 46");
		Assert.All(young, y => Assert.Equal(0, y.GetAbility<Health>().Value));
		// The female is destroyed along with the young, so the test expects her to compare equal
		// to null.
		Assert.True(female == null);
		Assert.Equal("All your childs starved to death.", GameManager.Instance.infoText.text);
		Assert.False(Scenes.bars["ChildsTimer"].gameObject.activeSelf);
	}
}
