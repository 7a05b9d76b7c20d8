/*
 * Inspector data for upgrading an ability: the ability, its buy button, prices and level limits
 * per level, a progress Bar and a price label.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class UpgradableAbility : MonoBehaviour
{
	public Ability ability;
    public GameObject buyButton;
    public int[] levelsPrices;

	public Bar bar;

	public int[] levelsMax;
	public int[] levelsStart;
    public UnityEngine.UI.Text priceText;
}
