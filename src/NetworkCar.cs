/*
 * Reads a car's ownership from PlayerPrefs, along with which car and which upgrade of each type is
 * equipped. The upgrade checks take the car as a parameter and return false for a null upgrade.
 */
using UnityEngine;

/// <summary>
/// A car prefab. Owning it stores its remaining Life under prefabName + "owns".
/// </summary>
public class NetworkCar : MonoBehaviour
{
    public string prefabName;
    public string displayName;
    public Texture icon;
    public int Cost;
    public Currency CostCurrency;
    public int Life;
    public int RepairCost;
    public Currency RepairCurrency;
    public attachCarItem[] AllAwalAttachments;

    public bool CheckCarByed()
    {
        // Ownership depends only on whether the key exists, unlike ArmorItem's check for the value
        // 1, so a stored value of 0 still counts as owned.
        return PlayerPrefs.HasKey(prefabName + "owns");
    }

    public bool CheckCarEqiped()
    {
        return PlayerPrefs.GetString("Infantrycar") == prefabName;
    }

    public bool CheckCarUpgradeByed(NetworkCar car, attachCarItem up)
    {
        // Both upgrade keys use the upgrade's GameObject name rather than its prefabName field.
        return up && PlayerPrefs.GetInt(car.prefabName + up.name) == 1;
    }

    public bool CheckCarUpgradeEqiped(NetworkCar car, attachCarItem up)
    {
        return up && PlayerPrefs.GetString(car.prefabName + up.type) == up.name;
    }
}
