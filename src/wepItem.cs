/*
 * Describes a weapon and reads the player's saved choices for it from PlayerPrefs. Ownership is
 * stored under prefabName plus owns, and equipment under Infantrywep or Infantrysec by class. Each
 * attachment slot is stored under prefabName plus the slot's AttachType name. The getters map a
 * saved name back to the attachItem or skinItem it names.
 */
using UnityEngine;

/// <summary>
/// A weapon prefab: shop data, stats and the attachments and skins it accepts.
/// </summary>
public class wepItem : MonoBehaviour
{
    public string prefabName;
    public string displayName;
    public string description;
    public string descriptionRU;
    public Texture icon;
    public int cost;
    public Currency cur;
    public Quality quality;
    public ClassWeapoon classWep;
    public GameObject classFor;
    public bool isSniper;
    public int NumberInAnimator;

    public float accuracy;
    public float rateOfFire;
    public float range;
    public int minDamage;
    public int maxDamage;
    public int clipSize;
    public int magazines;

    public GameObject[] barrelAttachments;
    public GameObject[] sightAttachments;
    public GameObject[] gearAttachments;
    public GameObject[] magazineAttachments;
    public skinItem[] customSkins;

    public bool CheckByed()
    {
        return PlayerPrefs.GetInt(prefabName + "owns") == 1;
    }

    public bool CheckEqiped()
    {
        // Only Secondary weapons use the sec key; every other class shares Infantrywep.
        string key = classWep == ClassWeapoon.Secondary ? "Infantrysec" : "Infantrywep";
        return PlayerPrefs.GetString(key) == prefabName;
    }

    public attachItem GetBarrelOnWep(wepItem wep)
    {
        // The list and key come from the wep argument, not this object. For example, prefabName
        // rifle with AttachType.barrel reads the key riflebarrel.
        return GetSaved(wep.barrelAttachments, wep.prefabName + AttachType.barrel);
    }

    public attachItem GetSightOnWep(wepItem wep)
    {
        return GetSaved(wep.sightAttachments, wep.prefabName + AttachType.sight);
    }

    public attachItem GetGearOnWep(wepItem wep)
    {
        return GetSaved(wep.gearAttachments, wep.prefabName + AttachType.gear);
    }

    public attachItem GetMagazineOnWep(wepItem wep)
    {
        return GetSaved(wep.magazineAttachments, wep.prefabName + AttachType.magazine);
    }

    public skinItem GetSkinOnWep(wepItem wep)
    {
        string saved = PlayerPrefs.GetString(wep.prefabName + AttachType.skin);
        // Shared skins come from Lobby when it exists, else from roomManager, so one of the two
        // must be in the scene.
        skinItem[] shared = Lobby.Instance ? Lobby.Instance.customSkinsAllWep : roomManager.Instance.customSkinsAllWep;
        // The weapon's own skins are searched before the shared ones, so they win when both hold
        // the saved name.
        foreach (skinItem skin in wep.customSkins)
        {
            // Matches on the object name, not prefabName, the same value attachItem.CheckEqiped
            // compares against.
            if (skin.name == saved)
                return skin;
        }
        foreach (skinItem skin in shared)
        {
            if (skin.name == saved)
                return skin;
        }
        return null;
    }

    attachItem GetSaved(GameObject[] attachments, string key)
    {
        // If no attachment's object name equals the saved value, the result is null.
        string saved = PlayerPrefs.GetString(key);
        foreach (GameObject attachment in attachments)
        {
            if (attachment.name == saved)
                return attachment.GetComponent<attachItem>();
        }
        return null;
    }
}
