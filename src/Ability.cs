/*
 * Base component for an animal's abilities. An ability counts as active only while its deactivator
 * list is empty: any object switches it off by adding itself and back on by removing itself. Start
 * marks whether the owner is the player and whether scene index 0 is loaded, then applies the
 * state. By default the component's own GameObject is shown or hidden along with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ability : MonoBehaviour {

    public Animal animal;
    public bool active;
    [HideInInspector]
    public bool playerAbility;
    [HideInInspector]
    public bool inMenu;

    [SerializeField]
    protected List<Object> deactivators;
    public int level;
    public bool disableAbilityItself=true;

    protected virtual void Awake()
    {
        // Reset in Awake, so any serialized entries are dropped at runtime.
        deactivators = new List<Object>();
    }

    protected virtual void Start()
    {
        if (animal == Player.Instance)
        {
            playerAbility = true;
        }
        if (Application.loadedLevel == 0)
        {
            inMenu = true;
        }
        UpdateState();
    }

    protected virtual void OnEnable()
    {
    }
    protected virtual void OnDisable()
    {
    }

    protected virtual void UpdateState()
    {
        active = deactivators.Count == 0;
        if (disableAbilityItself)
        {
            gameObject.SetActive(deactivators.Count == 0);
        }
    }

    /// <summary>
    /// Duplicates are ignored, so an object added twice still needs only one removal. State is
    /// recomputed only when the list actually changed.
    /// </summary>
    public void AddDeactivator(Object deactivator)
    {
        if (!deactivators.Contains(deactivator))
        {
            deactivators.Add(deactivator);
            UpdateState();
        }
    }

    public bool RemoveDeactivator(Object deactivator)
    {
        // Returns whether the object was present, but the state is recomputed either way.
        bool res = deactivators.Remove(deactivator);
        UpdateState();
        return res;
    }

    public virtual void Act()
    {
    }

    public T GetAbility<T>() where T : Ability
    {
        return animal.GetAbility<T>();
    }

    public virtual bool CheckItem(GameObject item)
    {
        return true;
    }

    public virtual void UncheckItem(GameObject item)
    {
    } 

    public virtual void UpdateLevel()
    {
    }

    protected virtual void OnDestroy()
    {

    }
}
