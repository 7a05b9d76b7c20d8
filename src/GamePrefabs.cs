/*
 * Holds the prefabs that BuildGame assigns; Instance finds the scene's GamePrefabs on first use
 * and caches it, searching again once Unity reports the cached one as null.
 */
using UnityEngine;

public class GamePrefabs : MonoBehaviour
{
    private static GamePrefabs instance;
    public static GamePrefabs Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GamePrefabs>();
            }
            return instance;
        }
    }

    public GameObject[] bots;
    public GameObject[] allys;
    public GameObject[] cage;
    public GameObject egg;
    public GameObject mapMark;
    public GameObject childBot;
    public GameObject makeChildParticles;
    public GameObject childGrowUpParticles;
}
