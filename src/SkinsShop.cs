/*
 * Skin shop UI. Awake clones the template item once per customizable entry, and Start selects the
 * stored choice. SelectSkin applies a skin that is already bought, or tries to buy it through
 * CustomizeAbillity. Either way it relabels all items, marks the selected one, and saves the index
 * to PlayerPrefs "activeskin".
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinsShop : MonoBehaviour
{
	[System.Serializable]
	public class Skin
	{
		public Sprite sprite;
		public string name;
		public string description;
	}

	public Skin[] skins;

	public CustomizeAbillity customize;

    public SkinShopItem templateSkin;

    public SkinShopItem[] skinsItems;

	public int selectedSkin;

	public Image[] pushSelectedSkinImages;


	void Awake ()
	{
		Transform container = templateSkin.transform.parent;
        // The template itself serves as item 0. The skins array must be at least as long as
        // customize.customizable, because item i takes skins[i].
        templateSkin.skin = skins[0];
        templateSkin.price = customize.customizable[0].price;
        skinsItems = new SkinShopItem[customize.customizable.Length];
        skinsItems[0] = templateSkin;
        for (int i = 1; i < customize.customizable.Length; i++)
        {
            Customizable c = customize.customizable[i];
            // Clones start as copies of the template and then get their own skin, customizable and
            // index. The parent is set to the template's container with the scale copied so the
            // layout matches.
            skinsItems[i] = Instantiate(templateSkin);
            skinsItems[i].transform.parent = container;
            skinsItems[i].transform.localScale = templateSkin.transform.localScale;
            skinsItems[i].skin = skins[i];
            skinsItems[i].customizable = c;
            skinsItems[i].index = i;
        }
	}

	void Start ()
	{
		SelectSkin (customize.selected);
	}

	void Update ()
	{

	}

	public void SelectSkin (int index)
	{
		if (customize.customizable[index].bought) {
			selectedSkin = index;
			customize.SetCustom (selectedSkin);
			foreach (Image pushSelectedSkinImage in pushSelectedSkinImages) {
				pushSelectedSkinImage.sprite = skins[selectedSkin].sprite;
			}
		} else {
			// If the purchase fails, selectedSkin keeps the previous skin, and the labels below
			// mark that one as Selected again.
			bool bought = customize.BuyCustom (index);

			skinsItems[index].Bought = bought;
			if (bought) {
				skinsItems[index].priceText.gameObject.SetActive (false); //hide price
				selectedSkin = index;
				foreach (Image pushSelectedSkinImage in pushSelectedSkinImages) {
					pushSelectedSkinImage.sprite = skins[selectedSkin].sprite;
				}
			}
		}

		foreach (SkinShopItem item in skinsItems) {
			item.stateText.text = "Select";
		}
		skinsItems [selectedSkin].stateText.text = "Selected";

		// Saved on every call, including a failed purchase, which stores the unchanged selection.
		PlayerPrefs.SetInt ("activeskin", selectedSkin);
	}
}
