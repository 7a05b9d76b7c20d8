/*
 * Applies one of several cosmetic variants to an animal and, for the player, stores the choice and
 * purchases in PlayerPrefs. Start loads the selected index and bought flags for the player, with
 * entry 0 always owned, or picks a random variant for other animals, then calls SetCustom.
 * SetCustom either toggles prebuilt models or instantiates a replacement under startModel's
 * parent, then optionally assigns a material to every renderer under the current model, and saves.
 * BuyCustom charges through the game manager only for entries not yet bought.
 */
using UnityEngine;

[System.Serializable]
public class Customizable {
    public int price;
    public bool bought;
    public bool changeModel;
    public GameObject model;
    public bool changeMaterial;
    public Material material;
    public bool changeByInstantiating = true;
}

public class CustomizeAbillity : Ability {
    public GameObject startModel;
    public int selected = 0;

    public Customizable[] customizable;

    protected override void Start() {
        base.Start();

        if (animal == Player.Instance) {
            // The keys include the runtime type name, so each subclass keeps separate saved
            // settings; a key that was never saved reads as 0, the first variant.
            selected = PlayerPrefs.GetInt("Customizable_" + GetType() + "_selected");
            customizable[0].bought = true;
            for (int i = 1; i < customizable.Length; i++) {
                customizable[i].bought = PlayerPrefs.GetInt("Customizable_" + GetType() + "_" + i + "_bought") == 0 ? false : true;
            }
        } else {
            selected = Random.Range(0, customizable.Length);
        }

        SetCustom(selected);
    }

    public virtual void SetCustom(int set) {
        // An out-of-range index changes nothing, but the current state is still saved.
        if (set < customizable.Length) {
            selected = set;
            if (customizable[selected].changeModel) {
                if (!customizable[selected].changeByInstantiating) {
                    foreach (Customizable entry in customizable) {
                        entry.model.SetActive(false);
                    }
                    customizable[selected].model.SetActive(true);
                } else {
                    if (customizable[selected].model == null) {
                        Debug.Log("There is no model!");
                    }
                    else {
                        // The new model takes over startModel's position, rotation, parent and
                        // local scale, and then becomes startModel, so later model and material
                        // changes apply to it.
                        GameObject newModel = Instantiate(customizable[selected].model, startModel.transform.position, startModel.transform.rotation);
                        newModel.transform.parent = startModel.transform.parent;
                        newModel.transform.localScale = startModel.transform.localScale;
                        Destroy(startModel);
                        startModel = newModel;
                    }
                }
            }

            if (customizable[selected].changeMaterial) {
                if (customizable[selected].material == null) {
                    Debug.Log("There is no material!");
                }
                else {
                    Renderer[] rends = startModel.GetComponentsInChildren<Renderer>();
                    foreach (Renderer r in rends) {
                        r.material = customizable[selected].material;
                    }
                }
            }
        }

        SavePlayerPrefs();
    }

    public virtual bool BuyCustom(int index) {
        Customizable customizable = this.customizable[index];
        if (!customizable.bought && LANRIDOR.GameManager.Instance.Buy(customizable.price)) {
            customizable.bought = true;
            selected = index;
            SetCustom(selected);
            return true;
        } else { SetCustom(selected); }
        return false;
    }

    void SavePlayerPrefs() {
        if (playerAbility) {
            PlayerPrefs.SetInt("Customizable_" + GetType() + "_selected", selected);

            for (int i = 1; i < customizable.Length; i++) {
                PlayerPrefs.SetInt("Customizable_" + GetType() + "_" + i + "_bought", customizable[i].bought ? 1 : 0);
            }
        }
    }

    
}
