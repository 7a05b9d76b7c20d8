/*
 * Holds a female flag and a link to an AllyAbility; it has no behaviour.
 */
using UnityEngine;

public class home : MonoBehaviour
{
    public bool isFemale;
    public AllyAbility female;
}
