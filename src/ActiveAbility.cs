/*
 * Adds activators to the deactivator rule: the ability is on only while no deactivator and at
 * least one activator are registered. Each state change calls OnEnable or OnDisable directly. For
 * the player's animal, these toggle the on-screen button, and the cooldown child follows the same
 * state. Update drops entries whose Unity objects were destroyed and reapplies the state every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActiveAbility : Ability
{
    [SerializeField]
    protected List<Object> activators;

    public Button button;
    public Sprite buttonSprite;
    public float coolDown;
    private btnCd buttonCoolDown;
    public bool disableButtonOnDeactivate = true;

    protected override void Awake()
    {
        base.Awake();
        activators = new List<Object>();
    }

    protected override void Start()
    {
        base.Start();

        if (Application.loadedLevel != 0)
        {
            if (playerAbility)
            {
                // Searches inactive children too, since the cooldown object may be hidden at this
                // point.
                buttonCoolDown = button.GetComponentInChildren<btnCd>(true);
            }
        }
        // Applied again because base.Start already ran this override before buttonCoolDown was
        // found, so only now does the cooldown object follow the state.
        UpdateState();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        //one ability object for all animals; menu scenes have no buttons
        if (animal == Player.Instance && button != null)
        {
            button.interactable = true;
            if (disableButtonOnDeactivate)
                button.gameObject.SetActive(true);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (animal == Player.Instance)
        {
            if (button != null)
            {
                button.interactable = false;
                if (disableButtonOnDeactivate) 
                    button.gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("Button missing!");
            }
        }
    }

    protected virtual void Update()
    {
        // Walks forward and steps the index back after each removal, so the element shifted into
        // slot i is checked as well.
        for (int i = 0; i < activators.Count; i++)
        {
            if (activators[i] == null)
            {
                activators.RemoveAt(i);
                i--;
            }
        }
        for (int i = 0; i < deactivators.Count; i++)
        {
            if (deactivators[i] == null)
            {
                deactivators.RemoveAt(i);
                i--;
            }
        }
        UpdateState();
    }

    protected override void UpdateState()
    {
        bool enable = deactivators.Count == 0 && activators.Count > 0; 
        if (disableAbilityItself)
        {
            gameObject.SetActive(enable);
        }
        if ( enable)
        {
            // These hooks are called by hand on every recompute, not only when Unity toggles the
            // object, so with disableAbilityItself they can run twice: once from SetActive and
            // once here.
            OnEnable();
        }
        else
        {
            OnDisable();
        }
        if (buttonCoolDown != null)
        {
            buttonCoolDown.gameObject.SetActive(enable);
        }
    }

    public void AddActivator(Object activator)
    {
        if (!activators.Contains(activator))
        {
            activators.Add(activator);
            UpdateState();
        }
    }

    public bool RemoveActivator(Object activator)
    {
        bool res = activators.Remove(activator);
        UpdateState();
        return res;
    }

    public virtual void ClearActivators()
    {
        // Leaves deactivators untouched; the ability stays off until a new activator arrives.
        while (activators.Count > 0)
            activators.RemoveAt(0);
        UpdateState();
    }

}
