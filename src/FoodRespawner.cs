/*
 * Recycles a food item instead of destroying it. beEaten, called when the item is eaten, returns
 * it to its starting parent, position and rotation, tells the player's trigger that it has left,
 * and hides it and disables its collider. Update then counts down RespawnTime seconds, after which
 * beUnEanten shows the item again and resets the timer for the next cycle.
 */
using UnityEngine;
using System.Collections;

public class FoodRespawner : MonoBehaviour {

	private const float RespawnTime = 15f;

	private bool needResp = false;
	private SphereCollider SC;
	private MeshRenderer MR;
	private Vector3 initPosition;
	private Quaternion initRotation;
	private Transform myParent;
	private Rigidbody rb;
	private PlayerTriggerCollider trigger;

	/// <summary>
	/// Starts at RespawnTime; beUnEanten resets it for the next cycle.
	/// </summary>
	float timeToRespawn = RespawnTime;

	void Start () {
		trigger = Player.Instance.ptc;
		rb = GetComponent<Rigidbody> ();
		SC = GetComponent<SphereCollider> ();
		MR = GetComponent<MeshRenderer> ();
		myParent = transform.parent;
        initPosition = transform.position;
        initRotation = transform.rotation;
	}

	public void beEaten(){
		transform.parent = myParent;
		// The trigger is told the item has left before the collider is disabled.
		trigger.OnTriggerExit (SC);
		transform.position = initPosition;
		transform.rotation = initRotation;
		SC.enabled = false;
		MR.enabled = false;
		needResp = true;
	}

	private IEnumerator stopColide(){
		yield return new WaitForSeconds (0.1f);
		SC.enabled = false;
	}

	private void beUnEanten(){
		SC.enabled = true;
		MR.enabled = true;
		needResp = false;
		timeToRespawn = RespawnTime;
	}
	
	void Update () {
		if (needResp == true) {
			timeToRespawn -= Time.deltaTime;

			if(timeToRespawn <= 0){
				beUnEanten();
			}
		}
	}
}
