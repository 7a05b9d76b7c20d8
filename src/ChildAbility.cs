/*
 * Runs a young animal's life. Start blocks the child's own peaceful and ally behaviour and slows
 * it to quarter speed. It also makes its mother, if there is one, stop being peaceful or an ally
 * and follow the child, creates a run target at home and registers with the trigger collider. Each
 * Act moves that target to a random spot within eatFoodRadius of home on both horizontal axes and
 * sends the child there. FixedUpdate drains the parent's timer bar over 90 seconds and calls
 * AllDie when time runs out. GrowUp undoes the child state, restores full speed and, if there is a
 * mother, shows particles and destroys her.
 */
using UnityEngine;

public class ChildAbility : PassiveAbility {

    public PlayerTriggerCollider triggerCollider;
    public Transform home;
    public Animal parentFemale;
    public MakeChildAbility parent;
    public LayerMask foodLayerMask;
    public float eatFoodRadius = 0.5f;
    public bool grown;


    private EatAbility eatAbility;
    private PathFindAbility pathFindAbility;
    private PeacefulAbility peacefulAbility;
    private AllyAbility allyAbility;
    private MoveAbility moveAbility;
    private Transform runTargetTransform;
    private PeacefulAbility parentPeacefulAbility;
    private AllyAbility parentAllyAbility;
    private PathFindAbility parentPathFindAbility;
    private CustomizeAbillity customizibleAbility;
    private Health healthAbility;
    public float childsBirthTime;

    protected override void Start() {
        base.Start();
        pathFindAbility = GetAbility<PathFindAbility>();
        peacefulAbility = GetAbility<PeacefulAbility>();
        allyAbility = GetAbility<AllyAbility>();
        moveAbility = GetAbility<MoveAbility>();
        customizibleAbility = GetAbility<CustomizeAbillity>();
        healthAbility = GetAbility<Health>();

        if (parentFemale != null) {
            parentAllyAbility = parentFemale.GetAbility<AllyAbility>();
            parentAllyAbility.AddDeactivator(this);
            parentPeacefulAbility = parentFemale.GetAbility<PeacefulAbility>();
            parentPeacefulAbility.AddDeactivator(this);
            parentPathFindAbility = parentFemale.GetAbility<PathFindAbility>();
            parentPathFindAbility.target = this.transform;
        }
        peacefulAbility.AddDeactivator(this);
        allyAbility.AddDeactivator(this);

		if (home != null) {
			runTargetTransform = new GameObject ("childRunTarget").transform;
			runTargetTransform.position = home.position;
		}

        moveAbility.speedMultiplyer = 0.25f;
        childsBirthTime = Time.time;

        triggerCollider.itemCheckers.Add(this);
    }

    public void ForceStart() {
        Start();
    }

    public override void Act() {
        base.Act();
        runTargetTransform.position = home.position +
            new Vector3(Random.Range(-1f, 1f) * eatFoodRadius, 0, Random.Range(-1f, 1f) * eatFoodRadius);
        pathFindAbility.target = runTargetTransform;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // Counts a death only when the object is already inactive with health exactly zero;
        // destroying an active or still-healthy child leaves the saved childsCount unchanged.
        if (!gameObject.activeInHierarchy && healthAbility.Value == 0) {
            parent.childsCount--;
            PlayerPrefs.SetInt("childsCount", parent.childsCount);
        }
    }

    public void GrowUp() { 
            parent.RemoveDeactivator(this);
            triggerCollider.itemCheckers.Remove(this);
			allyAbility.RemoveDeactivator(this);
            AddDeactivator(this);
            moveAbility.speedMultiplyer = 1f;
            // The animal root becomes three-quarters size, while the model inside is reset to unit
            // scale.
            animal.transform.localScale = Vector3.one * 0.75f;
            customizibleAbility.startModel.transform.localScale = Vector3.one;

            if (parentFemale != null) {
                GrowUpShow(GamePrefabs.Instance.childGrowUpParticles);
                Destroy(parentFemale.gameObject, 0.1f);
            }
    }

    public void GrowUpShow(GameObject growParticles) {
        GameObject part = Instantiate(growParticles, animal.transform.position, Quaternion.identity);
        Destroy(part, 3);
    }

    void FixedUpdate() {
        // Forty-five seconds after birth the bar shows 1 - 45/90 = 0.5; past 90 seconds the value
        // goes negative and the check below calls AllDie.
        parent.childsTimerBar.FillAmount = 1f - ((Time.time - childsBirthTime) / 90f);

        if (childsBirthTime + 90 < Time.time) {
            parent.AllDie();
        }
    }
}
