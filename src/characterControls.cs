/*
 * Holds a character's health and applies damage arriving by the ApplyDamage RPC. Each hit flashes
 * the owner's HUD and marks the collider hit. A fatal hit removes a bot or zombie for good, or
 * resets a player's health and moves it to a random spawn point.
 */
using UnityEngine;

/// <summary>
/// A player or bot body: health, and the damage RPC that kills and respawns it.
/// </summary>
public class characterControls : MonoBehaviour
{
    public static characterControls Instance { get; private set; }
    public GameObject fpsCam;
    public int health = 100;
    int maxHealth;

    void Awake()
    {
        // Keeps the inspector value of health so that a respawn can restore it.
        maxHealth = health;
        // Only the local player carries the HUD.
        if (GetComponent<PlayerGUI>())
            Instance = this;
    }

    [PunRPC]
    public void ApplyDamage(int damage, string attacker, string part)
    {
        PlayerGUI gui = GetComponent<PlayerGUI>();
        if (gui && GetComponent<PhotonView>().isMine)
            gui.ShowBloodyScreen();
        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            if (col.name == part && PlayerGUI.Instance)
                PlayerGUI.Instance.hitCol(col);
        }
        health -= damage;
        // Any result at or below zero counts as a death. For example, 30 health taking 50 damage
        // gives -20.
        if (health > 0)
            return;
        if (PlayerGUI.Instance)
            PlayerGUI.Instance.gotKill(attacker);
        // No PlayerGUI means a bot or zombie: it leaves both of roomManager's lists and is
        // destroyed, and no deaths are counted for it.
        if (!gui)
        {
            roomManager.Instance.AllBots.Remove(gameObject);
            roomManager.Instance.AllZombies.Remove(gameObject);
            Destroy(gameObject);
            return;
        }
        if (GetComponent<PhotonView>().isMine)
            PlayerPrefs.SetInt("deaths", PlayerPrefs.GetInt("deaths") + 1);
        health = maxHealth;
        SpawnPoint[] points = FindObjectsOfType<SpawnPoint>();
        transform.position = points[Random.Range(0, points.Length)].transform.position;
    }
}
