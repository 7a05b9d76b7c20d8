using UnityEngine;

namespace LANRIDOR
{
    public enum CounterType
    {
        Scores,
        Crystals,
        Xp
    }

    /// <summary>
    /// The menu's counters, read from the saved values.
    /// </summary>
    public class MenuManager : MonoBehaviour
    {
        public int scores;
        public int crystals;
        public int xp;

        void Awake()
        {
            scores = PlayerPrefs.GetInt("scores");
            crystals = PlayerPrefs.GetInt("crystals");
            xp = PlayerPrefs.GetInt("xp");
        }
    }
}
