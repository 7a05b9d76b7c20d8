/*
 * Populates the level and keeps the bot count up. At start it places a random bot at each
 * waypoint, sometimes with an egg. It also places caged allies at distinct ally points, each with
 * two or three guardians around it. Each frame it checks one batch of the bots list, activating
 * bots near the player and deactivating distant ones, and spawns new bots at random waypoints
 * while the list holds fewer than maxBots. Bots add and remove themselves from the list in their
 * own Start and OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;
using LANRIDOR;

public class BotManager : MonoBehaviour
{
    private static BotManager instance;
    public static BotManager Instance
    {
        get
        {
            // Only searches the scene and never creates a manager, so callers can receive null.
            if(instance == null)
            {
                instance = FindObjectOfType<BotManager>();
            }
            return instance;
        }
    }

    public int maxBots = 200;
    public float maxBotDistance = 30;
    public int allysCount = 5;

    public int currentStep;
    public int botCheckStep = 10;

    public Transform[] wayPoints;
    public Transform[] allysPoints;
    public List<Bot> bots;

    public LayerMask lm;
    private RaycastHit hitOut;

    private List<Transform> pointsWithCage;
    private float sqrMaxBotDistance;
    private Transform player;
    private Transform botContainer;

    void Start()
    {
        botContainer = new GameObject("Container").transform;
        botContainer.parent = transform;
        pointsWithCage = new List<Transform>();
        player = Player.Instance.transform;
        // Comparing squared distances avoids a square root; a 30 m range becomes 900.
        sqrMaxBotDistance = maxBotDistance * maxBotDistance;
        Initialize();
    }

    void Update()
    {
        // Round-robin batches: with 25 bots and a step of 10, successive frames check 0 to 9, 10
        // to 19, and 20 to 24. Then 3 × 10 > 25 resets the step to 0.
        int startBot = currentStep * botCheckStep;
        for (int i = startBot; i < startBot + botCheckStep && i < bots.Count; i++)
        {
            CheckBot(bots[i]);
        }

        currentStep += 1;
        if (currentStep * botCheckStep > bots.Count)
        {
            currentStep = 0;
        }
        InstantiateBots();
    }

    void Initialize()
    {
        foreach (Transform transform in wayPoints)
        {
            GameObject newBot = Instantiate(GamePrefabs.Instance.bots.RandomItem(), transform.position, transform.rotation);
            newBot.transform.parent = botContainer;
            // About one waypoint in five also gets an egg. A ray cast straight up against lm moves
            // the egg to 1 m above the hit point, and the egg is not parented to the container.
            if (Random.Range(0f, 1f) < 0.2f)
            {
                newBot = Instantiate(GamePrefabs.Instance.egg, transform.position, transform.rotation);
                if(Physics.Raycast(newBot.transform.position, Vector3.up, out hitOut, Mathf.Infinity, lm))
                {
                    newBot.transform.position = hitOut.point + new Vector3(0, 1, 0);
                }
            }
        }
        for(int i = 0; i < allysCount; i++)
        {
            Transform newTransform = allysPoints.RandomItem();
            // Retries until it finds an unused point, so there must be at least allysCount ally
            // points or the loop cannot end.
            while (pointsWithCage.Contains(newTransform))
            {
                newTransform = allysPoints.RandomItem();
            }
            pointsWithCage.Add(newTransform);
            GameObject cage = Instantiate(GamePrefabs.Instance.cage.RandomItem(), newTransform.position, Quaternion.Euler(270, 0, 0));
            GameObject newBot = Instantiate(GamePrefabs.Instance.allys.RandomItem(), newTransform.position, newTransform.rotation);
            // Random.Range on ints excludes the upper bound and the limit is rolled again on every
            // check. Passes 0 and 1 always run, and pass 2 runs only when it rolls 3, so each cage
            // gets 2 or 3 guardians.
            for(int j = 0; j < Random.Range(2, 4); j++)
            {
                Vector3 offset = newTransform.position + new Vector3(Random.Range(-4, 4), 0, Random.Range(-4, 4));
                // Integer offsets run from -4 to 3 on each axis; an offset of zero is rerolled so
                // no guardian spawns exactly on the ally.
                while(offset == newTransform.position)
                {
                    offset = newTransform.position + new Vector3(Random.Range(-4, 4), 0, Random.Range(-4, 4));
                }
                GameObject guardian = Instantiate(GamePrefabs.Instance.bots.RandomItem(), offset, newTransform.rotation);
                guardian.GetComponent<Bot>().isGuardian = true;
                guardian.transform.parent = botContainer;
            }
            // The cage is registered as a deactivator of the ally's AllyAbility, and the cage is
            // told which ally it blocks.
            newBot.GetComponent<Animal>().GetAbility<AllyAbility>().AddDeactivator(cage);
			cage.GetComponent<Cage> ().iAmBlocking = newBot.GetComponent<Animal>().GetAbility<AllyAbility>();
            newBot.transform.parent = botContainer;
            cage.transform.parent = botContainer;
        }
    }

    void InstantiateBots()
    {
        // Deactivated bots stay in the list, so they still count toward maxBots.
        for (int i = 0; i < maxBots - bots.Count; i++)
        {
            GameObject newBot = Instantiate(GamePrefabs.Instance.bots.RandomItem(), wayPoints.RandomItem().position, Quaternion.identity);
            newBot.transform.parent = botContainer;
        }
    }

    void CheckBot(Bot bot)
    {
        float botDistance = (player.position - bot.transform.position).sqrMagnitude;
        if(botDistance > sqrMaxBotDistance)
        {
            bot.gameObject.SetActive(false);
        }
        else
        {
            bot.gameObject.SetActive(true);
        }
    }
}
