/*
 * Keeps the index of the current mission and its progress, restores both from PlayerPrefs in Awake
 * and stores them through UpdateMission after each change. Progress counts only for the current
 * mission's type. Reaching the mission's count advances to the next one and pays its reward, and
 * finishing the last mission wins the game.
 */
using UnityEngine;
using UnityEngine.UI;
using LANRIDOR;

/// <summary>
/// Runs the missions in order; the current one and its progress are saved.
/// </summary>
public class MissionManager : MonoBehaviour
{
    private static MissionManager instance;
    public static MissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MissionManager>();
            }
            return instance;
        }
    }

    public Mission[] missions;
    public bool missionMode;
    public Text missionText;

    private int current;
    private int progress;

    void Awake()
    {
        current = PlayerPrefs.GetInt("currentMission");
        progress = PlayerPrefs.GetInt("missionProgress");
        UpdateMission();
    }

    public void AddProgress(TaskType type, int amount)
    {
        // missionMode is false once current equals missions.Length, so this check also keeps
        // missions[current] from being read past the end.
        if (!missionMode || missions[current].type != type)
        {
            return;
        }
        progress += amount;
        Mission mission = missions[current];
        // Extra progress is dropped: with count 3, progress 2 and amount 2, the total of 4
        // finishes the mission and the next one starts at 0.
        bool finished = progress >= mission.count;
        if (finished)
        {
            current++;
            progress = 0;
        }
        // Must run before the check below because it recomputes missionMode: finishing the last of
        // 3 missions makes current 3, which turns the mode off and leads to Win.
        UpdateMission();
        if (finished)
        {
            GameManager.Instance.Reward(mission.reward);
            if (!missionMode)
            {
                GameManager.Instance.Win();
            }
        }
    }

    public void Reset()
    {
        progress = 0;
        UpdateMission();
    }

    public void Restart()
    {
        current = 0;
        progress = 0;
        UpdateMission();
    }

    void UpdateMission()
    {
        PlayerPrefs.SetInt("currentMission", current);
        PlayerPrefs.SetInt("missionProgress", progress);
        missionMode = current < missions.Length;
        missionText.text = missionMode ? missions[current].description + " " + progress + "/" + missions[current].count : "";
    }
}
