/*
 * Tests the player's abilities in a freshly loaded Game scene: walking and turning, stats running
 * down, endurance, sprint, jump, flight, eating, sleeping, grabbing, attacks, damage and death.
 * Each test drives the game with commands and then reads the ability values back, mostly within a
 * tolerance given in decimal digits. Tests that need saved allies set PlayerPrefs and call Load
 * again.
 */
using System.Linq;
using LANRIDOR;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
	/// <summary>
	/// Every test starts from a loaded Game scene; the GameTest constructor has already reset the
	/// prefs and the random seed.
	/// </summary>
	public PlayerTests() { Load(); }

	static Vector3 Position { get { return Player.transform.position; } }

	[Fact]
	public void JoystickWalksForwardBackwardAndTurns()
	{
		// One second of full forward reaches z 5; one second backward brings it back 1.5 to 3.5,
		// the same 0.3 ratio that moveForward shows as -0.3.
		Run("axis 0 1", "wait 1");
		Assert.Equal(5, Position.z, 1);
		Assert.Equal(1, Player.animator.GetFloat("moveForward"));
		Run("axis 0 -1", "wait 1");
		Assert.Equal(3.5f, Position.z, 1);
		Assert.Equal(-0.3f, Player.animator.GetFloat("moveForward"), 3);
		// One second of full right turn leaves the player facing along +x.
		Run("axis 1 0", "wait 1");
		Assert.Equal(1, Player.animator.GetFloat("rotate"));
		Assert.Equal(1, (Player.transform.rotation * Vector3.forward).x, 2);
	}

	[Fact]
	public void StatsRunDownOverTimeAndShowInTheirBars()
	{
		// After ten seconds satiety reads 95 and sleepiness 97, and the Satiety bar shows 95 as
		// 0.95.
		Run("wait 10");
		Assert.Equal(95, Ability<Satiety>().Value, 1);
		Assert.Equal(97, Ability<Sleepinness>().Value, 1);
		Assert.Equal(0.95f, Scenes.bars["Satiety"].FillAmount, 2);
		Assert.Contains("Satiety 0.95", Show());
	}

	[Fact]
	public void StarvationHurtsAndLowSleepinessForcesASleep()
	{
		// Satiety at 0.1 runs out within the second, and the starving takes health to 99.
		Ability<Satiety>().Value = 0.1f;
		Run("wait 1");
		Assert.Equal(99, Ability<Health>().Value, 0);
		// Sleepiness at 5.1 falls low enough within 2 seconds to force a sleep, which stops time;
		// after 7 more seconds time runs again and sleepiness is 35.
		Ability<Sleepinness>().Value = 5.1f;
		Run("wait 2");
		Assert.Equal(0, Time.timeScale);
		Run("wait 7");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(30 + 5, Ability<Sleepinness>().Value, 0);
	}

	[Fact]
	public void EnduranceComesBackByInputAndLowEnduranceHalvesTheSpeed()
	{
		Endurance endurance = Ability<Endurance>();
		MoveAbility move = Ability<MoveAbility>();
		// Standing still restores 10 a second (50 to 60), a half-forward stick restores 5 (65),
		// and a full stick restores none.
		endurance.Value = 50;
		Run("wait 1");
		Assert.Equal(60, endurance.Value, 0);
		Run("axis 0 0.5", "wait 1");
		Assert.Equal(65, endurance.Value, 0);
		Run("axis 0 1", "wait 1");
		Assert.Equal(65, endurance.Value, 0);
		// Setting endurance to 10 halves the speed at once; two idle seconds raise it enough to
		// restore full speed.
		endurance.Value = 10;
		Assert.Equal(0.5f, move.speedMultiplyer);
		Run("axis 0 0", "wait 2");
		Assert.Equal(1, move.speedMultiplyer);
		Run("tap Fly", "wait 1.1");
		Assert.Equal(29, endurance.Value, 0);
	}

	[Fact]
	public void SprintSpeedsUpDrainsEnduranceAndEndsAtZero()
	{
		MoveAbility move = Ability<MoveAbility>();
		// Sprinting doubles the speed, so the player reaches z 10 instead of 5, and it costs 5
		// endurance in that second.
		Run("axis 0 1", "hold Sprint", "wait 1");
		Assert.Equal(2, move.speedMultiplyer);
		Assert.Equal(10, Position.z, 0);
		Assert.Equal(95, Ability<Endurance>().Value, 0);
		Run("release Sprint");
		Assert.Equal(1, move.speedMultiplyer);
		Run("hold Sprint");
		// Dying while sprint is held, then resurrecting and letting go, must still leave normal
		// speed.
		Ability<Health>().ApplyDamage(1000, false);
		Run("tap Resurrect", "release Sprint");
		Assert.Equal(1, move.speedMultiplyer);
		Run("axis 0 0", "tap Fly", "hold Sprint", "axis 0 1");
		float z = Position.z;
		Run("wait 1");
		// Sprinting in flight covers 15 units in one second.
		Assert.Equal(15, Position.z - z, 0);
		// Twenty more seconds of sprinting empty endurance, which leaves the low-endurance half
		// speed and a grey Sprint button in the screen text.
		Run("hold Sprint", "wait 20");
		Assert.Equal(0.5f, move.speedMultiplyer);
		Assert.Contains("Sprint(grey)", Show());
	}

	[Fact]
	public void JumpCostsEnduranceLiftsAndBlocksAttacking()
	{
		// After 2 idle seconds endurance is full, so a jump leaves it at 90; the player rises to y
		// 2, is kinematic in the air and cannot attack.
		Run("wait 2", "tap Jump");
		Assert.Equal(90, Ability<Endurance>().Value);
		Assert.Equal(2, Position.y);
		Assert.True(Player.rb.isKinematic);
		Assert.False(Ability<AttackAbility>().gameObject.activeSelf);
		Run("axis 0 -1", "wait 1", "axis 0 0", "tap Jump", "axis 0 -1", "wait 1", "axis 0 0");
		Assert.False(Player.rb.isKinematic);
		Assert.Contains("Attack SuperAttack", Show());
	}

	[Fact]
	public void FlyClimbsToTheCapDrainsEnduranceAndLandsWithTheAllies()
	{
		// Reloads with one saved ally, whose rigidbody is checked during the flight.
		PlayerPrefs.SetInt("alliesCount", 1);
		Load();
		Rigidbody ally = Ability<GetAllysAbility>().allies.Single().animal.GetComponent<Rigidbody>();
		// Taking off makes the ally kinematic as well; walking back lands them both.
		Run("tap Fly", "wait 0.1");
		Assert.True(ally.isKinematic);
		Run("axis 0 -1", "wait 1", "axis 0 0");
		Assert.False(Player.rb.isKinematic);
		Assert.False(ally.isKinematic);
		Run("tap Fly");
		Assert.True(Player.rb.isKinematic);
		Assert.False(Player.rb.useGravity);
		Assert.True(GameObject.Find("griffin_fly_liftup").GetComponent<AudioSource>().isPlaying);
		string screenText = Show();
		// Only the screen line that starts with buttons is checked, so the ability names elsewhere
		// on the screen do not count.
		Assert.DoesNotContain("Fly", screenText.Split('\n').First(l => l.StartsWith("buttons")));
		Assert.DoesNotContain("Attack", screenText.Split('\n').First(l => l.StartsWith("buttons")));
		// Twelve seconds forward climbs to the y 90 cap, and the climb leaves endurance between 88
		// and 89.
		Run("axis 0 1", "wait 12.1");
		Assert.Equal(90, Position.y);
		Assert.InRange(Ability<Endurance>().Value, 88, 89);
		// Twenty seconds backward bring the player down to land; the ally lands close by and is
		// still not a bot.
		Run("axis 0 -1", "wait 20", "axis 0 0", "wait 5");
		Assert.False(Player.rb.isKinematic);
		Assert.Contains("Fly", Show());
		Assert.InRange((ally.transform.position - Position).magnitude, 0, 2.5f);
		Assert.DoesNotContain(ally.GetComponent<Bot>(), Find<BotManager>().bots);
		Run("tap Fly", "wait 0.1");
		// Running out of endurance ends the flight.
		Ability<Endurance>().Value = 0;
		Run("wait 0.1");
		Assert.False(Player.rb.isKinematic);
	}

	[Fact]
	public void EatingFoodHealsCountsAndTheFoodComesBack()
	{
		// Eating meat raises health by 10 (50 to 60) and counts 1 of 3; the meat is hidden and
		// shows again after 15 seconds.
		Ability<Health>().Value = 50;
		WalkTo(GameObject.Find("Meat").transform.position, 1);
		Run("wait 0.1");
		// Read after the wait, once the eat ability has found the meat in reach.
		GameObject meat = Ability<EatAbility>().food;
		Run("tap Eat");
		Assert.Equal(60, Ability<Health>().Value);
		Assert.Contains("1/3", Show());
		Assert.False(meat.GetComponent<MeshRenderer>().enabled);
		Run("wait 15.1");
		Assert.True(meat.GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void SleepingAtHomeStopsTimeThenRestores()
	{
		Run("wait 10");
		Ability<Sleepinness>().Value = 40;
		Ability<Health>().ApplyDamage(1, false);
		Ability<Health>().Value = 20;
		WalkTo(GameObject.Find("Nest").transform.position, 1);
		// Sleeping in the nest stops time and shows an opaque fader; after 6 seconds sleepiness is
		// 100 and health has gone from 20 up to 70.
		Run("wait 0.1", "tap Sleep", "wait 2");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(1, UIController.Instance.fader.color.a);
		Assert.True(Scenes.bars["Progress"].gameObject.activeSelf);
		Assert.False(Ability<MoveAbility>().gameObject.activeSelf);
		Run("wait 6");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(100, Ability<Sleepinness>().Value, 0);
		Assert.Equal(70, Ability<Health>().Value, 0);
		Assert.True(Ability<MoveAbility>().gameObject.activeSelf);
	}

	[Fact]
	public void GrabTakesFoodIntoTheMouthAndDropsIt()
	{
		WalkTo(GameObject.Find("Meat").transform.position, 1);
		Run("wait 0.1", "tap Grab");
		GrabAbility grab = Ability<GrabAbility>();
		GameObject meat = grab.foodInMouth;
		Assert.Equal(meat, grab.foodInMouth);
		// Grabbed meat is parented to the mouth, the button turns to Release and attacking is
		// blocked until the meat is dropped.
		Assert.Equal(grab.mouth, meat.transform.parent);
		Assert.Equal("Release", grab.buttonImage.sprite.name);
		Assert.False(Ability<AttackAbility>().gameObject.activeSelf);
		Run("tap Grab", "wait 0.1");
		Assert.Null(grab.foodInMouth);
		Assert.Null(meat.transform.parent);
		Assert.True(Ability<AttackAbility>().gameObject.activeSelf);
	}

	/// <summary>
	/// The nearest bot, not a guardian, whose name starts with the given text; First throws when
	/// there is none.
	/// </summary>
	static Bot Nearest(string name)
	{
		return Object.FindObjectsOfType<Bot>().Where(b => b.name.StartsWith(name) && !b.isGuardian)
			.OrderBy(b => (b.transform.position - Position).magnitude).First();
	}

	[Fact]
	public void AttackHurtsEnemiesInReachAndKillsThemIntoCarcasses()
	{
		Bot stag = Nearest("Stag");
		WalkTo(stag.transform.position, 1.5f);
		Run("wait 0.1", "tap Attack");
		Health health = stag.GetAbility<Health>();
		// One attack takes the stag to 30, and the bar shows 0.75, so its full health is 40 and
		// each attack does 10; three more attacks kill it.
		Assert.Equal(30, health.Value);
		Assert.Equal(0.75f, Scenes.bars["EnemyHealth"].FillAmount);
		Assert.Contains("EnemyHealth 0.75", Show());
		Run("tap Attack", "tap Attack", "tap Attack", "wait 0.1");
		Assert.Equal(0, health.Value);
		Assert.Equal("specialFood", stag.tag);
		// The dead stag becomes food on layer 26 and plays the death sound.
		Assert.Equal(26, stag.gameObject.layer);
		Assert.True(GameObject.Find("botdead").GetComponent<AudioSource>().isPlaying);
		Assert.Contains("carcass", Show());
	}

	[Fact]
	public void SuperAttackCostsEnduranceAndIsOffInFlight()
	{
		Bot stag = Nearest("Stag");
		WalkTo(stag.transform.position, 1.5f);
		Endurance endurance = Ability<Endurance>();
		// With 20 endurance the super attack does nothing and the stag stays at 40; with 100 it
		// deals 25 (to 15) and costs 25 (to 75).
		endurance.Value = 20;
		Run("wait 0.1", "tap SuperAttack");
		Assert.Equal(40, stag.GetAbility<Health>().Value);
		endurance.Value = 100;
		Run("tap SuperAttack");
		Assert.Equal(15, stag.GetAbility<Health>().Value);
		Assert.Equal(75, endurance.Value, 0);
		// In flight SuperAttack is not on the screen, so the tap only prints that message.
		Run("tap Fly", "wait 0.1", "tap SuperAttack");
		Assert.Contains("SuperAttack is not on the screen", screen.ToString());
	}

	[Fact]
	public void HitsHurtWithAFlashAndDeathLosesUntilResurrect()
	{
		Bot wolf = Nearest("Wolf");
		WalkTo(wolf.transform.position, 3);
		Health health = Ability<Health>();
		// Waits up to 10 seconds for the wolf's first bite, which takes 5 health.
		for (int i = 0; i < 100 && health.Value == 100; i++) Run("wait 0.1");
		Assert.Equal(95, health.Value);
		Assert.True(UIController.Instance.damageFader.color.a > 0.5f);
		// Dying must show one more ad than before.
		int ads = GBNHZshow.Instance.shown;
		while (health.Value > 0) health.ApplyDamage(1, true);
		Assert.Equal(GameManager.GameState.Lose, GameManager.Instance.state);
		Assert.False(Ability<MoveAbility>().gameObject.activeSelf);
		Assert.Equal(ads + 1, GBNHZshow.Instance.shown);
		Run("tap Resurrect", "wait 0.1");
		Assert.Equal(100, health.Value);
		Assert.True(Ability<MoveAbility>().gameObject.activeSelf);
	}

	[Fact]
	public void OneHitInTenKillsARandomAlly()
	{
		PlayerPrefs.SetInt("alliesCount", 3);
		Load();
		Health health = Ability<Health>();
		// Hits with the flag false leave every ally at 60; with it true the test expects at least
		// one ally dead after 30 hits.
		for (int i = 0; i < 30; i++) health.ApplyDamage(1, false);
		Assert.All(Ability<GetAllysAbility>().allies, a => Assert.Equal(60, a.GetAbility<Health>().Value));
		for (int i = 0; i < 30; i++) health.ApplyDamage(1, true);
		Assert.Contains(Ability<GetAllysAbility>().allies, a => a.GetAbility<Health>().Value == 0);
	}

	[Fact]
	public void StatsClampAndCrossTheLowValueOnce()
	{
		Satiety satiety = Ability<Satiety>();
		// Values are clamped between 0 and 100.
		satiety.Value = 150;
		Assert.Equal(100, satiety.Value);
		satiety.Value = -3;
		Assert.Equal(0, satiety.Value);
		Endurance endurance = Ability<Endurance>();
		// Dropping to the low value halves the speed, and rising above it again restores it;
		// setting exactly lowValue must not halve it.
		endurance.Value = 10;
		endurance.Value = 5;
		Assert.Equal(0.5f, Ability<MoveAbility>().speedMultiplyer);
		endurance.Value = 50;
		endurance.Value = 60;
		Assert.Equal(1, Ability<MoveAbility>().speedMultiplyer);
		endurance.Value = endurance.lowValue;
		endurance.Value = 60;
		Assert.Equal(1, Ability<MoveAbility>().speedMultiplyer);
	}

	void Eat(string at, float health, float satiety)
	{
		WalkTo(GameObject.Find(at).transform.position, 1);
		Run("wait 0.1");
		float healthBefore = Ability<Health>().Value, satietyBefore = Ability<Satiety>().Value;
		Run("tap Eat");
		// Changes are compared to one decimal digit.
		Assert.Equal(health, Ability<Health>().Value - healthBefore, 1);
		Assert.Equal(satiety, Ability<Satiety>().Value - satietyBefore, 1);
	}

	[Fact]
	public void EachFoodGivesItsOwnAndCarcassesGoForGood()
	{
		// Low starting values keep the gains from being cut off at 100.
		Ability<Health>().Value = 10;
		Ability<Satiety>().Value = 10;
		Eat("Fish", 20, 0);
		Eat("Lake", 2, 2);
		Bot stag = Nearest("Stag");
		WalkTo(stag.transform.position, 1.5f);
		// Four attacks of 10 kill the 40-health stag, whose carcass gives 25 health and 25 satiety
		// and is gone for good within 20 seconds.
		Run("tap Attack", "tap Attack", "tap Attack", "tap Attack");
		Eat(stag.name, 25, 25);
		Run("wait 20");
		Assert.True(stag == null);
		Assert.DoesNotContain("Eat", Show());
	}

	[Fact]
	public void BossCarcassesCannotBeGrabbed()
	{
		Bot bear = Nearest("Bear");
		WalkTo(bear.transform.position, 1.5f);
		// Twelve attacks kill the bear; its carcass can be eaten but not grabbed, while the meat
		// can still be grabbed.
		for (int i = 0; i < 12; i++) Run("tap Attack");
		Run("wait 0.1");
		Assert.Equal("specialFood", bear.tag);
		string buttons = Show().Split('\n').First(l => l.StartsWith("buttons"));
		Assert.Contains("Eat", buttons);
		Assert.DoesNotContain("Grab", buttons);
		WalkTo(GameObject.Find("Meat").transform.position, 1);
		Run("wait 0.1", "tap Grab");
		Assert.Equal("Meat", Ability<GrabAbility>().foodInMouth.name);
	}
}
