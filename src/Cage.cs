/*
 * Runs the timed opening of a cage with the shared UI progress bar. While isOpening is set, five
 * seconds count down and the bar shows the fraction that is left. Recent damage to the player
 * cancels opening, and any stop resets the timer. At zero the player's trigger is told the cage
 * has left and the cage is destroyed, which lifts its block on the AllyAbility.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cage : MonoBehaviour {

    public AllyAbility iAmBlocking;
    public Open open;
    public bool isOpening;
    public StatBar progress;

    private float timeToOpen = 5f;
    private bool check = false;
    private Health playerHealth;
    private MeshCollider MC;
    private PlayerTriggerCollider playersTrigger;

    void Start() {
        playerHealth = Player.Instance.GetAbility<Health>();
        MC = GetComponent<MeshCollider>();
        playersTrigger = Player.Instance.ptc;
    }

    void OnDestroy() {
        iAmBlocking.RemoveDeactivator(gameObject);
    }

    void Update() {
        if (isOpening && playerHealth.lastDamage + 10f > Time.realtimeSinceStartup) {
            isOpening = false;
            UIController.Instance.progressBar.gameObject.SetActive(false);
        }

        if (isOpening) {
            check = false;
            timeToOpen -= Time.deltaTime;
            // After two seconds timeToOpen is 3, so the bar shows 0.6.
            UIController.Instance.progressBar.FillAmount = timeToOpen / 5f;
            if (timeToOpen <= 0) {
                UIController.Instance.progressBar.gameObject.SetActive(false);
                playersTrigger.OnTriggerExit(MC);
                Destroy(this.gameObject);
            }
        } else {
            if (!check) {
                check = true;
                UIController.Instance.progressBar.gameObject.SetActive(false);
            }
            timeToOpen = 5f;
        }
    }
}
