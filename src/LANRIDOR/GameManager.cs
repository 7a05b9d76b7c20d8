/*
 * Per-scene game controller. SetGameState switches the UI by enabling only the panels tied to the
 * new state. The button handlers pair each state with a timeScale, 0 for overlays and 1 for play.
 * The money total is held in scores, saved to PlayerPrefs "scores" on every change, and pushed to
 * UIController. Win turns level scores into 1 to 3 stars and keeps the best count per level; Lose
 * pauses and shows an ad. Info messages show for three seconds and then fade out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace LANRIDOR
{
    public class GameManager : MonoBehaviour
    {
        private static GameManager instance;

        public GameState state;
        public Panel[] panels;


        [Header("Game Parameters")]
        public int ScoresOnCurrentLevel = 0; // Scores earned on the current level
        public int scores; // Amount of scores
        public int crystals;
        public int xp;

        [Header("GUI")]
        public GameObject[] starsEnabled;	// Winning screen
        public GameObject[] starsDisabled;	// Winning screen
		public GameObject noMoneyPanel;
		public GameObject loadingPanel;		//Loading messages
        public Text infoText;

        private Coroutine infoCoroutine;

        public Text textScores;        // Number of collected scores

        [Header("Main Camera")]
        public Camera cameraMain;
        public AudioListener cameraAudioListener;

        [Header("Sounds")]
        public AudioSource soundEffects;
        public AudioSource music;

        public Transform mapMarksContainer;


        /// <summary>
        /// Only searches the scene and never creates one, so the getter can return null.
        /// </summary>
        public static GameManager Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = FindObjectOfType<GameManager>();
                }
                return instance;
            }
        }

        public void OpenGameURL(string sURL)
        {
            Application.OpenURL(sURL);
        }

        public void ButtonRestart()
        {
            // Mission and child-making progress are reset before the reload. timeScale is global
            // and survives a scene load, so it is set back to 1 first.
            MissionManager.Instance.Restart();

            MakeChildAbility mca = Player.Instance.GetAbility<MakeChildAbility>();
            if(mca != null)
            {
                mca.Restart();
            }

            Time.timeScale = 1;
            Application.LoadLevel("Game");
        }

        public void ButtonNextLevel()
        {
            Debug.Log("<color=yellow><b>Уровень " + (PlayerPrefs.GetInt("levelCurrent") + 1) + " загружен</b></color>");
            Time.timeScale = 1;
            // Advances only while below levelMax, so the last level reloads itself.
            if (PlayerPrefs.GetInt("levelCurrent") < PlayerPrefs.GetInt("levelMax"))
            {
                PlayerPrefs.SetInt("levelCurrent", PlayerPrefs.GetInt("levelCurrent") + 1); // Starting level + 1
            }

            Application.LoadLevel("Game");
        }

        public void SoundPlay(string s)
        {
            // Plays the AudioSource on the first object found with this exact name.
            GameObject.Find(s).GetComponent<AudioSource>().Play();
        }

        public void ButtonMainMenu()
        {
            Time.timeScale = 1;
            Application.LoadLevel("Menu");
        }

        public void ButtonPause(bool pauseOn)
        {
            if (pauseOn)
            {
                Time.timeScale = 0;
                SetGameState(GameState.Pause);
            }
            else
            {
                Time.timeScale = 1;
                SetGameState(GameState.Game);
            }
        }

        public void ButtonShop(bool shopOn)
        {
            if (shopOn)
            {
                Time.timeScale = 0;
                SetGameState(GameState.Shop);
            }
            else
            {
                Time.timeScale = 1;
                SetGameState(GameManager.GameState.Game);
            }
        }

        public void ButtonMap(bool mapOn)
        {
            if (mapOn)
            {
                Time.timeScale = 0;
                SetGameState(GameState.Map);
            }
            else
            {
                Time.timeScale = 1;
                SetGameState(GameState.Game);
            }
        }

        public void Win()
        {
            Time.timeScale = 0;
            int countStar = 0;

            // Adds the level's scores to the stored total read from PlayerPrefs, not to the scores
            // field.
            PlayerPrefs.SetInt("scores", PlayerPrefs.GetInt("scores") + ScoresOnCurrentLevel);
            SetGameState(GameManager.GameState.Win);
            //Подсчет звезд
            if (ScoresOnCurrentLevel >= 300)
            {
                countStar = 3;
            }
            else if (ScoresOnCurrentLevel >= 200)
            {
                countStar = 2;
            }
            else
            {
                countStar = 1;
            }

            for (int i = 0; i < countStar; i++)
            {
                starsEnabled[i].SetActive(true);
                starsDisabled[i].SetActive(false);
            }
            for (int i = countStar; i < 3; i++)
            {
                starsEnabled[i].SetActive(false);
                starsDisabled[i].SetActive(true);
            }
            // The per-level star record under "levelStars" plus the level number only ever rises;
            // a worse run keeps the old best.
            if (PlayerPrefs.GetInt("levelStars" + PlayerPrefs.GetInt("levelCurrent")) < countStar)
            {
                PlayerPrefs.SetInt("levelStars" + PlayerPrefs.GetInt("levelCurrent"), countStar);
            }
        }

        public void Lose()
        {
            Time.timeScale = 0;
            SetGameState(GameManager.GameState.Lose);
            GBNHZshow.Instance.ShowNow();
        }

        void Awake()
        {
            ScoresOnCurrentLevel = 0;
            // Loads the saved total in Awake so the money display is right before Start switches
            // to the Game state.
            scores = PlayerPrefs.GetInt("scores");
            UIController.Instance.SetMoney(scores);
        }

        // Use this for initialization
        void Start()
        {
			SetGameState(GameState.Game);
        }

        public bool Buy(int price)
        {
            // For example, with 100 scores and a price of 150 nothing is deducted, the no-money
            // panel opens and false is returned. A successful purchase is saved immediately.
            if (scores >= price)
            {
                scores = scores - price;
                PlayerPrefs.SetInt("scores", scores);
                UIController.Instance.SetMoney(scores);
                return true;
            }
            else
            {
                noMoneyPanel.SetActive(true);
                return false;
            }
        }

        public void AddMoney(int add)
        {
            scores = scores + add;
            PlayerPrefs.SetInt("scores", scores);
            UIController.Instance.SetMoney(scores);
        }

        public void Reward(int reward)
        {
            scores += reward;
            PlayerPrefs.SetInt("scores", scores);
            UIController.Instance.SetMoney(scores);
        }

        public void SetGameState(GameState _state)
        {
            state = _state;
            // Each panel's objects are active only when that panel's state matches. An object
            // listed under several panels ends up with the result of the last one, and null
            // entries are skipped.
            foreach (Panel p in panels)
            {
                foreach(GameObject go in p.gameObjects)
                {
                    if(go != null)
                    {
                        go.SetActive(p.state == state);
                    }
                }
            }
        }

        public void HideAll(float duration)
        {
            StartCoroutine(HideAllCoroutine(duration));
        }

        IEnumerator HideAllCoroutine(float duration)
        {
            // Waits duration seconds of real time, one frame per yield, so it still runs while
            // timeScale is 0.
            float t = Time.realtimeSinceStartup + duration;
            while(t > Time.realtimeSinceStartup)
            {
                yield return 0;
            }
        }

        public void Resurrect()
        {
            // The state and timeScale are restored before the player's health is revived.
            SetGameState(GameState.Game);
            Time.timeScale = 1;
            Health playerHealth = Player.Instance.GetAbility<Health>();
            playerHealth.Resurrect();
        }

        public void ShowInfo(string info)
        {
            if(infoCoroutine != null)
            {
                // Stops the previous message's coroutine so its fade does not blank the new text.
                StopCoroutine(infoCoroutine);
            }
            infoCoroutine = StartCoroutine(ShowInfoCoroutine(info));
        }

        IEnumerator ShowInfoCoroutine(string info)
        {
            infoText.text = info;
            Color textColor = Color.white;
            infoText.color = textColor;
            // WaitForSeconds runs on scaled time, so the three seconds do not pass while the game
            // is paused.
            yield return new WaitForSeconds(3);
            float t = Time.realtimeSinceStartup;
            while(t + 1 > Time.realtimeSinceStartup && textColor.a > 0)
            {
                // Alpha falls linearly from 1 to 0 over one real second; for example, it is 0.75 a
                // quarter second in.
                textColor.a = t + 1 - Time.realtimeSinceStartup;
                infoText.color = textColor;
                yield return 0;
            }
            textColor.a = 0;
            infoText.color = textColor;
            infoText.text = string.Empty;
        }

        public enum GameState
        {
            Game,
            Pause,
            Shop,
            Win,
            Lose,
			Map
        }

        [System.Serializable]
        public class Panel
        {
            public GameState state;
            public GameObject[] gameObjects;
            public Vector2 initialSize;
        }
    }
}
