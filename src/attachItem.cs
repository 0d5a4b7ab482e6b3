using UnityEngine;

/// <summary>
/// An attachment prefab; owned and equipped per weapon under keys that start with the weapon's
/// prefabName.
/// </summary>
public class attachItem : MonoBehaviour
{
    public string prefabName;
    public string displayName;
    public Texture icon;
    public int cost;
    public Currency cur;
    public Quality quality;
    public AttachType type;

    public float accuracy;
    public float rateOfFire;
    public float range;
    public int minDamage;
    public int maxDamage;
    public int clipSize;
    public int magazines;

    public bool CheckByed(wepItem wep)
    {
        return PlayerPrefs.GetInt(wep.prefabName + name) == 1;
    }

    public bool CheckEqiped(wepItem wep)
    {
        return PlayerPrefs.GetString(wep.prefabName + type) == name;
    }
}
