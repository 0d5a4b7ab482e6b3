/*
 * Keeps one persistent GameMode object that carries the mode, the random flag, the room password,
 * error text and a return flag between the lobby and a match. It also offers helpers for a random
 * mode, Russian mode names and a sniper check by prefabName.
 */
using UnityEngine;

/// <summary>
/// The chosen game mode and the state carried between the lobby and a match; kept across scenes,
/// and a second copy destroys itself.
/// </summary>
public class GameMode : MonoBehaviour
{
    public static GameMode Instance { get; private set; }

    public GameModes Mode;
    public bool RandomMode;
    public string Passw = string.Empty;
    public string ErrorText = string.Empty;
    public bool ReturnFromLevel;

    void Awake()
    {
        // A copy created when the scene loads again destroys itself before touching Instance, so
        // the first object keeps its state.
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public GameModes GetRandomMode()
    {
        // The int overload of Random.Range excludes its maximum, so only values below
        // GameModes.Random are drawn, never Random itself.
        return (GameModes)Random.Range(0, (int)GameModes.Random);
    }

    public string GetRuNameOfMode(GameModes mode)
    {
        switch (mode)
        {
            case GameModes.Armageddon: return "Армагеддон";
            case GameModes.Masher: return "Мясорубка";
            case GameModes.Deathmatch: return "Бой насмерть";
            case GameModes.Surrival: return "Выживание";
            case GameModes.Boss: return "Босс";
            case GameModes.PvP: return "Игрок против игрока";
            case GameModes.Sniper: return "Снайпер";
            default: return "Случайный";
        }
    }

    public bool isCurrentWepShiper(string prefabName)
    {
        foreach (wepItem gun in Lobby.Instance.guns)
        {
            if (gun.prefabName == prefabName && gun.isSniper)
                return true;
        }
        return false;
    }
}
