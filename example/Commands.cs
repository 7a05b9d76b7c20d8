/*
 * Drives the game from text and prints its screen back as text. Run splits each input line into
 * words and finds the button named by the second word, using the same Name rule that Show prints.
 * It then dispatches on the first word to Host axes and waits, button clicks, the hold actions in
 * Scenes.holds, or a scene load. Show reads the loaded scene's singletons and components and
 * writes a fixed set of lines, so its output changes only when the scene does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's input, one command a line, and the screen printed as text.
/// </summary>
public static class Commands
{
	/// <summary>
	/// Loads the scene by name, then runs one frame so that the next command already sees the new
	/// scene's objects.
	/// </summary>
	public static void Load(string scene)
	{
		Application.LoadLevel(scene);
		Host.Wait(Host.FrameTime);
	}

	/// <summary>
	/// Parses with the invariant culture, so "0.5" reads as one half whatever the machine's locale;
	/// text that is not a number throws.
	/// </summary>
	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	public static void Run(string line, TextWriter output)
	{
		// Runs of spaces collapse, so "tap   Jump" gives the two words tap and Jump.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines whose first word begins with # are skipped without output.
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		string name = words.Length > 1 ? words[1] : "";
		// The lookup runs for every command; for "axis 1 0" it searches for a button named "1" and
		// finds none. Only tap and hold use the result.
		Button button = FindButton(name);
		switch (words[0])
		{
			case "axis":
				// axis needs two number words after it, horizontal then vertical: "axis 0 1" sets
				// Horizontal 0 and Vertical 1.
				Host.SetAxis("Horizontal", Number(words[1]));
				Host.SetAxis("Vertical", Number(words[2]));
				break;
			case "tap":
			case "hold":
				// A hold reaches Scenes.holds only for a button that exists and is interactable,
				// and the name must also be a key there; in the Game scene only Sprint is.
				if (button == null || !button.interactable)
					output.WriteLine(name + (button == null ? " is not on the screen" : " is greyed out"));
				else if (words[0] == "tap")
				{
					button.onClick.Invoke();
					// As in Unity, the frame after a tap runs before the next input: a scene it loaded has started.
					Host.Wait(Host.FrameTime);
				}
				else
					Scenes.holds[name](true);
				break;
			case "release":
				// release skips the button checks and calls the hold action with false directly; a
				// name missing from holds throws KeyNotFoundException.
				Scenes.holds[name](false);
				break;
			case "wait":
				// The number is passed to Host.Wait as it stands, e.g. "wait 2.5".
				Host.Wait(Number(words[1]));
				break;
			case "show":
				Show(output);
				break;
			case "load":
				Load(name);
				break;
			default:
				// The whole line is echoed, so a mistyped command can be seen in the output.
				output.WriteLine("unknown command: " + line);
				break;
		}
	}

	// Buttons shown on the screen; a skin item's button is named by its index.
	public static string Name(Button button)
	{
		// An item with index 1 is named "Skin1"; any other button goes by its GameObject name as
		// given in Scenes.
		SkinShopItem item = button.GetComponent<SkinShopItem>();
		return item != null ? "Skin" + item.index : button.name;
	}

	/// <summary>
	/// Only these four colours have names.
	/// </summary>
	static readonly Dictionary<string, Color> colours = new Dictionary<string, Color>
	{
		{ "white", Color.white }, { "yellow", Color.yellow }, { "red", Color.red }, { "green", Color.green }
	};

	/// <summary>
	/// Colours compare exactly; no match leaves FirstOrDefault's default pair, whose Key is null,
	/// so "other" is printed.
	/// </summary>
	static string Colour(Color c) { return colours.FirstOrDefault(p => p.Value.Equals(c)).Key ?? "other"; }

	/// <summary>
	/// Two decimals in the invariant culture: 0.5f prints as 0.50.
	/// </summary>
	static string F2(float value) { return value.ToString("F2", CultureInfo.InvariantCulture); }

	static Button FindButton(string name)
	{
		// FindObjectsOfType returns only active objects, so a button on a hidden panel is reported
		// as not on the screen; if two share a name, the first returned is used.
		return UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => Name(b) == name);
	}

	static void Show(TextWriter output)
	{
		// Level index 0 gets only the counters and the daily reward, the objects BuildMenu
		// creates; every other level is read as the Game scene.
		if (Application.loadedLevel == 0)
		{
			foreach (CounterUpdater counter in UnityEngine.Object.FindObjectsOfType<CounterUpdater>())
				output.WriteLine(counter.name + ": " + counter.GetComponent<Text>().text);
			output.WriteLine("daily reward: " + UnityEngine.Object.FindObjectOfType<DailyReward>().todayImage.sprite.name);
			return;
		}
		GameManager gm = GameManager.Instance;
		Player player = Player.Instance;
		// The not-enough-money note appears only while that panel is active, and the star count
		// only in the Win state.
		output.WriteLine("[" + gm.state + "] money " + UIController.Instance.moneyText.text + ", time " + Time.time.ToString("F1", CultureInfo.InvariantCulture)
			+ (gm.noMoneyPanel.activeSelf ? ", not enough money" : "") + (gm.state == GameManager.GameState.Win ? ", stars " + gm.starsEnabled.Count(s => s.activeSelf) : ""));
		output.WriteLine("info: " + gm.infoText.text);
		output.WriteLine("mission: " + MissionManager.Instance.missionText.text);
		// Only bars whose objects are active in the hierarchy are listed, so EnemyHealth appears
		// only after AttackAbility.ShowEnemyHealth turns it on.
		output.WriteLine("bars: " + string.Join(", ", Scenes.bars.Where(b => b.Value.gameObject.activeInHierarchy).Select(b => b.Key + " " + F2(b.Value.FillAmount))));
		output.WriteLine("screen: fade " + F2(UIController.Instance.fader.color.a) + ", damage flash " + F2(UIController.Instance.damageFader.color.a)
			+ ", sky exposure " + F2(RenderSettings.skybox.GetFloat("_Exposure")) + ", ambient " + F2(RenderSettings.ambientIntensity));
		// A button's image is named where it has one: Grab shows Grab, Release or Feed.
		output.WriteLine("buttons: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => Name(b)
			+ (b.GetComponent<Image>()?.sprite != null ? "[" + b.GetComponent<Image>().sprite.name + "]" : "") + (b.interactable ? "" : "(grey)"))));
		GrabAbility grab = player.GetAbility<GrabAbility>();
		// Flying means the Rigidbody is kinematic; each StatAbility prints its rounded value over
		// its maximum, e.g. "Health 100/100".
		output.WriteLine("player at " + player.transform.position + (player.rb.isKinematic ? " flying" : "") + ", "
			+ string.Join(", ", player.abilities.OfType<StatAbility>().Select(s => s.GetType().Name + " " + Math.Round(s.Value) + "/" + s.maxValue))
			+ (grab.foodInMouth != null ? ", carrying " + grab.foodInMouth.name : ""));
		output.WriteLine("allies " + player.GetAbility<GetAllysAbility>().allies.Count + ", young " + UnityEngine.Object.FindObjectsOfType<ChildAbility>().Length);
		// Covers animals within 15 units of the player, the player excluded; a specialFood-tagged
		// animal prints carcass in place of its health.
		foreach (Animal animal in UnityEngine.Object.FindObjectsOfType<Animal>().Where(a => a != player && Vector3.Distance(a.transform.position, player.transform.position) < 15))
		{
			Health health = animal.GetAbility<Health>();
			output.WriteLine("  " + animal.name + " " + animal.side + (animal.CompareTag("specialFood") ? " carcass" : " " + Math.Round(health.Value) + "/" + health.maxValue)
				+ " at " + Vector3.Distance(animal.transform.position, player.transform.position).ToString("F1", CultureInfo.InvariantCulture)
				+ " " + animal.transform.position + (animal.GetComponent<Rigidbody>().isKinematic ? " flying" : ""));
		}
		// The Map state adds each mark with its colour name, then each egg mark.
		if (gm.state == GameManager.GameState.Map)
		{
			foreach (Renderer mark in gm.mapMarksContainer.GetComponentsInChildren<Renderer>())
				output.WriteLine("  mark " + mark.name + " " + Colour(mark.material.color) + " at " + mark.transform.position);
			foreach (EggMark mark in UnityEngine.Object.FindObjectsOfType<EggMark>())
				output.WriteLine("  mark egg at " + mark.transform.position);
		}
		if (gm.state == GameManager.GameState.Shop)
		{
			// The Shop state lists each upgrade row's level, with a price only while its buy
			// button is active, then each skin item under its Skin name.
			foreach (UpgradableAbility row in UnityEngine.Object.FindObjectsOfType<UpgradableAbility>())
				output.WriteLine("  " + row.name + " level " + row.bar.Fill + (row.buyButton.activeSelf ? " price " + row.priceText.text : ""));
			foreach (SkinShopItem item in UnityEngine.Object.FindObjectsOfType<SkinShopItem>())
				output.WriteLine("  Skin" + item.index + " " + item.skinName.text + (item.priceText.gameObject.activeSelf ? " price " + item.priceText.text : "") + " " + item.stateText.text);
		}
		// The last line gives GBNHZshow's shown value, the opened URL if there is one, and the
		// names of the audio sources playing.
		output.WriteLine("ads " + GBNHZshow.Instance.shown + (Application.openedURL != null ? ", page " + Application.openedURL : "")
			+ ", sounds " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.name)));
	}
}
