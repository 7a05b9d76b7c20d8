using System.Linq;
using LANRIDOR;
using UnityEngine;
using Xunit;

public class FamilyTests : GameTest
{
	static Vector3 Nest { get { return GameObject.Find("Nest").transform.position; } }

	[Fact]
	public void RecruitingAFreedAllyCountsItAndItComesBackAtTheNextStart()
	{
		Load();
		AllyAbility ally = FreeAnAlly();
		Recruit(ally);
		Assert.True(ally.isAlly);
		Assert.Equal(new[] { ally }, Ability<GetAllysAbility>().allies);
		Assert.Equal("You've got a new animal in your group!", GameManager.Instance.infoText.text);
		Assert.Equal(1, PlayerPrefs.GetInt("alliesCount"));
		Load();
		AllyAbility back = Ability<GetAllysAbility>().allies.Single();
		Assert.True(back.isAlly);
		Assert.True((back.transform.position - Player.transform.position).magnitude < 1);
	}

	[Fact]
	public void TheGroupIsCappedByTheAbilityLevel()
	{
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
		Assert.InRange((ally.transform.position - Player.transform.position).magnitude, 0, 2.5f);
		Renderer mark = GameManager.Instance.mapMarksContainer.GetComponentsInChildren<Renderer>().First(m => m.material.color.Equals(Color.yellow)
			&& (m.transform.position - ally.transform.position).XZ(Vector3.zero).magnitude < 0.1f);
		Bot wolf = Bots("Wolf").First(b => !b.isGuardian);
		WalkTo(wolf.transform.position, 5);
		Run("wait 4");
		Assert.Equal(wolf.transform, ally.GetAbility<PathFindAbility>().target);
		Assert.True(wolf.GetAbility<Health>().Value < 30);
		Object.Destroy(ally.animal.gameObject);
		Run("wait 0.1");
		Assert.True(mark == null);
	}
}
