/*
 * Sets up one armor entry in the shop and forwards clicks to the ArmorShop instance or the item.
 * Start decides what is shown: a "Select" placeholder when no item is assigned, an "Equiped" label
 * when the item is bought and worn, an Equip button when it is only bought, and a Buy button when
 * it is not bought. Price, icon and currency images are filled only when Name is empty. Otherwise
 * the entry shows Name and "None".
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopArmorItem : UIElement {

    public ArmorItem armorItem;
    public Text NameField;
    public Text PriceField;
    public Text Description;
    public GameObject ByButton;
    public GameObject SelectButton;
    public RawImage CoinsIMG;
    public RawImage CrystalIMG;
    public RawImage Icon;
    /// <summary>
    /// Switches PreviewThisItem from previewing this armor to opening the upgrade dialog for
    /// ClassItem.
    /// </summary>
    public bool Selected = false;
    public ArmorClass ClassItem;

	// Use this for initialization
	void Start () {
        // Both currency icons and the description start hidden or empty, so only the branch taken
        // below shows anything.
        CoinsIMG.gameObject.SetActive(false);
        CrystalIMG.gameObject.SetActive(false);
        Description.text = string.Empty;

        // An entry without an item shows only a localized "Select" text and stops early, so
        // ClassItem stays unset.
        if (armorItem == null)
        {
            ByButton.SetActive(false);
            SelectButton.SetActive(false);
            PriceField.text = string.Empty;
            NameField.text = string.Empty;
            Description.text = "Select";
            if (Lang.Selected == Language.RU)
            {
                Description.text = Lang.SelectRU;
            }
            return;
        }
        if (armorItem.CheckByed())
        {
            if (armorItem.CheckEqiped())
            {
                ByButton.SetActive(false);
                SelectButton.SetActive(false);
                if (Lang.Selected == Language.RU)
                {
                    Description.text = Lang.EquipedBTNRU;
                }
                else
                {
                    Description.text = "Equiped";
                }
            }
            else
            {
                ByButton.SetActive(false);
                SelectButton.SetActive(true);
                if (Lang.Selected == Language.RU)
                {
                    SelectButton.GetComponentInChildren<Text>().text = Lang.EquipBTNRU;
                }
                else
                {
                    SelectButton.GetComponentInChildren<Text>().text = "Equip";
                }
            }
        }
        else
        {
            ByButton.SetActive(true);
            SelectButton.SetActive(false);
        }

        // A non-empty Name turns the entry into a named "None" slot. That hides both buttons even
        // for a bought item.
        if (armorItem != null && Name == string.Empty)
        {
            NameField.text = armorItem.Name;
            PriceField.text = armorItem.cost.ToString();
            icon.texture = armorItem.icon;
            // Only Crystals and Gold show an icon. Any other currency leaves both hidden.
            if (armorItem.cur == Currency.Crystals)
            {
                CrystalIMG.gameObject.SetActive(true);
            }
            else if (armorItem.cur == Currency.Gold)
            {
                CoinsIMG.gameObject.SetActive(true);
            }
        }
        else
        {
            NameField.text = Name;
            if (Lang.Selected == Language.RU)
            {
                Description.text = Lang.NoneRU;
            }
            else
            {
                Description.text = "None";
            }
            ByButton.SetActive(false);
            SelectButton.SetActive(false);
        }

        ClassItem = armorItem.armorClass;
	}	

    public void PreviewThisItem()
    {
        if (Selected)
        {
            ArmorShop.Instance.SelectUpgradeArmorDialog(ClassItem);
        }
        else
        {
            ArmorShop.Instance.PreviewArmor(armorItem);
        }
    }

    public void BuyThisItem()
    {
        armorItem.BuyThisItem();
    }

    /// <summary>
    /// Equips the armor, then reopens the shop panel so every entry's labels are rebuilt.
    /// </summary>
    public void SelectThisItem()
    {
        armorItem.EquipThisItem();
        ArmorShop.Instance.InitPanel();
    }
}
