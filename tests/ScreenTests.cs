/*
 * Drives the game's UI through the GameTest helpers: it loads a scene, runs scripted taps and
 * waits with Run, then checks UI texts, PlayerPrefs keys, Time.timeScale and the game state.
 * Several tests seed PlayerPrefs before Load so the scene starts from saved money, missions or
 * skins. They call Load again later to prove those values survive a reload. Counters such as Ads
 * and the logged events are read before a step and compared after it, so the assertions hold
 * whatever earlier setup already recorded.
 */
using System.Linq;
using LANRIDOR;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	static GameManager Manager { get { return GameManager.Instance; } }

	/// <summary>
	/// Reads the shown count from GBNHZshow; tests compare it with a value captured earlier, never
	/// with an absolute number.
	/// </summary>
	static int Ads { get { return GBNHZshow.Instance.shown; } }

	[Fact]
	public void MissionsCountTheirOwnTypePayAndTheLastOneWins()
	{
		Load();
		Mission.Progress(TaskType.GrowAChild, 1);
		WalkTo(GameObject.Find("Nest").transform.position, 1);
		// Three Eat taps at the nest, with short waits between them, are expected to finish the
		// first mission: the mission index moves to 1 and the next mission's text shows 0/1.
		Run("wait 0.1", "tap Eat", "wait 0.1", "tap Eat", "wait 0.1", "tap Eat");
		Assert.Equal("50", UIController.Instance.moneyText.text);
		Assert.Equal("Free a griffin and take her into your group 0/1", MissionManager.Instance.missionText.text);
		Assert.Equal(1, PlayerPrefs.GetInt("currentMission"));
		// Jumping the saved mission index to 5 and reloading makes the GetChildToAGroup progress
		// finish the last mission, which switches missionMode off, sets the Win state and shows
		// 350 money.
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
		// Each entry pairs the button that opens a panel with the one that closes it. Opening must
		// freeze time at 0 and show the panel name in brackets, and closing must restore 1 and the
		// Game state.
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
		// Page is expected to open the URL held in Scenes.GamePage, and Sound is checked through
		// the liftup AudioSource playing.
		Run("tap Pause", "tap Page", "tap Sound");
		Assert.Equal(Scenes.GamePage, Application.openedURL);
		Assert.True(GameObject.Find("griffin_fly_liftup").GetComponent<AudioSource>().isPlaying);
		// Nonzero progress is seeded so that Restart can be shown to reset allies, children and
		// the mission index to 0 and to unfreeze time.
		PlayerPrefs.SetInt("alliesCount", 2);
		PlayerPrefs.SetInt("currentMission", 3);
		PlayerPrefs.SetInt("childsCount", 1);
		Run("tap Restart");
		Assert.Equal(0, PlayerPrefs.GetInt("alliesCount"));
		Assert.Equal(0, PlayerPrefs.GetInt("childsCount"));
		Assert.Equal(0, PlayerPrefs.GetInt("currentMission"));
		Assert.Equal(1, Time.timeScale);
		Run("wait 0.1", "tap Pause", "tap MainMenu");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void WinShowsStarsByTheLevelsScoresAndKeepsTheBest()
	{
		Load();
		// With 250 scores, two of three stars light and 2 is saved under levelStars0. A later win
		// with 0 shows one star but keeps the saved 2, and a win with 300 raises it to 3.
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
		// At 3 seconds the text is still the second line of Show; by 4.1 seconds it has been
		// cleared to an empty string.
		Run("wait 3");
		Assert.Equal("info: Hello", Show().Split('\n')[1].TrimEnd());
		Run("wait 1.1");
		Assert.Equal("", Manager.infoText.text);
	}

	[Fact]
	public void BuyingSpendsSavedMoneyOrShowsTheNoMoneyPanel()
	{
		// Upgrade0 costs 100 here: 150 minus 100 leaves 50 on screen and in PlayerPrefs. The
		// second tap needs 200, so it is refused and Health stays at level 1.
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
		// Value is lowered first so the upgrade can be seen refilling it to the new maxValue of
		// 130.
		Ability<Health>().Value = 50;
		Run("tap Shop", "tap Upgrade0");
		Assert.Equal(130, Ability<Health>().maxValue);
		Assert.Equal(130, Ability<Health>().Value);
		Assert.Equal(1, PlayerPrefs.GetInt("Ability_Health_level0"));
		Assert.Contains("HealthRow level 1 price 200", Show());
		// Two more taps reach level 3, where the row shows no price. A further tap finds Upgrade0
		// gone from the screen.
		Run("tap Upgrade0", "tap Upgrade0");
		Assert.Contains("HealthRow level 3\n", Show().Replace("\r", ""));
		Run("tap Upgrade0");
		Assert.Contains("Upgrade0 is not on the screen", screen.ToString());
		// Upgrade1 is the fourth purchase; its ad has not appeared 4.4 seconds after the shop
		// closes but has by 4.6.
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

	[Fact]
	public void EachSkinKeepsItsOwnLevelsFromItsStartingLevel()
	{
		// Setting Ability_JumpAbility_bought2 makes HighJump appear once skin 2 is worn. Health
		// levels are kept per skin under keys ending in the skin index: skin 0 keeps level 3,
		// while skin 2 starts at 1, is raised to 2 and leaves the money at 0.
		PlayerPrefs.SetInt("scores", 1400);
		PlayerPrefs.SetInt("Ability_JumpAbility_bought2", 1);
		Load();
		Run("tap Shop", "tap Upgrade0", "tap Upgrade0", "tap Upgrade0", "wait 0.02", "tap Skin2", "tap CloseShop", "tap Shop");
		Assert.Contains("HealthRow level 1 price 200", Show());
		Assert.Equal(130, Ability<Health>().maxValue);
		Run("tap Upgrade0");
		Assert.Equal(2, PlayerPrefs.GetInt("Ability_Health_level2"));
		Assert.Equal(3, PlayerPrefs.GetInt("Ability_Health_level0"));
		Assert.Equal("0", UIController.Instance.moneyText.text);
		Run("tap CloseShop");
		Assert.Contains("HighJump", Show());
	}

	[Fact]
	public void SkinsAreBoughtWhenTheMoneyAllowsPutOnAndKept()
	{
		// With 400, Skin2 is refused and skin 0 stays selected. Skin1 is bought and leaves 100, so
		// it costs 300. Both taps are recorded in LANRIDORFlurry's events, including the refused
		// one.
		PlayerPrefs.SetInt("scores", 400);
		Load();
		CustomizeAbillity customize = Ability<CustomizeAbillity>();
		int events = LANRIDORFlurry.Instance.events.Count;
		Run("tap Shop", "tap Skin2");
		Assert.Contains("not enough money", Show());
		Assert.Contains("Skin0 Brown Selected", screen.ToString());
		Assert.Equal(0, customize.selected);
		Run("tap NoMoneyOk", "tap Skin1");
		Assert.Contains("Skin1 Golden Selected", Show());
		Assert.Contains("Skin0 Brown Select\n", screen.ToString().Replace("\r", ""));
		Assert.Equal("Golden", customize.startModel.GetComponent<Renderer>().material.name);
		Assert.Equal("100", UIController.Instance.moneyText.text);
		Assert.Equal(new[] { "Skin2", "Skin1" }, LANRIDORFlurry.Instance.events.Skip(events));
		// Switching between owned skins is free, since Skin0 and then Skin1 leave the money at
		// 100; the last choice is restored after Load.
		Run("tap Skin0");
		Assert.Equal("Brown", customize.startModel.GetComponent<Renderer>().material.name);
		Run("tap Skin1");
		Assert.Equal("100", UIController.Instance.moneyText.text);
		Load();
		Assert.Equal(1, Ability<CustomizeAbillity>().selected);
		Assert.Equal("Golden", Ability<CustomizeAbillity>().startModel.GetComponent<Renderer>().material.name);
		// With 600, Skin2 can be bought; it replaces startModel with a BlackGriffin clone instead
		// of only changing the material.
		PlayerPrefs.SetInt("scores", 600);
		Load();
		Run("tap Shop", "tap Skin2");
		Assert.Equal("BlackGriffin(Clone)", Ability<CustomizeAbillity>().startModel.name);
		Run("tap Skin0");
		Assert.Equal("Brown", Ability<CustomizeAbillity>().startModel.GetComponent<Renderer>().material.name);
	}

	[Fact]
	public void AdsShowOnEveryThirdPauseSeventhMapAndAfterQuietTime()
	{
		// Five earlier map opens are seeded. The third Pause brings the first ad and the seventh
		// map open the second, which also resets mapOpensCount to 0.
		PlayerPrefs.SetInt("currentMission", 6);
		PlayerPrefs.SetInt("mapOpensCount", 5);
		Load();
		int ads = Ads;
		Run("tap Pause", "tap Resume", "tap Pause", "tap Resume");
		Assert.Equal(ads, Ads);
		Run("tap Pause", "tap Resume", "tap Map", "tap CloseMap");
		Assert.Equal(ads + 1, Ads);
		Run("tap Map", "tap CloseMap");
		Assert.Equal(ads + 2, Ads);
		Assert.Equal(0, PlayerPrefs.GetInt("mapOpensCount"));
		// With no ad for about 150 seconds a quiet-time ad follows, not at 149 seconds but by
		// 150.1.
		Run("wait 149");
		Assert.Equal(ads + 2, Ads);
		Run("wait 1.1");
		Assert.Equal(ads + 3, Ads);
		Run("tap Pause", "tap Restart");
		// After Restart, one damage every 5 seconds for 160 seconds keeps any further ad from
		// showing.
		for (int i = 0; i < 32; i++)
		{
			Ability<Health>().ApplyDamage(1, false);
			Run("wait 5");
		}
		Assert.Equal(ads + 3, Ads);
	}

	[Fact]
	public void MenuCountersShowTheSavedValuesAndTodaysReward()
	{
		// Menu lines come from the saved scores, crystals and xp. In the game, AddMoney(30) on top
		// of 120 shows 150 in the Scores text after a short wait.
		PlayerPrefs.SetInt("scores", 120);
		PlayerPrefs.SetInt("crystals", 5);
		PlayerPrefs.SetInt("xp", 7);
		Load("Menu");
		Assert.Equal("Scores: 120\nCrystals: 5\nXp: 7\ndaily reward: Day1\n", Show().Replace("\r", ""));
		Load();
		Manager.AddMoney(30);
		Run("wait 0.1");
		Assert.Equal("150", GameObject.Find("Scores").GetComponent<UnityEngine.UI.Text>().text);
	}
}
