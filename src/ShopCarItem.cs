/*
 * Sets up one shop entry for a car or for one of its upgrades, chosen by whether Upgrade is set.
 * It shows buy, equip or equipped state and forwards clicks to CarShop. Purchases check the local
 * "crystals" or "cash" PlayerPrefs balance before handing off to PFab.BuyCar, and open the
 * add-money panel when the balance is short. Equipping writes the choice to PlayerPrefs under
 * "Infantrycar" for cars, or under a per-car, per-type key for upgrades. A non-empty Name marks an
 * empty-slot entry that shows "None".
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopCarItem : UIElement {

    public Text NameField;
    public Text PriceField;
    public Text Description;
    public GameObject ByButton;
    public GameObject SelectButton;
    public RawImage CoinsIMG;
    public RawImage CrystalIMG;
    public NetworkCar car;
    /// <summary>
    /// When set, this entry stands for an upgrade of car. When null, it stands for the car itself.
    /// </summary>
    public attachCarItem Upgrade;
    /// <summary>
    /// Slot type used in the upgrade dialog when this entry is an empty, named slot.
    /// </summary>
    public CarAttachType EmptyUpgradeType;
    public bool Selected = false;
	// Use this for initialization
	public void Start () {
        CoinsIMG.gameObject.SetActive(false);
        CrystalIMG.gameObject.SetActive(false);
        Description.text = string.Empty;

        // Bought items show either "Equiped" or an Equip button. Unbought ones show Buy and call
        // CheckBalance, which does nothing.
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
            ByButton.SetActive(true);
            SelectButton.SetActive(false);
            CheckBalance();
        }

        // Car details are shown only for a plain car entry with an empty Name. An upgrade entry
        // shows its own details even when Name is set.
        if (car != null && Upgrade==null && Name == string.Empty)
        {
            NameField.text = car.displayName;
            PriceField.text = car.Cost.ToString();
            icon.texture = car.icon;
            if (car.CostCurrency == Currency.Crystals)
            {
                CrystalIMG.gameObject.SetActive(true);
            }
            else if (car.CostCurrency == Currency.Gold)
            {
                CoinsIMG.gameObject.SetActive(true);
            }
        }
        else if (Upgrade!=null)
        {
            NameField.text = Upgrade.displayName;
            PriceField.text = Upgrade.cost.ToString();
            icon.texture = Upgrade.icon;
            if (Upgrade.cur== Currency.Crystals)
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
	}

    public void CheckBalance()
    {
    }

    /// <summary>
    /// A car without an upgrade asks the car whether it is equipped. Any entry with an upgrade asks
    /// whether that upgrade is equipped on car.
    /// </summary>
    public bool CheckEqiped()
    {
        if (car != null && Upgrade == null)
        {
            if (car.CheckCarEqiped())
            {
                return true;
            }
        }
        else
        {
            if (car.CheckCarUpgradeEqiped(car, Upgrade))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same split as CheckEqiped, but for ownership.
    /// </summary>
    public bool CheckByed()
    {
        if (car != null && Upgrade == null)
        {
            if (car.CheckCarByed())
            {
                return true;
            }
        }
        else
        {
            if (car.CheckCarUpgradeByed(car, Upgrade))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks run in order, so a named slot opens the upgrade dialog for EmptyUpgradeType before
    /// any car check. An unselected upgrade is previewed on its car. All other cases preview the
    /// car.
    /// </summary>
    public void PreviewThisItem()
    {
        if (Selected && Name!=string.Empty)
        {
            CarShop.Instance.SelectUpgradeDialog(car, EmptyUpgradeType);
        }
        else if (Selected && car != null && Upgrade == null)
        {
            CarShop.Instance.SelectCarDialog();
        }
        else if (Selected && car != null && Upgrade != null)
        {
            CarShop.Instance.SelectUpgradeDialog(car, Upgrade.type);
        }
        else if (!Selected && car != null && Upgrade != null)
        {
            CarShop.Instance.PreviewUpgrade(car, Upgrade);
        }
        else
        {
            CarShop.Instance.PreviewCar(car);
        }
    }

    /// <summary>
    /// A car choice is stored under "Infantrycar". An upgrade is stored under car.prefabName
    /// followed by the upgrade type's name, so each car keeps one upgrade per type. Both branches
    /// then re-preview the car.
    /// </summary>
    public void SelectThisItem()
    {
        if (car != null && Upgrade == null)
        {
            PlayerPrefs.SetString("Infantrycar", car.name);
            CarShop.Instance.PreviewCar(car);
        }
        else
        {
            PlayerPrefs.SetString(car.prefabName + Upgrade.type, Upgrade.name);
            CarShop.Instance.PreviewCar(car);
        }
    }

    /// <summary>
    /// Compares the price with the local balance for the item's currency. Anything other than
    /// Crystals is checked against "cash". Upgrade is passed as null when buying the car itself.
    /// </summary>
    public void BuyThisItem()
    {
        if (car != null && Upgrade == null)
        {
            if (car.CostCurrency == Currency.Crystals)
            {
                if (PlayerPrefs.GetInt("crystals")>= car.Cost)
                {
                    PFab.Instance.BuyCar(car, Upgrade);
                }
                else
                {
                    AddMoneyPanel.Instance.InitPanel();
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("cash") >= car.Cost)
                {
                    PFab.Instance.BuyCar(car, Upgrade);
                }
                else
                {
                    AddMoneyPanel.Instance.InitPanel();
                }
            }
        }
        else
        {
            if (Upgrade.cur == Currency.Crystals)
            {
                if (PlayerPrefs.GetInt("crystals") >= Upgrade.cost)
                {
                    PFab.Instance.BuyCar(car, Upgrade);
                }
                else
                {
                    AddMoneyPanel.Instance.InitPanel();
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("cash") >= Upgrade.cost)
                {
                    PFab.Instance.BuyCar(car, Upgrade);
                }
                else
                {
                    AddMoneyPanel.Instance.InitPanel();
                }
            }
        }
        // Set whether or not the purchase was started, so the next PreviewThisItem opens a
        // selection dialog instead of a preview.
        Selected = true;
    }
    
}
