using UnityEngine;

public enum TaskType
{
    Eat,
    FindFemale,
    MoveFemaleToHome,
    MakeAChild,
    GrowAChild,
    GetChildToAGroup
}

[System.Serializable]
public class Mission
{
    public TaskType type;
    public int count = 1;
    public int reward;
    public string description;

    /// <summary>
    /// Counts toward the current mission when its type matches.
    /// </summary>
    public static void Progress(TaskType type, int amount)
    {
        MissionManager.Instance.AddProgress(type, amount);
    }
}
