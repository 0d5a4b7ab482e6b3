/*
 * Reads and shows what a character wears, using PlayerPrefs and the inspector arrays. The Get
 * methods find the saved skin, or an owned and saved piece of armour. The Apply methods only
 * change visuals, switching child objects or the renderer's material to match a name.
 */
using UnityEngine;

/// <summary>
/// On the class prefab and the demo character: the character skins and armour it can wear, and
/// which of them it shows.
/// </summary>
public class cosmeticMan : MonoBehaviour
{
    public SkinItem[] cosmetics;
    public ArmorItem[] Equipments;

    public SkinItem GetCurrentSkin()
    {
        SkinItem defaultSkin = null;
        foreach (SkinItem skin in cosmetics)
        {
            // The saved skin is returned as soon as it is met. A skin named Default is kept as the
            // fallback, so a missing or unknown saved name gives Default, or null if no skin has
            // that name.
            if (skin.Name == PlayerPrefs.GetString("InfantrySkin"))
                return skin;
            if (skin.Name == "Default")
                defaultSkin = skin;
        }
        return defaultSkin;
    }

    public ArmorItem GetCurrentHelmet()
    {
        return GetCurrent(ArmorClass.Helmet);
    }

    public ArmorItem GetCurrentNeuroChip()
    {
        return GetCurrent(ArmorClass.Neurostimulants);
    }

    public ArmorItem GetCurrentBody()
    {
        return GetCurrent(ArmorClass.ArmorBody);
    }

    public string GetCurrentHelmetName()
    {
        ArmorItem item = GetCurrentHelmet();
        return item ? item.Name : string.Empty;
    }

    public string GetCurrentBodyName()
    {
        ArmorItem item = GetCurrentBody();
        return item ? item.Name : string.Empty;
    }

    ArmorItem GetCurrent(ArmorClass armorClass)
    {
        foreach (ArmorItem item in Equipments)
        {
            // An item counts only if it is of the class asked for, owned, and saved under Infantry
            // plus the enum name, e.g. the key InfantryHelmet. No match gives null, and the name
            // getters then give an empty string.
            if (item.armorClass == armorClass && item.CheckByed() && PlayerPrefs.GetString("Infantry" + armorClass) == item.Name)
                return item;
        }
        return null;
    }

    public void ApplyHead(string name)
    {
        Apply(ArmorClass.Helmet, name);
    }

    public void ApplyBody(string name)
    {
        Apply(ArmorClass.ArmorBody, name);
    }

    /// <summary>
    /// Each item of the class is a child object named after it; only the named one is shown.
    /// </summary>
    void Apply(ArmorClass armorClass, string name)
    {
        foreach (ArmorItem item in Equipments)
        {
            if (item.armorClass != armorClass)
                continue;
            // Inactive children are included because hidden items are inactive. Every child named
            // after an item of the class is switched, so a name matching none of them hides them
            // all.
            foreach (Transform part in GetComponentsInChildren<Transform>(true))
            {
                if (part.name == item.Name)
                    part.gameObject.SetActive(item.Name == name);
            }
        }
    }

    public void ApplySkin(string name)
    {
        foreach (SkinItem skin in cosmetics)
        {
            // Only the first renderer found, inactive ones included, gets the material. If a name
            // appears twice, the later skin is the one left on.
            if (skin.Name == name)
                GetComponentInChildren<Renderer>(true).material = skin.SkinMaterial;
        }
    }
}
