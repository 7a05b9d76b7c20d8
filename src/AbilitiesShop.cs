/*
 * Sells ability upgrades and purchases for each skin, and keeps each ability's level or bought
 * flag in PlayerPrefs. Each key is built from the ability's runtime type name plus the skin index.
 * LoadPlayerPrefs reads the skin index into id, restores levels and bought flags, and raises
 * levels to the skin's starting level; it runs on Awake, OnEnable and Start. Upgrade spends money
 * through GameManager, raises the level, saves every entry and counts upgrades per skin.
 * UpdateScreen redraws bars, buttons and prices every frame.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using LANRIDOR;

[Serializable]
public class BuyableAbility
{
	public Ability ability;
	public GameObject container;
	public int price;
	public bool bought;
	public Text priceText;
}

public class AbilitiesShop : MonoBehaviour
{
	public bool isStat;
	public BuyableAbility[] buyableAbilities;
	public UpgradableAbility[] upgradableAbilities;

	/// <summary>
	/// Skin index read from "activeskin". Every PlayerPrefs key here ends with it, so each skin
	/// keeps separate levels and purchases. It also indexes levelsStart and levelsMax.
	/// </summary>
	public int id;
	public StatAbility[] stats;
	private void Awake()
	{
		LoadPlayerPrefs();
		UpdateScreen();
	}

	private void OnEnable()
	{
		LoadPlayerPrefs();
		UpdateScreen();
	}

	private void Start()
	{
		LoadPlayerPrefs();

		UpdateScreen();
	}

	void LoadPlayerPrefs()
	{
		id = PlayerPrefs.GetInt("activeskin", 0);
		foreach (UpgradableAbility ability in upgradableAbilities)
		{
			// A missing key reads as 0, so an ability never saved starts at level 0; for skin 2
			// the key is "Ability_" + full type name + "_level2".
			ability.ability.level = PlayerPrefs.GetInt("Ability_" + ability.ability.GetType().FullName + "_level" + id);
			ability.ability.UpdateLevel();
		}
		foreach (BuyableAbility ability in buyableAbilities)
		{
			// Any stored nonzero value counts as bought. Unbought abilities get this shop as a
			// deactivator and bought ones have it removed, so the shop gates their use.
			ability.bought = (PlayerPrefs.GetInt("Ability_" + ability.ability.GetType().FullName + "_bought" + id) == 0) ? false : true;
			if (!ability.bought)
			{
				ability.ability.AddDeactivator(this);
			}
			else
			{
				ability.ability.RemoveDeactivator(this);
			}
		}

		foreach (UpgradableAbility ability in upgradableAbilities)
		{
			// Levels are raised to the skin's starting level, which is then applied.
			if (ability.ability.level < ability.levelsStart[id])
			{
				ability.ability.level = ability.levelsStart[id];
				ability.ability.UpdateLevel();
			}
		}
	}

	void SavePlayerPrefs()
	{
		foreach (UpgradableAbility ability in upgradableAbilities)
		{
			PlayerPrefs.SetInt("Ability_" + ability.ability.GetType().FullName + "_level" + id, ability.ability.level);
		}
		foreach (BuyableAbility ability in buyableAbilities)
		{
			PlayerPrefs.SetInt("Ability_" + ability.ability.GetType().FullName + "_bought" + id, ability.bought ? 1 : 0);
		}
	}

	public void Upgrade(int index)
	{
		UpgradableAbility upgradAbility = upgradableAbilities[index];
		Ability ability = upgradAbility.ability;
		// Two caps apply: the skin's levelsMax entry and the length of levelsPrices, since going
		// up from level n costs levelsPrices[n]. With three prices, levels 0 to 2 can be upgraded,
		// so the top level is 3.
		if (ability.level < upgradAbility.levelsMax[id])
		{
			if (ability.level < upgradAbility.levelsPrices.Length)
			{
				int levelForUpgrade = ability.level;
				// The level rises only when Buy returns true; otherwise only the screen refresh
				// below runs.
				if (GameManager.Instance.Buy(upgradAbility.levelsPrices[levelForUpgrade]))
				{
					ability.level++;
					ability.UpdateLevel();
					StatAbility statAbility = ability as StatAbility;
					if (statAbility != null)
					{
						statAbility.UpdateToMaxValue();
					}
					SavePlayerPrefs();

					// Per-skin upgrade counter. The delayed ad fires only on the fourth successful
					// upgrade, because the count keeps rising past 4.
					int count = PlayerPrefs.GetInt("abilitiesUpgradesCount" + id) + 1;
					if (count == 4)
					{
						AdsControl.Instance.ShowDelayedAds(4.5f);
					}
					PlayerPrefs.SetInt("abilitiesUpgradesCount" + id, count);
				}
			}

			UpdateScreen();
		}
	}

	private void Update()
	{
		UpdateScreen();
	}

	private void UpdateScreen()
	{
		foreach (UpgradableAbility upgradAbility in upgradableAbilities)
		{
			Ability ability = upgradAbility.ability;
			// The bar fill is the raw level number.
			upgradAbility.bar.Fill = ability.level;
			// At or past the last priced level the buy button and price are hidden; otherwise the
			// price shown is the cost of the next level.
			if (ability.level >= upgradAbility.levelsPrices.Length)
			{
				upgradAbility.buyButton.SetActive(false);
				upgradAbility.priceText.gameObject.SetActive(false);
			}
			else
			{
				upgradAbility.buyButton.SetActive(true);
				upgradAbility.priceText.gameObject.SetActive(true);
				upgradAbility.priceText.text = upgradAbility.levelsPrices[ability.level].ToString();
			}
		}
	}
}
