/*
 * Base for creatures that collects the Ability components found in its children, links each one
 * back to this animal, and serves them by type. It also keeps an optional map mark aligned with
 * the animal every frame and destroys that mark together with the animal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class Animal : MonoBehaviour
{
    public enum Side
    {
        Ally,
        Neutral,
        Enemie
    }

    public Side side;

    [HideInInspector]
    public List<Ability> abilities;
    
    public AudioSource[] audioSources;

    private Dictionary<Type, Ability> abilitiesDictionary;
    
    public Animator animator;

    [SerializeField] protected GameObject mapMark;

    void OnValidate()
    {
        // Also runs from Awake when the list was never filled, so each ability's animal field is
        // set before any lookup.
        abilities = new List<Ability>(GetComponentsInChildren<Ability>());
        foreach (Ability ability in abilities)
        {
            ability.animal = this;
        }
    }

    protected void Awake()
    {
        if(abilities == null)
        {
            OnValidate();
        }

        abilitiesDictionary = new Dictionary<Type, Ability>();
        foreach (Ability ability in abilities)
        {
            // Keyed by exact runtime type, so the first ability of each concrete type wins and
            // later duplicates stay reachable only through the list.
            if (!abilitiesDictionary.ContainsKey(ability.GetType()))
            {
                abilitiesDictionary.Add(ability.GetType(), ability);
            }
        }

        animator = GetComponentInChildren<Animator>();
        audioSources = GetComponentsInChildren<AudioSource>(true);
    }

    /// <summary>
    /// Matches the exact type only, unlike the generic version; a subclass is not found under its
    /// base type and null is returned.
    /// </summary>
    public Ability GetAbility(Type type)
    {
        Ability outAbility;
        if (abilitiesDictionary.TryGetValue(type, out outAbility))
        {
            return outAbility;
        }
        return null;
    }

    public T GetAbility<T>() where T : Ability
    {
        Ability outAbility;
        // The exact type is tried first, and then the list is scanned for the first ability that
        // casts to T, for example a subclass requested by its base type. Any hit is cached under
        // typeof(T) so the scan runs once per type.
        if (abilitiesDictionary.TryGetValue(typeof(T), out outAbility))
        {
            return outAbility as T;
        }

        foreach (Ability ability in abilities)
        {
            try
            {
                // A failed reference cast throws InvalidCastException, which the catch swallows
                // before moving on to the next ability.
                T outAbilityOfType = (T)ability;
                if (outAbilityOfType != null)
                {
                    abilitiesDictionary.Add(typeof(T), outAbilityOfType);
                    return outAbilityOfType;
                }
            }
            catch (Exception)
            {
                //not this ability
            }
        }

        return null;
    }

    protected virtual void Update()
    {
        if(mapMark != null)
        {
            // Moves the mark to follow the animal across the map and copies the animal's rotation.
            mapMark.transform.position = transform.position.XZ(mapMark.transform.position);
            mapMark.transform.rotation = transform.rotation;
        }
    }

    protected virtual void OnDestroy()
    {
        Destroy(mapMark);
    }
}
