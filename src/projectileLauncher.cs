using UnityEngine;

/// <summary>
/// A held launcher: its weapon data and the projectiles left.
/// </summary>
public class projectileLauncher : MonoBehaviour
{
    public wepItem wep;
    public int ammo;

    public void AddAmmoForCrystals(wepItem wepItem)
    {
        ammo = wepItem.clipSize * wepItem.magazines;
    }
}
