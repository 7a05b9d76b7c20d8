/*
 * Each frame, after Animal's own Update, copies the Horizontal and Vertical input axes into the
 * MoveAbility that Start looks up.
 */
using UnityEngine;

/// <summary>
/// The griffin the player controls; the joystick drives its MoveAbility.
/// </summary>
public class Player : Animal
{
    private static Player instance;
    public static Player Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Player>();
            }
            return instance;
        }
    }

    public PlayerTriggerCollider ptc;
    public Rigidbody rb;

    private MoveAbility moveAbility;

    void Start()
    {
        moveAbility = GetAbility<MoveAbility>();
    }

    protected override void Update()
    {
        base.Update();
        // The Vertical axis goes into y and z stays 0.
        moveAbility.moveDirection = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
    }
}
