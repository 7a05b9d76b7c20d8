/*
 * Each Act call aims moveDirection at the target, using the offset passed through XZ and clamped
 * to length 1. It zeroes the direction when there is no target or the target is within
 * reachDistance, and may then turn the animal to face it.
 */
using UnityEngine;

/// <summary>
/// Steers towards the target in the ground plane; moveDirection is in world space.
/// </summary>
public class PathFindAbility : PassiveAbility
{
    public Transform target;
    public Vector3 moveDirection;
    public bool needToLookAtTarget;
    public float reachDistance = 1;

    public bool TargetReached
    {
        get { return target != null && (target.position - animal.transform.position).XZ(Vector3.zero).magnitude <= reachDistance; }
    }

    public override void Act()
    {
        base.Act();
        if (target == null || TargetReached)
        {
            moveDirection = Vector3.zero;
            if (target != null && needToLookAtTarget && target != animal.transform)
            {
                animal.transform.LookAt(target.position.XZ(animal.transform.position));
            }
            return;
        }
        // An offset of length 5 becomes length 1, while one of 0.6 stays 0.6.
        moveDirection = Vector3.ClampMagnitude((target.position - animal.transform.position).XZ(Vector3.zero), 1);
    }
}
