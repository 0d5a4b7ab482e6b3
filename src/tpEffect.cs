using UnityEngine;

/// <summary>
/// On a character: the point where the held weapon sits.
/// </summary>
public class tpEffect : MonoBehaviour
{
    public GameObject WeaponPoint;
}
