/*
 * Drives one shop row for a weapon, an attachment or an empty attachment slot. Its mode comes from
 * which fields are set: weapon mode needs Wep, no Upgrade and an empty Name; upgrade mode needs
 * Upgrade; anything else is an empty slot. Start fills the texts, currency icon, quality color and
 * buttons once, using CheckByed and CheckEqiped, which defer to the weapon or attachment. Clicks
 * go to WeaponShop, to SecondaryMeleeShop for Secondary-class weapons, or to PFab for purchases,
 * and BuyThisItem sets Selected, which switches PreviewThisItem from previews to selection
 * dialogs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : UIElement
{
    public Text				NameField;
	public Text				PriceField;
	public Text				Description;
    public Text             Sniper;
    public Text             quality;
	public GameObject		ByButton;
	public GameObject		SelectButton;
	public RawImage			CoinsIMG;
	public RawImage			CrystalIMG;

	// Information
	public wepItem			Wep;
	public attachItem		Upgrade;
	/// <summary>
	/// Attachment type handed to the select-upgrade dialog when this row is an empty slot that has
	/// a weapon.
	/// </summary>
	public AttachType		EmptyUpgradeType;

    //Selected Variable
    public bool Selected;
	
	public void Start()
	{
		CoinsIMG.gameObject.SetActive(false);
		CrystalIMG.gameObject.SetActive(false);
		Description.text = string.Empty;
		// Owned items get an Equip button or an Equiped label, and unowned ones get the buy
		// button. For an empty slot CheckByed is false, so it lands in the else branch, and the
		// empty-slot branch further down hides both buttons again.
		if (CheckByed())
		{
			if (CheckEqiped())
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
			// Unowned Secret-quality weapons and attachments cannot be bought, so the buy button
			// stays hidden and the description says so.
			if ((Wep && !Upgrade && Name == string.Empty && Wep.quality == Quality.Secret) ||
			    (Upgrade && Upgrade.quality == Quality.Secret))
			{
				ByButton.SetActive(false);
				if (Lang.Selected == Language.RU)
				{
					Description.text = Lang.CantBuyRU;
				}
				else
				{
					Description.text = "Сan't buy";
				}
			}
			else
			{
				ByButton.SetActive(true);
			}
			SelectButton.SetActive(false);
			CheckBalance();
		}

		// Gradation
		if (quality && Upgrade && Name == string.Empty)
		{
			// Label colors are Base green, Prof yellow, Legend red and Secret gray; any other
			// quality keeps the label's current color.
			quality.text = Upgrade.quality.ToString();
			if (Upgrade.quality == Quality.Base)
			{
				quality.color = Color.green;
			}
			else if (Upgrade.quality == Quality.Prof)
			{
				quality.color = Color.yellow;
			}
			else if (Upgrade.quality == Quality.Legend)
			{
				quality.color = Color.red;
			}
			else if (Upgrade.quality == Quality.Secret)
			{
				quality.color = Color.gray;
			}
		}
		else if (quality && Wep && !Upgrade && Name == string.Empty)
		{
			quality.text = Wep.quality.ToString();
			if (Wep.quality == Quality.Base)
			{
				quality.color = Color.green;
			}
			else if (Wep.quality == Quality.Prof)
			{
				quality.color = Color.yellow;
			}
			else if (Wep.quality == Quality.Legend)
			{
				quality.color = Color.red;
			}
			else if (Wep.quality == Quality.Secret)
			{
				quality.color = Color.gray;
			}
		}

		// Name, price and icon come from the weapon or the attachment. An empty slot shows its own
		// Name and None instead, which overwrites any description set above.
		if (Wep && !Upgrade && Name == string.Empty)
		{
			NameField.text = Wep.displayName;
			PriceField.text = Wep.cost.ToString();
			icon.texture = Wep.icon;
			// Only Crystals and Gold show an icon; any other currency shows none.
			if (Wep.cur == Currency.Crystals)
			{
				CrystalIMG.gameObject.SetActive(true);
			}
			else if (Wep.cur == Currency.Gold)
			{
				CoinsIMG.gameObject.SetActive(true);
			}
		}
		else if (Upgrade)
		{
			NameField.text = Upgrade.displayName;
			PriceField.text = Upgrade.cost.ToString();
			icon.texture = Upgrade.icon;
			if (Upgrade.cur == Currency.Crystals)
			{
				CrystalIMG.gameObject.SetActive(true);
			}
			else if (Upgrade.cur == Currency.Gold)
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

		// The sniper badge appears only on weapon rows whose weapon is a sniper. Its text is
		// replaced only for Russian, otherwise the label keeps its existing text.
		if (Wep && !Upgrade)
		{
			if(Wep.isSniper && Sniper)
			{
                if (Lang.Selected == Language.RU)
                {
                    Sniper.text = Lang.SniperTextRU;
                }
                Sniper.gameObject.SetActive(true);
				
			}
			
		}
	}
	
	public void CheckBalance()
	{

			
	}
	
	/// <summary>
	/// Delegates to the weapon, or to the attachment together with its weapon. Empty slots are
	/// never equipped.
	/// </summary>
	public bool CheckEqiped()
	{
		if (Wep && !Upgrade && Name == string.Empty)
		{
			if (Wep.CheckEqiped())
			{
				return true;
			}

			return false;
		}
		if (Upgrade)
		{
			if (Upgrade.CheckEqiped(Wep))
			{
				return true;
			}

			return false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Follows the same mode split as CheckEqiped, and an empty slot counts as not owned.
	/// </summary>
	public bool CheckByed()
	{
		if (Wep && !Upgrade && Name == string.Empty)
		{
			if (Wep.CheckByed())
			{
				return true;
			}

			return false;
		}
		if (Upgrade)
		{
			if (Upgrade.CheckByed(Wep))
			{
				return true;
			}

			return false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Branch order matters: every Selected case is tested before any preview case, so once
	/// Selected is true a click opens a selection dialog instead of a preview. Secondary-class
	/// weapons go to SecondaryMeleeShop, but non-skin upgrade previews always go to WeaponShop.
	/// </summary>
	public void PreviewThisItem()
	{
		if (Selected && Wep && Wep.classWep == ClassWeapoon.Secondary && !Upgrade && Name == string.Empty)
		{
			SecondaryMeleeShop.Instance.SelectWepDialog();
		}
		else if (Selected && Wep && !Upgrade && Name == string.Empty)
		{
			WeaponShop.Instance.SelectWepDialog();
		}

		// wep are selected, upgradee are selected, secondary
		else if (Selected && Upgrade && Wep.classWep == ClassWeapoon.Secondary)
		{
			SecondaryMeleeShop.Instance.SelectUpgradeDialog(Wep, Upgrade.type);
		}

		// wep are selected, upgrade are selected
		else if (Selected && Upgrade)
		{
			WeaponShop.Instance.SelectUpgradeDialog(Wep, Upgrade.type);
		}

		// wep are selected, upgrade are empty, secondary
		else if (Selected && Wep && Name != string.Empty && Wep.classWep == ClassWeapoon.Secondary)
		{
			SecondaryMeleeShop.Instance.SelectUpgradeDialog(Wep, EmptyUpgradeType);
		}
		else if (Selected && Wep && Name != string.Empty)
		{
			WeaponShop.Instance.SelectUpgradeDialog(Wep, EmptyUpgradeType);
		}

		// wep, not selected, secondary
		else if (Wep && Wep.classWep == ClassWeapoon.Secondary && Wep && !Upgrade && Name == string.Empty)
		{
			SecondaryMeleeShop.Instance.PreviewWep(Wep);
		}
		else if (Wep && !Upgrade && Name == string.Empty)
		{
			WeaponShop.Instance.PreviewWep(Wep);
		}

		// upgrade, not selected
		else if (Wep && Upgrade && Upgrade.type != AttachType.skin)
		{
			WeaponShop.Instance.PreviewUpgrade(Upgrade, Wep);
		}

		// skin, not selected
		else if (Wep && Upgrade && Upgrade.type == AttachType.skin && Wep.classWep == ClassWeapoon.Secondary)
		{
			SecondaryMeleeShop.Instance.PreviewSkin(Upgrade, Wep);
		}
		else if (Wep && Upgrade && Upgrade.type == AttachType.skin)
		{
			WeaponShop.Instance.PreviewSkin(Upgrade, Wep);
		}
	}
	
	/// <summary>
	/// Saves the choice to PlayerPrefs, then shows it. Weapons are stored under Infantrysec or
	/// Infantrywep depending on class. An attachment's name is stored under the weapon's prefabName
	/// joined with the type name, for example the prefabName followed by skin for a skin.
	/// </summary>
	public void SelectThisItem()
	{
		if (Wep && Wep.classWep == ClassWeapoon.Secondary && !Upgrade && Name == string.Empty)
		{
			PlayerPrefs.SetString("Infantrysec", Wep.prefabName);
			SecondaryMeleeShop.Instance.PreviewWep(Wep);
		}
		else if (Wep && !Upgrade && Name == string.Empty)
		{
			PlayerPrefs.SetString("Infantrywep", Wep.prefabName);
			WeaponShop.Instance.PreviewWep(Wep);
		}
		else if (Wep && Upgrade)
		{
			PlayerPrefs.SetString(Wep.prefabName + Upgrade.type, Upgrade.name);
			if (Upgrade.type == AttachType.skin && Wep.classWep == ClassWeapoon.Secondary)
			{
				SecondaryMeleeShop.Instance.PreviewSkin(Upgrade, Wep);
			}
			else if (Upgrade.type == AttachType.skin)
			{
				WeaponShop.Instance.PreviewSkin(Upgrade, Wep);
			}
			else
			{
				WeaponShop.Instance.PreviewUpgrade(Upgrade, Wep);
			}
		}
	}
	
	/// <summary>
	/// Compares the stored balance with the cost before asking PFab to buy. Crystals items read the
	/// crystals key and every other currency reads cash. When the balance is short, the add-money
	/// panel opens instead.
	/// </summary>
	public void BuyThisItem()
	{
		if (Wep && !Upgrade && Name == string.Empty)
		{

			if(Wep.cur == Currency.Crystals)
			{
				if(PlayerPrefs.GetInt("crystals") >= Wep.cost)
				{
					PFab.Instance.BuyItemForBucs(Wep, null);
					
				}
				else
				{
					AddMoneyPanel.Instance.InitPanel ();
				}
			}
			else
			{
				if(PlayerPrefs.GetInt("cash") >= Wep.cost)
				{
					PFab.Instance.BuyItemForBucs(Wep, null);

				}
				else
				{
					AddMoneyPanel.Instance.InitPanel ();
				}
			}
		}
		else if (Upgrade)
		{
			if(Upgrade.cur == Currency.Crystals)
			{
				if(PlayerPrefs.GetInt("crystals") >= Upgrade.cost)
				{
					PFab.Instance.BuyItemForBucs(Wep, Upgrade);
					
				}
				else
				{
					AddMoneyPanel.Instance.InitPanel();
				}
			}
			else
			{
				if(PlayerPrefs.GetInt("cash") >= Upgrade.cost)
				{
					PFab.Instance.BuyItemForBucs(Wep, Upgrade);
	
				}
				else
				{
					AddMoneyPanel.Instance.InitPanel();
				}
			}
		}
		// Set after every call, whether the purchase was requested or the money panel opened, so
		// later clicks in PreviewThisItem open selection dialogs.
		Selected = true;
	}
}
