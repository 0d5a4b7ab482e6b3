using UnityEngine;

/// <summary>
/// A car's gun.
/// </summary>
public class CarWep : MonoBehaviour
{
    public int ammo;
    public int clipSize;
}
