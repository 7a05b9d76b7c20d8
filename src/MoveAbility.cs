/*
 * Moves the animal on each Act tick from moveDirection: x turns and y drives forward or back. On
 * the ground the transform moves straight ahead. When the Rigidbody is kinematic the animal counts
 * as flying: it climbs or dives along a slanted direction and is capped at height 90. Update
 * drains endurance while kinematic.
 */
using UnityEngine;

public class MoveAbility : PassiveAbility {
	public float moveSpeed = 1;
	public float speedMultiplyer = 1;
	public float rotateSpeed = 90;
	public float jumpMultiplier = 1;
	public Vector3 moveDirection;
	public float maxMoveBackSpeed = 0.3f;

	float timeInFlight = 0;
	Rigidbody rb;
	Endurance endurance;

	public AudioSource fly;

	// Use this for initialization
	protected override void Start()
	{
		rb = animal.GetComponent<Rigidbody>();
		base.Start();
		endurance = GetAbility<Endurance>();
		if (Application.loadedLevel != 0 && playerAbility)
		{
			fly = GameObject.Find("griffin_fly_2").GetComponent<AudioSource>();
		}
	}
	
	void Update()
	{
		if (rb.isKinematic)
		{
			timeInFlight += Time.deltaTime;
			// Each full second spent kinematic subtracts 1 from endurance, and the timer then
			// restarts at 0.
			if (timeInFlight >= 1)
			{
				timeInFlight = 0;
				if (endurance)
				{
					endurance.Value--;
				}
			}
		}
	}

	public override void Act()
	{
		base.Act();
		// Backward input is scaled by maxMoveBackSpeed before normalising, so y = -1 becomes -0.3.
		if (moveDirection.y < 0)
		{
			moveDirection.y *= maxMoveBackSpeed;
		}

		// Clamps diagonal input to length 1 so that turning while moving is no faster than moving
		// alone.
		if (moveDirection.magnitude > 1) 
			moveDirection.Normalize();
		
		if (!rb.isKinematic)
		{
			animal.transform.Translate(Vector3.forward * moveDirection.y * moveSpeed * speedMultiplyer * refreshTime);
			animal.transform.Rotate(Vector3.up * moveDirection.x * rotateSpeed * refreshTime);
			animal.animator.SetFloat("moveForward", moveDirection.y * speedMultiplyer);
			animal.animator.SetFloat("rotate", moveDirection.x);
		}
		else
		{
			if (fly && !fly.isPlaying)
			{
				fly.Play();
			}
			Vector3 flyDirection;
			if (moveDirection.y > 0)
			{
				flyDirection = Vector3.forward + Vector3.up;
			}
			else
			{
				// Times the negative input, pulling back dives steeply: 8 down for every 1 forward.
				flyDirection = 8 * Vector3.up - Vector3.forward;
			}
			// With forward input y = 1, the step is (0, 1.5, 1.5) times speed, multiplier and
			// refreshTime.
			flyDirection = 1.5f * flyDirection;

			animal.transform.Translate(flyDirection * moveDirection.y * moveSpeed * speedMultiplyer * refreshTime);
			animal.transform.Rotate(Vector3.up * moveDirection.x * rotateSpeed * refreshTime);
			// Height is clamped at 90 in world space.
			if (animal.transform.position.y > 90)
			{
				animal.transform.position = new Vector3(animal.transform.position.x, 90, animal.transform.position.z);
			}
			animal.animator.SetFloat("moveForward", moveDirection.y * speedMultiplyer);
			animal.animator.SetFloat("rotate", moveDirection.x);			
		}
	}
}
