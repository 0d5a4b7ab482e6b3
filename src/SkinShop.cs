/*
 * Infantry skin shop: SkinItem keeps each skin's owned and equipped state in PlayerPrefs, and
 * SkinShop shows one selected skin at a time from the cosmeticMan list. InitPanel starts from the
 * current skin, and NextSkin and PrevSkin cycle through the list. Each refresh through UpdateInfo
 * resets buttons and price and applies the skin to the model for preview. Purchases go through
 * PFab after a balance check.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : UIElement
{
    public Material SkinMaterial;
    public Currency cur;
    public int cost;

    // Use this for initialization

    private void Start()
    {
    }

    /// <summary>
    /// When InfantrySkin has never been saved, it is set to Default and whichever skin is asked
    /// first returns true.
    /// </summary>
    public bool CheckEqiped()
    {
        if (PlayerPrefs.HasKey("InfantrySkin") && PlayerPrefs.GetString("InfantrySkin") == Name)
        {
            return true;
        }
        if (!PlayerPrefs.HasKey("InfantrySkin"))
        {
            PlayerPrefs.SetString("InfantrySkin", "Default");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Default always counts as owned and gets its Defaultowns flag written on first check. Any
    /// other skin is owned only when the key made of Name plus owns holds 1.
    /// </summary>
    public bool CheckByed()
    {
        if (Name == "Default")
        {
            if (!PlayerPrefs.HasKey("Defaultowns"))
            {
                PlayerPrefs.SetInt("Defaultowns", 1);
            }
            return true;
        }
        if (PlayerPrefs.HasKey(Name + "owns") && PlayerPrefs.GetInt(Name + "owns") == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Crystals skins check the crystals balance and all other currencies check cash; a short
    /// balance opens the add-money panel.
    /// </summary>
    public void BuyThisItem()
    {
        if (cur == Currency.Crystals)
        {
            if (PlayerPrefs.GetInt("crystals") >= cost)
            {
                PFab.Instance.BuySkin(this);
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
                PFab.Instance.BuySkin(this);
            }
            else
            {
                    AddMoneyPanel.Instance.InitPanel();
            }
        }
    }

    public void EquipThisItem()
    {
        PlayerPrefs.SetString("InfantrySkin", Name);
    }
}

public class SkinShop : UIElement
{
    public GameObject SkinShopPanel;
    public Text PriceField;
    public Text Description;
    public GameObject ByButton;
    public GameObject SelectButton;
    public RawImage CoinsIMG;
    public RawImage CrystalIMG;
    public SkinItem SelectedSkin;
    public cosmeticMan CosmMan;

    /// <summary>
    /// Static singleton assigned in Start; it is null until this component has started.
    /// </summary>
    public static SkinShop Instance
    {
        get;
        private set;
    }

    private void Start()
    {
        Instance = this;
        ClosePanel();
    }

    public override void InitPanel()
    {
        SkinShopPanel.SetActive(true);
        SelectedSkin = CosmMan.GetCurrentSkin();
        UpdateInfo();
    }

    /// <summary>
    /// Price and currency icon appear only for unowned skins. ApplySkin runs in every case, so
    /// browsing previews each skin on the model.
    /// </summary>
    public override void UpdateInfo()
    {
        CoinsIMG.gameObject.SetActive(false);
        CrystalIMG.gameObject.SetActive(false);
        Description.text = string.Empty;
        if (SelectedSkin.CheckByed())
        {
            if (SelectedSkin.CheckEqiped())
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
            if (SelectedSkin.cur == Currency.Crystals)
            {
                CrystalIMG.gameObject.SetActive(true);
            }
            else
            {
                CoinsIMG.gameObject.SetActive(true);
            }
            PriceField.text = SelectedSkin.cost.ToString();
        }
        CosmMan.ApplySkin(SelectedSkin.Name);
    }

    public void EqipItem()
    {
        SelectedSkin.EquipThisItem();
        UpdateInfo();
    }

    /// <summary>
    /// Forwards to the skin without calling UpdateInfo, so the buttons change only on the next
    /// refresh.
    /// </summary>
    public void BuyThisItem()
    {
        SelectedSkin.BuyThisItem();
    }

    /// <summary>
    /// Finds the current skin by Name and moves to the next one, wrapping around: with three skins,
    /// index 2 goes to 0. If no skin matches, the selection stays and only the view refreshes.
    /// </summary>
    public void NextSkin()
    {
        for (int i = 0; i < CosmMan.cosmetics.Length; i++)
        {
            if (CosmMan.cosmetics[i].Name == SelectedSkin.Name)
            {
                SelectedSkin = i + 1 < CosmMan.cosmetics.Length
                    ? CosmMan.cosmetics[i + 1]
                    : CosmMan.cosmetics[0];
                break;
            }
        }
        UpdateInfo();
    }

    /// <summary>
    /// Mirrors NextSkin in reverse: index 0 wraps to the last skin at Length - 1.
    /// </summary>
    public void PrevSkin()
    {
        for (int i = 0; i < CosmMan.cosmetics.Length; i++)
        {
            if (CosmMan.cosmetics[i].Name == SelectedSkin.Name)
            {
                SelectedSkin = i > 0
                    ? CosmMan.cosmetics[i - 1]
                    : CosmMan.cosmetics[CosmMan.cosmetics.Length - 1];
                break;
            }
        }
        UpdateInfo();
    }

    public override void ClosePanel()
    {
        SkinShopPanel.SetActive(false);
    }
}
