/*
 * Animal driven by AI: each frame it turns a world direction, taken from pathfinding or else aimed
 * at the player, into local move input for its MoveAbility. Guardians stand still unless they are
 * chasing the player. A bot can turn to face its reached target, and a flying bot sits and freezes
 * while in its nest. On start it registers with BotManager and creates colored map marks for
 * allies and bosses. A dead bot that touches the ground becomes solid and fully frozen.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIDOR;

public class Bot : Animal
{
    private MoveAbility moveAbility;
    private FlyAbility flyAbility;
    private PathFindAbility pathFindAbility;
    private AgressiveAbility agressiveAbility;
    private AllyAbility allyAbility;
    
    public bool mustLookOnTarget;
	private Health health;
	public bool isGuardian;

    private CapsuleCollider CC;
    private Rigidbody rb;

    void Start()
    {
        CC = GetComponent<CapsuleCollider>();
        rb = GetComponent<Rigidbody>();
        moveAbility = GetAbility<MoveAbility>();
        flyAbility = GetAbility<FlyAbility>();
        pathFindAbility = GetAbility<PathFindAbility>();
        agressiveAbility = GetAbility<AgressiveAbility>();
        allyAbility = GetAbility<AllyAbility>();

        // Registers with the manager that culls and counts bots; removed again in OnDestroy. An ally
        // restored at the start is no bot.
        if (allyAbility == null || !allyAbility.isAlly)
            BotManager.Instance.bots.Add(this);
		if (isGuardian) {
			// A guardian paths toward its own transform, so it stays at its post until its
			// aggressive ability retargets the pathfinder.
			pathFindAbility.target = gameObject.transform;
		}
        CreateMark();
        health = GetAbility<Health>();
    }

    void CreateMark()
    {
        // Allies get a green mark if they can be children and a yellow mark otherwise; bosses get
        // a red mark. Other bots get no mark, and Animal.Update skips the null mark.
        if (GetAbility<AllyAbility>())
        {
            GameObject prefab = GamePrefabs.Instance.mapMark;
            mapMark = Instantiate(prefab, transform.position, prefab.transform.rotation);
            mapMark.transform.parent = GameManager.Instance.mapMarksContainer;
            Renderer re = mapMark.GetComponentInChildren<Renderer>();
            // Reading .material gives this renderer its own material instance, so the color change
            // does not recolor other marks.
            Material mat = re.material;
            if (GetAbility<ChildAbility>())
            {
                mat.color = Color.green;
            }
            else
            {
                mat.color = Color.yellow;
            }
        }else if (GetAbility<BossAbility>())
        {
            GameObject prefab = GamePrefabs.Instance.mapMark;
            mapMark = Instantiate(prefab, transform.position, prefab.transform.rotation);
            mapMark.transform.parent = GameManager.Instance.mapMarksContainer;
            Renderer re = mapMark.GetComponentInChildren<Renderer>();
            Material mat = re.material;
            mat.color = Color.red;
        }
    }

    protected override void Update()
    {
        base.Update();
        Vector3 moveDirection;
		// A guardian not chasing the player stands still.
		if (isGuardian && agressiveAbility.pathFinder.target != agressiveAbility.player) {
			moveDirection = Vector3.zero;
		} else if (pathFindAbility) {
            // Converts the pathfinder's world direction into the bot's local axes, so x means
            // sideways and z means forward.
            moveDirection = transform.InverseTransformDirection(pathFindAbility.moveDirection);
        }
        else
        {
            // Without a pathfinder, the player's position relative to the bot serves as the
            // direction.
            moveDirection = transform.InverseTransformPoint(Player.Instance.gameObject.transform.position);
            // Drops the height; the next line reads the horizontal components.
            moveDirection = new Vector3(moveDirection.x, 0, moveDirection.z);
        }

        // The local forward axis z is passed as the y component, giving MoveAbility a
        // two-dimensional sideways and forward input.
        moveAbility.moveDirection = new Vector3(moveDirection.x, moveDirection.z);

        if (mustLookOnTarget && pathFindAbility.TargetReached && health.Value > 0)
        {
            // Flattening the target to the bot's own height keeps the turn level, with no tilting
            // up or down.
            transform.LookAt(pathFindAbility.target.position.XZ(transform.position));
        }

        if (flyAbility != null)
        {
            if (flyAbility.isInNest)
            {
                animator.SetBool("ForceSit", true);
                // In the nest, all position and rotation axes are frozen; outside it, only
                // rotation is locked, so physics still moves the bot.
                rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
            else
            {
                animator.SetBool("ForceSit", false);
                rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Ground"))
        {
            Debug.Log("triggered");
            if (health && health.Value <= 0)
            {
                // Once dead and touching Ground, the collider stops being a trigger and the body
                // is fully frozen, so the body lies on the ground instead of sinking through it.
                if (CC)
                {
                    CC.isTrigger = false;
                }
                if (rb)
                {
                    rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The Instance getter only searches the scene and can return null while the scene is torn
        // down, hence the checks.
        if (BotManager.Instance != null && BotManager.Instance.bots != null)
        {
            BotManager.Instance.bots.Remove(this);
        }
    }
}
