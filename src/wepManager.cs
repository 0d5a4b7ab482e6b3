using UnityEngine;

/// <summary>
/// The player's weapons; the ammo button (touch zone 11) buys ammo for the current gun.
/// </summary>
public class wepManager : MonoBehaviour
{
    public int grenadeAmmo = 1;

    void Update()
    {
        if (TouchController.Instance && TouchController.Instance.GetZone(11).JustUniPressed())
        {
            gunScript gun = GetComponentInChildren<gunScript>();
            projectileLauncher launcher = GetComponentInChildren<projectileLauncher>();
            PFab.Instance.BuyAmmoOrRepairCar(gun ? gun.wep : launcher.wep);
        }
    }
}
