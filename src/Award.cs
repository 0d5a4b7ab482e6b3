using UnityEngine;

/// <summary>
/// An award prefab under Resources/Awards; collected when a PlayerPrefs key of its name exists.
/// </summary>
public class Award : MonoBehaviour
{
    public string NameAwardEN;
}
