/*
 * Each frame, holds the mark under its parent at a fixed height of -0.5 with a fixed rotation,
 * whatever way the parent turns.
 */
using UnityEngine;

public class EggMark : MonoBehaviour
{
    void Update()
    {
        transform.position = new Vector3(transform.parent.position.x, -0.5f, transform.parent.position.z);
        transform.rotation = Quaternion.Euler(90f, 180f, 0f);
    }
}
