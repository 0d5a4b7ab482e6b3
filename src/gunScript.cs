using UnityEngine;

/// <summary>
/// A held gun: its weapon data and the ammo left.
/// </summary>
public class gunScript : MonoBehaviour
{
    public wepItem wep;
    public int ammo;

    public void AddAmmoForCrystals(wepItem wepItem)
    {
        ammo = wepItem.clipSize * wepItem.magazines;
    }
}
