/*
 * Checks an armour piece's ownership and equip state in PlayerPrefs, and buys it through PFab only
 * when the PlayerPrefs balance in its currency covers the cost; otherwise it opens AddMoneyPanel.
 */
using UnityEngine;

/// <summary>
/// An armour piece, identified by Name, whose ownership and equip state live in PlayerPrefs.
/// </summary>
public class ArmorItem : MonoBehaviour
{
    public string Name;
    public Texture icon;
    public int cost;
    public Currency cur;
    public ArmorClass armorClass;
    public int AddHealth;
    public int Protection;
    public int Weighth;

    public bool CheckByed()
    {
        // Owned only when the key Name + "owns" holds 1; a missing key reads as 0, so the piece
        // counts as unbought.
        return PlayerPrefs.GetInt(Name + "owns") == 1;
    }

    public bool CheckEqiped()
    {
        // One piece per ArmorClass can be equipped: the key is "Infantry" plus the enum name, e.g.
        // "InfantryHelmet", and it stores the equipped Name.
        return PlayerPrefs.GetString("Infantry" + armorClass) == Name;
    }

    public void BuyThisItem()
    {
        if (cur == Currency.Crystals)
        {
            if (PlayerPrefs.GetInt("crystals") >= cost)
            {
                PFab.Instance.BuyArmor(this);
            }
            else
            {
                AddMoneyPanel.Instance.InitPanel();
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("cash") >= cost)
            {
                PFab.Instance.BuyArmor(this);
            }
            else
            {
                AddMoneyPanel.Instance.InitPanel();
            }
        }
    }

    public void EquipThisItem()
    {
        PlayerPrefs.SetString("Infantry" + armorClass, Name);
    }
}
