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
}
