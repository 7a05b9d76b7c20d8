/*
 * Drives idle wandering and fleeing through the shared PathFindAbility target. Act, outside scene
 * index 0, either targets the animal itself or picks a random waypoint; standing requires full
 * health and happens on about half the calls when standPossibility is 0.5. Update gives a hurt
 * animal a new random waypoint when it first becomes scared and again each time it reaches its
 * target.
 */
using UnityEngine;

public class PeacefulAbility : PassiveAbility {
    private PathFindAbility pathFinder;
	private Health health;
    public float standPossibility = 0.5f;
    private bool scared;

    protected override void Start() {
        base.Start();
        pathFinder = GetAbility<PathFindAbility>();    
        health = GetAbility<Health>();
    }

	public override void Act (){
		base.Act();

        if (Application.loadedLevel != 0) {
            if (Random.value > standPossibility && health.Value == health.maxValue) {
                pathFinder.target = animal.transform;
            } else { 
                pathFinder.target = BotManager.Instance.wayPoints.RandomItem(); 
            }
        }
	}

    void Update() {
        if (!scared || pathFinder.TargetReached) {
            if (health.Value < health.maxValue) {
                scared = true;
                pathFinder.target = BotManager.Instance.wayPoints.RandomItem();
            }
        }
    }
	
}
