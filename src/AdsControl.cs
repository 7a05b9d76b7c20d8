/*
 * Singleton that shows ads through GBNHZshow on three triggers: every third pause, every seventh
 * map opening outside mission mode, and a timer checked in Update. Every display goes through
 * ShowAds, which stamps lastAds, so any ad restarts the timer. The object survives scene loads,
 * and the player's Health is looked up again whenever it is missing.
 */
using UnityEngine;
using System.Collections;

public class AdsControl : MonoBehaviour {
	private static AdsControl _instance;

	public static AdsControl Instance{
		get{
			// Searches the scene first and creates a new object only if none exists, so the getter
			// does not return null.
			if(_instance == null)
			{
				_instance = FindObjectOfType<AdsControl>();
				if(_instance == null)
				{
					_instance = new GameObject("AdsControl", typeof(AdsControl)).GetComponent<AdsControl>();
				}
			}
			
			return _instance;
		}
	}

	private int countPauses;
	private int countUpgrades;
	private int countWinLose;
    private float lastAds;

    Health playerHealth;

	// Use this for initialization
	void Awake () {
		if(_instance == null)
		{
			_instance = this;
		}
		else if(_instance != this)
		{
			// A second copy is disabled, not destroyed, and the first one stays the instance.
			gameObject.SetActive(false);
		}
	}
	void Start () {
		DontDestroyOnLoad (gameObject);
		countWinLose = PlayerPrefs.GetInt ("countWinLose", 0);
        playerHealth = Player.Instance.GetAbility<Health>();
    }

	public void CountPauses(){
		// Calls one and two only count up, and the third call finds 2, shows ads and resets the
		// counter.
		if (countPauses == 2) {
            ShowAds();
            countPauses=0;
		} else {
			countPauses++;
		}
	}

	public void CountMaps(){
		if (!MissionManager.Instance.missionMode) {
			// The count is kept in PlayerPrefs, so it carries across sessions; at 7 it shows ads
			// and stores 0.
			int count = PlayerPrefs.GetInt ("mapOpensCount");
			count += 1;
			if (count == 7) {
                ShowAds();
                count = 0;
			}
			PlayerPrefs.SetInt ("mapOpensCount", count);
		}
	}

	private void ShowAds(){
        lastAds = Time.realtimeSinceStartup;
        GBNHZshow.Instance.ShowNow ();
	}

    public void Update()
    {
        // Watches the current player's Health after a load; the menu has none.
        if (playerHealth == null && Player.Instance != null)
        {
            playerHealth = Player.Instance.GetAbility<Health>();
        }
        // Real time is used so that time spent paused with timeScale 0 still counts. For example,
        // with the last ad at 200 s and the last damage at 340 s, both limits are 350 s, so the
        // next ad shows once real time passes 350 s.
        if(lastAds + 150f < Time.realtimeSinceStartup && playerHealth.lastDamage + 10f < Time.realtimeSinceStartup)
        {
             ShowAds();
        }
    }

    public void ShowDelayedAds(float delay)
    {
        StartCoroutine(ShowDelayedAdsCoroutine(delay));
    }

    IEnumerator ShowDelayedAdsCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowAds();
    }
}
