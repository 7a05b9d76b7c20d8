/*
 * One entry of the skin shop. It shows a skin's sprite, name and description with the price of its
 * Customizable. Clicks go to SkinsShop.SelectSkin, and each click logs an analytics event with the
 * index. SkinsShop.Awake fills the skin, customizable and index fields before Start reads them.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinShopItem : MonoBehaviour
{

	public Text priceText;
	public Text stateText;

	public Text skinName;
	public Text descriptionText;

	public Image skinImage;
	public Outline selectedOutline;

	public int price;
	public int index;

	public SkinsShop.Skin skin;
    public Customizable customizable;

	public SkinsShop shop;

	public bool Bought
	{
		// Write-only; a bought item hides its price and shows the state text instead.
		set {
			priceText.gameObject.SetActive (!value);
			stateText.gameObject.SetActive (value);
		}
	}

	void Start ()
	{
		Initialize ();
	}

	void Initialize ()
	{
		priceText.text = customizable.price.ToString();
        // Index 0 always shows as bought, whatever its Customizable says.
        Bought = index == 0 ? true : customizable.bought;
		skinImage.sprite = skin.sprite;

		skinName.text = skin.name;
		descriptionText.text = skin.description;
	}

	public void Select ()
	{
		shop.SelectSkin (index);
		LANRIDORFlurry.Instance.pSetEventStr ("Skin"+index.ToString());
	}
}
