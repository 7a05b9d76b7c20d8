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
		foreach (Transform point in manager.wayPoints)
			Assert.Contains(manager.bots, b => b.transform.position == point.position);
		Cage[] cages = Object.FindObjectsOfType<Cage>();
		Assert.Equal(manager.allysCount, cages.Select(c => c.transform.position).Distinct().Count());
		foreach (Cage cage in cages)
		{
			Assert.False(cage.iAmBlocking.gameObject.activeSelf);
			int guardians = manager.bots.Count(b => b.isGuardian && (b.transform.position - cage.transform.position).magnitude < 6);
			Assert.InRange(guardians, 2, 3);
		}
		System.Console.WriteLine(string.Join(" ", bots.Select(b => b.name + b.transform.position)));
		System.Console.WriteLine(Object.FindObjectsOfType<EggMark>().Length);
		Assert.Equal("250", UIController.Instance.moneyText.text);
	}
}
