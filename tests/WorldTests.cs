/*
 * Checks the world of the loaded game scene: bots placed on way points, cages with guardians and
 * map marks, chasing and giving up, cage opening, day lighting, egg marks and delayed unlocks. The
 * player is moved with WalkTo and scripted with Run, and components are then found with
 * FindObjectsOfType or the Find and Bots helpers. Counts are compared with BotManager settings
 * such as allysCount, wayPoints and maxBots rather than fixed numbers.
 */
using System.Linq;
using LANRIDOR;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
	[Fact]
	public void GameStartsWithBotsCagedAlliesEggsAndMarks()
	{
		PlayerPrefs.SetInt("scores", 250);
		Load();
		BotManager manager = Find<BotManager>();
		Bot[] bots = Object.FindObjectsOfType<Bot>();
		// Every way point must have a bot standing exactly on it.
		foreach (Transform point in manager.wayPoints)
			Assert.Contains(manager.bots, b => b.transform.position == point.position);
		Cage[] cages = Object.FindObjectsOfType<Cage>();
		// Cages are counted by distinct position, so one place per ally is expected.
		Assert.Equal(manager.allysCount, cages.Select(c => c.transform.position).Distinct().Count());
		foreach (Cage cage in cages)
		{
			Assert.False(cage.iAmBlocking.gameObject.activeSelf);
			// Guardians are isGuardian bots within 6 units of a cage; each cage needs 2 or 3.
			int guardians = manager.bots.Count(b => b.isGuardian && (b.transform.position - cage.transform.position).magnitude < 6);
			Assert.InRange(guardians, 2, 3);
		}
		Assert.InRange(Object.FindObjectsOfType<EggMark>().Length, 2, 1 + manager.wayPoints.Length);
		Renderer[] marks = GameManager.Instance.mapMarksContainer.GetComponentsInChildren<Renderer>(true);
		// Yellow map marks stand for allies and red ones for bots carrying BossAbility.
		Assert.Equal(manager.allysCount, marks.Count(m => m.material.color.Equals(Color.yellow)));
		Assert.Equal(bots.Count(b => b.GetAbility<BossAbility>() != null), marks.Count(m => m.material.color.Equals(Color.red)));
		Assert.Equal("250", UIController.Instance.moneyText.text);
	}

	[Fact]
	public void BotsWanderChaseGiveUpAndGuardiansHoldTheirPlace()
	{
		Load();
		Bot stag = Bots("Stag").First(b => !b.isGuardian);
		Run("wait 8");
		// After 8 seconds a roaming stag's path target must be a way point or the stag itself.
		Assert.Contains(stag.GetAbility<PathFindAbility>().target, Find<BotManager>().wayPoints.Concat(new[] { stag.transform }));
		Bot wolf = Bots("Wolf").First(b => !b.isGuardian);
		AgressiveAbility agressive = wolf.GetAbility<AgressiveAbility>();
		// Within 6 units the wolf's AgressiveAbility switches on after about a second, targets the
		// player and hurts them. Walking out to z -30 turns it off and points the path finder back
		// at the wolf.
		WalkTo(wolf.transform.position, 6);
		Run("wait 1.1");
		Assert.True(agressive.activated);
		Assert.Equal(Player.transform, agressive.pathFinder.target);
		Run("wait 3");
		Assert.True(Ability<Health>().Value < 100);
		WalkTo(Vector3.zero);
		WalkTo(new Vector3(0, 0, -30));
		Run("wait 1.1");
		Assert.False(agressive.activated);
		Assert.Equal(wolf.transform, agressive.pathFinder.target);
		// Some guardians start inactive. Near a cage, exactly those within 30 units of the player
		// become active, and all stay where they were.
		Bot[] guardians = Find<BotManager>().bots.Where(b => b.isGuardian).ToArray();
		Assert.Contains(guardians, g => !g.gameObject.activeSelf);
		WalkTo(Object.FindObjectsOfType<Cage>().First().transform.position + new Vector3(0, 0, -12));
		Vector3[] places = guardians.Select(g => g.transform.position).ToArray();
		Run("wait 5");
		Assert.All(guardians, g => Assert.True(g.gameObject.activeSelf == (g.transform.position - Player.transform.position).magnitude <= 30));
		Assert.Equal(places, guardians.Select(g => g.transform.position).ToArray());
	}

	[Fact]
	public void NeutralBotsTurnAggressiveOnceHurtAndDeadBotsRestOnTheGround()
	{
		Load();
		Bot stag = Bots("Stag").First(b => !b.isGuardian);
		// Attacking a neutral stag makes it aggressive. After Kill, Grab twice picks it up and
		// drops it frozen with a solid collider. The bot count stays at maxBots, even after Eat
		// destroys the stag.
		WalkTo(stag.transform.position, 1.5f);
		Run("tap Attack", "wait 1.1");
		Assert.True(stag.GetAbility<AgressiveAbility>().activated);
		Run("wait 2");
		Assert.True(Ability<Health>().Value < 100);
		Kill(stag);
		Run("tap Grab", "wait 0.1");
		Assert.Equal(stag.gameObject, Ability<GrabAbility>().foodInMouth);
		Run("tap Grab", "wait 0.1");
		Assert.Equal(RigidbodyConstraints.FreezeAll, stag.GetComponent<Rigidbody>().constraints);
		Assert.False(stag.GetComponent<CapsuleCollider>().isTrigger);
		Assert.Equal(Find<BotManager>().maxBots, Find<BotManager>().bots.Count);
		Run("tap Eat", "wait 1.1");
		Assert.True(stag == null);
		Assert.Equal(Find<BotManager>().maxBots, Find<BotManager>().bots.Count);
	}

	[Fact]
	public void BossesKeepAStartMarker()
	{
		Load();
		Bot[] bosses = Bots("Bear");
		Transform[] markers = GameManager.Instance.mapMarksContainer.GetComponentsInChildren<Transform>(true).Where(t => t.name == "BossStartPos").ToArray();
		// Each Bear's position must equal a BossStartPos marker, in the same order.
		Assert.Equal(bosses.Select(b => b.transform.position), markers.Select(m => m.position));
	}

	[Fact]
	public void OpeningACageFreesTheAlly()
	{
		Load();
		AllyAbility ally = FreeAnAlly();
		Assert.Empty(Object.FindObjectsOfType<Cage>().Where(c => (c.transform.position - ally.transform.position).magnitude < 1));
		Assert.True(ally.gameObject.activeSelf);
	}

	[Fact]
	public void DamageInTheLastTenSecondsStopsTheOpening()
	{
		Load();
		// The cage nearest the origin is cleared with ClearAround. After 20 seconds under Pause,
		// one point of damage stops its opening and hides the Progress bar.
		Cage cage = Object.FindObjectsOfType<Cage>().OrderBy(c => c.transform.position.magnitude).First();
		ClearAround(cage);
		Assert.True(cage.isOpening);
		Run("tap Pause", "wait 20", "tap Resume");
		Ability<Health>().ApplyDamage(1, true);
		Run("wait 0.1");
		Assert.False(cage.isOpening);
		Assert.False(Scenes.bars["Progress"].gameObject.activeSelf);
	}

	[Fact]
	public void SkyExposureAndAmbientFollowTheDay()
	{
		Load();
		Run("wait 240");
		// The expected value is 0.8 + 0.3·cos(t·π/360); at t = 240 that is 0.8 − 0.15 = 0.65,
		// below 0.7.
		float exposure = 0.8f + 0.3f * Mathf.Cos(Time.time * Mathf.PI / 360);
		Assert.Equal(exposure, RenderSettings.skybox.GetFloat("_Exposure"), 3);
		Assert.Equal(exposure, RenderSettings.ambientIntensity, 3);
		Assert.True(exposure < 0.7f);
	}

	[Fact]
	public void AnEggsMarkStaysPinnedUnderTheEgg()
	{
		Load();
		GameObject egg = GameObject.Find("Egg(Clone)");
		Transform mark = egg.GetComponentInChildren<EggMark>().transform;
		WalkTo(egg.transform.position, 1);
		// The grabbed egg is flown for 1 second to above y 5. The mark must sit at the point XZ
		// gives for the egg with a −0.5 offset, and it must face straight down.
		Run("wait 0.1", "tap Grab", "axis 0 1", "tap Fly", "wait 1", "axis 0 0", "wait 0.1");
		Assert.True(egg.transform.position.y > 5);
		Assert.Equal(0, (egg.transform.position.XZ(new Vector3(0, -0.5f, 0)) - mark.position).magnitude, 3);
		Assert.Equal(0, (mark.rotation * Vector3.forward - new Vector3(0, -1, 0)).magnitude, 3);
	}

	[Fact]
	public void ADelayedDeactivatorKeepsItsAbilityOffUntilItIsDestroyed()
	{
		Load();
		// JumpUnlock keeps the jump ability's object inactive and hidden; within 2 seconds it is
		// destroyed and Jump appears.
		GameObject unlock = GameObject.Find("JumpUnlock");
		Assert.False(Ability<JumpAbility>().gameObject.activeSelf);
		Assert.DoesNotContain("Jump", Show());
		Run("wait 2");
		Assert.True(unlock == null);
		Assert.Contains("Jump", Show());
	}
}
