using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An animal's reach: remembers what is inside it and offers each item to the abilities that check
/// items.
/// </summary>
public class PlayerTriggerCollider : MonoBehaviour
{
    public List<Ability> itemCheckers = new List<Ability>();
    public List<GameObject> collidedObjects = new List<GameObject>();

    public void OnTriggerEnter(Collider other)
    {
        // Destroyed objects never leave by themselves.
        collidedObjects.RemoveAll(o => o == null);
        GameObject item = other.gameObject;
        if (!collidedObjects.Contains(item))
        {
            collidedObjects.Add(item);
        }
        foreach (Ability checker in itemCheckers.ToArray())
        {
            checker.CheckItem(item);
        }
    }

    public void OnTriggerExit(Collider other)
    {
        collidedObjects.RemoveAll(o => o == null || o == other.gameObject);
        foreach (Ability checker in itemCheckers.ToArray())
        {
            checker.UncheckItem(other.gameObject);
        }
    }
}
