/*
 * Adds this object as a deactivator of the parent Ability once it starts, and takes it off again
 * when the object is destroyed.
 */
using UnityEngine;

public class AbilityDelayedDeactivator : MonoBehaviour
{
    public Ability parent;

    void Start()
    {
        parent.AddDeactivator(gameObject);
    }

    void OnDestroy()
    {
        parent.RemoveDeactivator(gameObject);
    }
}
