using UnityEngine;

/// <summary>
/// A map button: the scene it loads and the game modes it allows.
/// </summary>
public class mapItem : MonoBehaviour
{
    public string levelToLoad;
    public GameModes[] AllowGameModes;
    public bool selected;
}
