using System.Linq;
using LANRIDOR;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	static GameManager Manager { get { return GameManager.Instance; } }

	static int Ads { get { return GBNHZshow.Instance.shown; } }

	[Fact]
	public void MissionsCountTheirOwnTypePayAndTheLastOneWins()
	{
		Load();
		Mission.Progress(TaskType.GrowAChild, 1);
		WalkTo(GameObject.Find("Nest").transform.position, 1);
		Run("wait 0.1", "tap Eat", "wait 0.1", "tap Eat", "wait 0.1", "tap Eat");
		Assert.Equal("50", UIController.Instance.moneyText.text);
		Assert.Equal("Free a griffin and take her into your group 0/1", MissionManager.Instance.missionText.text);
		Assert.Equal(1, PlayerPrefs.GetInt("currentMission"));
		PlayerPrefs.SetInt("currentMission", 5);
		Load();
		Mission.Progress(TaskType.GetChildToAGroup, 1000);
		Assert.False(MissionManager.Instance.missionMode);
		Assert.Equal(GameManager.GameState.Win, Manager.state);
		Assert.Equal("350", UIController.Instance.moneyText.text);
	}

	[Fact]
	public void PanelsStopTimeAndTheButtonsLeadOn()
	{
		Load();
		foreach (string panel in new[] { "Pause Resume", "Shop CloseShop", "Map CloseMap" })
		{
			string[] buttons = panel.Split(' ');
			Run("tap " + buttons[0]);
			Assert.Equal(0, Time.timeScale);
			Assert.Contains("[" + buttons[0] + "]", Show());
			Run("tap " + buttons[1]);
			Assert.Equal(1, Time.timeScale);
			Assert.Equal(GameManager.GameState.Game, Manager.state);
		}
		Run("tap Pause", "tap Page", "tap Sound");
		Assert.Equal(Scenes.GamePage, Application.openedURL);
		Assert.True(GameObject.Find("griffin_fly_liftup").GetComponent<AudioSource>().isPlaying);
		PlayerPrefs.SetInt("alliesCount", 2);
		PlayerPrefs.SetInt("currentMission", 3);
		Run("tap Restart");
		Assert.Equal(0, PlayerPrefs.GetInt("alliesCount"));
		Assert.Equal(0, PlayerPrefs.GetInt("currentMission"));
		Assert.Equal(1, Time.timeScale);
		Run("wait 0.1", "tap Pause", "tap MainMenu");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void WinShowsStarsByTheLevelsScoresAndKeepsTheBest()
	{
		Load();
		Manager.ScoresOnCurrentLevel = 250;
		Manager.Win();
		Assert.Equal(new[] { true, true, false }, Manager.starsEnabled.Select(s => s.activeSelf));
		Assert.Equal(2, PlayerPrefs.GetInt("levelStars0"));
		Assert.Contains("stars 2", Show());
		Run("tap NextLevel", "wait 0.1");
		Manager.ScoresOnCurrentLevel = 0;
		Manager.Win();
		Assert.Equal(new[] { true, false, false }, Manager.starsEnabled.Select(s => s.activeSelf));
		Assert.Equal(2, PlayerPrefs.GetInt("levelStars0"));
		Manager.ScoresOnCurrentLevel = 300;
		Manager.Win();
		Assert.Equal(3, PlayerPrefs.GetInt("levelStars0"));
	}

	[Fact]
	public void InfoTextsFadeAfterThreeSeconds()
	{
		Load();
		Manager.ShowInfo("Hello");
		Run("wait 3");
		Assert.Equal("info: Hello", Show().Split('\n')[1].TrimEnd());
		Run("wait 1.1");
		Assert.Equal("", Manager.infoText.text);
	}

	[Fact]
	public void BuyingSpendsSavedMoneyOrShowsTheNoMoneyPanel()
	{
		PlayerPrefs.SetInt("scores", 150);
		Load();
		Run("tap Shop", "tap Upgrade0");
		Assert.Equal("50", UIController.Instance.moneyText.text);
		Assert.Equal(50, PlayerPrefs.GetInt("scores"));
		Run("tap Upgrade0");
		Assert.Contains("not enough money", Show());
		Assert.Equal(1, Ability<Health>().level);
		Run("tap NoMoneyOk");
		Assert.False(Manager.noMoneyPanel.activeSelf);
	}

	[Fact]
	public void UpgradesRaiseLevelsRefillStatsSaveAndTheFourthShowsAnAd()
	{
		PlayerPrefs.SetInt("scores", 1000);
		Load();
		Ability<Health>().Value = 50;
		Run("tap Shop", "tap Upgrade0");
		Assert.Equal(130, Ability<Health>().maxValue);
		Assert.Equal(130, Ability<Health>().Value);
		Assert.Equal(1, PlayerPrefs.GetInt("Ability_Health_level0"));
		Assert.Contains("HealthRow level 1 price 200", Show());
		Run("tap Upgrade0", "tap Upgrade0");
		Assert.Contains("HealthRow level 3\n", Show().Replace("\r", ""));
		Run("tap Upgrade0");
		Assert.Contains("Upgrade0 is not on the screen", screen.ToString());
		int ads = Ads;
		Run("tap Upgrade1", "tap CloseShop", "wait 4.4");
		Assert.Equal(ads, Ads);
		Run("wait 0.2");
		Assert.Equal(ads + 1, Ads);
		Assert.DoesNotContain("HighJump", Show());
		Load();
		Assert.Equal(3, Ability<Health>().level);
		Assert.Equal(200, Ability<Health>().maxValue);
	}
}
