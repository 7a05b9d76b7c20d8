/*
 * Creates a BossStartPos marker at the boss's spawn position under the game manager's map-marks
 * container, and destroys the marker together with the boss. Start also looks up the boss's
 * aggressive and path-finding abilities.
 */
using UnityEngine;
using LANRIDOR;

public class BossAbility : PassiveAbility {
    private Transform startPos;
    private AgressiveAbility agressiveAbility;
    private PathFindAbility pathFindAbility;

    protected override void Start() {
        base.Start();

        startPos = new GameObject("BossStartPos").transform;
        startPos.position = transform.position;
        startPos.parent = GameManager.Instance.mapMarksContainer;
        
        agressiveAbility = GetAbility<AgressiveAbility>();
        pathFindAbility = GetAbility<PathFindAbility>();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // The marker goes with the boss; at scene teardown it may be gone already.
        if (startPos) { Destroy(startPos.gameObject); }
    }
}
