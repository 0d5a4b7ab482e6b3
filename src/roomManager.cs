/*
 * Runs a match scene. On start it sets the rank from saved xp, spawns the local player at a random
 * SpawnPoint and sends its name to everyone. Bots and zombies spawn on request into lists that
 * characterControls empties when they die. The car is spawned once and later calls only reset its
 * saved life. Leaving the room flags the return and loads scene 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The match in a map scene: spawns the local player, bots and the player's car, keeps the rank,
/// and goes back to the lobby when the room is left.
/// </summary>
public class roomManager : MonoBehaviour
{
    public static roomManager Instance { get; private set; }
    public GUISkin skin;
    public GameObject[] classPrefabs;
    public skinItem[] customSkinsAllWep;
    public GameObject[] botAi;
    public int[] maxZombieOptions = new int[] { 2, 4, 6, 8, 10, 12, 14 };
    public int[] maxBotOptions = new int[] { 2, 4, 6, 8, 10, 12, 14 };
    public GameObject camFollow;
    public rankItem[] ranks;
    [HideInInspector]
    public rankItem curRank;
    public NetworkCar[] Cars;
    [HideInInspector]
    public string playerName = string.Empty;
    public List<GameObject> AllZombies = new List<GameObject>();
    public List<GameObject> AllBots = new List<GameObject>();
    public List<PhotonView> AllPlayers = new List<PhotonView>();
    public bool NormalExit;
    GameObject car;

    void Awake()
    {
        Instance = this;
        playerName = PlayerPrefs.GetString("name");
    }

    void Start()
    {
        // The rank runs first so that the name sent by setName already carries the rank tag.
        updateRank();
        GameObject player = Instantiate(classPrefabs[0], GetSpawnPoint().position, Quaternion.identity);
        player.GetComponent<PhotonView>().RPC("setName", PhotonTargets.AllBuffered, PhotonNetwork.playerName);
    }

    Transform GetSpawnPoint()
    {
        SpawnPoint[] points = FindObjectsOfType<SpawnPoint>();
        // At least one SpawnPoint must exist. Random.Range with ints excludes the top, so every
        // point can be picked.
        return points[Random.Range(0, points.Length)].transform;
    }

    public void updateRank()
    {
        // Each rank reached overwrites the last, so ranks must run from low to high xp. For
        // example, with ranks at 0, 500 and 1000 and 700 xp, the 500 rank wins. If no rank is
        // reached, curRank and the name stay unchanged.
        foreach (rankItem r in ranks)
        {
            if (PlayerPrefs.GetInt("xp") >= r.xp)
            {
                curRank = r;
                PhotonNetwork.playerName = "[" + curRank.abbreviation + "] " + playerName;
            }
        }
    }

    public void spawnBot(string botName)
    {
        foreach (GameObject ai in botAi)
        {
            // Matched by prefab name. Only the name Zombie goes to AllZombies; every other bot
            // goes to AllBots.
            if (ai.name != botName)
                continue;
            GameObject bot = Instantiate(ai, GetSpawnPoint().position, Quaternion.identity);
            if (botName == "Zombie")
                AllZombies.Add(bot);
            else
                AllBots.Add(bot);
        }
    }

    public NetworkCar GetCar()
    {
        foreach (NetworkCar c in Cars)
        {
            if (c.prefabName == PlayerPrefs.GetString("Infantrycar"))
                return c;
        }
        // No saved match falls back to the first car, so Cars must not be empty.
        return Cars[0];
    }

    public void RepairOrSpawnCar()
    {
        NetworkCar prefab = GetCar();
        // Every call resets the saved value under prefabName plus owns to the car's full Life. A
        // car already in the scene is kept, not replaced.
        PlayerPrefs.SetInt(prefab.prefabName + "owns", prefab.Life);
        if (!car)
            car = Instantiate(prefab.gameObject, GetSpawnPoint().position, Quaternion.identity);
    }

    void OnLeftRoom()
    {
        GameMode.Instance.ReturnFromLevel = true;
        SceneManager.LoadScene(0);
    }
}
