/*
 * Drives the lobby weapon shop screen: it lists infantry guns, shows the chosen gun's stats as
 * text and fill bars, and lists the attachments and the skin on that gun. PreviewWep is the hub:
 * it stores the choice in selectedWep, rebuilds the current-weapon card, refreshes the stat rows,
 * updates the demo model through PlayerStats, and rebuilds the attachment and skin slots. Slot
 * building shares seven running bonus totals with the stat display. InitUpgrades zeroes them, each
 * installed attachment card adds its stats through FillUpgradeParams, and UpdateUpgradeParam
 * prints the sums, so these must run in that order. PreviewUpgrade and PreviewSkin put a tried-on
 * item into the matching slot card and model.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class WeaponShop : UIElement
{
    /// <summary>
    /// The main shop panel plus the two pop-up dialogs. Every preview call hides the dialogs again
    /// before redrawing.
    /// </summary>
    public GameObject WepShopPanel;
    public GameObject SelectWepPanel;
    /// <summary>
    /// These containers are rebuilt often: their ShopItem cards are destroyed and new ones are
    /// instantiated from SelectWepPrefab or UpgradePrefab.
    /// </summary>
    public GameObject CurrentWepContainer;
    public GameObject SelectWepPanelContainer;
    public GameObject SelectWepPrefab;
    public GameObject UpgradeContainer;
    public GameObject SelectUpgradePanel;
    public GameObject SelectUpgradePanelContainer;
    public GameObject CurrentSkinContainer;
    public GameObject UpgradePrefab;
    /// <summary>
    /// Shown by InitUpgrades only when the weapon has magazine attachments, none is installed, and
    /// the stored "xp" is at most 4000. The dialog and preview calls hide it again.
    /// </summary>
    public GameObject IncreaseAmmoPanel;


    /// <summary>
    /// Set in Start. PreviewWep writes the selection through it, so it must be assigned before any
    /// preview call.
    /// </summary>
    public static WeaponShop Instance { get; private set; }

    public Text ShopText;

    /// <summary>
    /// Each stat has a base label and an Add label. The Add label shows the bonus from attachments;
    /// UpdateUpgradeParam leaves it blank when the bonus is not positive.
    /// </summary>
    public Text WepDescription;
    public Text Accuracy;
    public Text AddAccuracy;
    public Text Speed;
    public Text AddSpeed;
    public Text DamageMin;
    public Text AddDamageMin;
    public Text DamageMax;
    public Text AddDamageMax;
    public Text Range;
    public Text AddRange;
    public Text Clip;
    public Text AddClip;
    public Text PrimaryButtonT;

    /// <summary>
    /// Base stat bars, filled by UpdateWepParam from the weapon's own values only.
    /// </summary>
    public Image AccuracyIMG;
    public Image SpeedIMG;
    public Image DamageMinIMG;
    public Image DamageMaxIMG;
    public Image RangeIMG;
    public Image ClipIMG;

    /// <summary>
    /// Bonus bars, filled by FillUpgradeParams with base plus the summed bonus. InitUpgrades resets
    /// them to 0, so they stay empty when no attachment is counted.
    /// </summary>
    public Image AddAccuracyIMG;
    public Image AddSpeedIMG;
    public Image AddDamageMinIMG;
    public Image AddDamageMaxIMG;
    public Image AddRangeIMG;
    public Image AddClipIMG;

    /// <summary>
    /// Running totals of attachment bonuses. FillUpgradeParams adds to them, and only InitUpgrades
    /// zeroes them, so every call in between stacks; for example, a barrel with accuracy 0.05 and a
    /// sight with 0.1 give Addaccuracy 0.15.
    /// </summary>
    private int AddclipSize;
    private int AddminDamage;
    private int AddmaxDamage;
    private float AddrateOfFire;
    private float Addaccuracy;
    private float Addrange;
    private int Addmagazines;

    /// <summary>
    /// The weapon whose stats and slots are on screen. FillUpgradeParams reads this field rather
    /// than a parameter, so it must be set before bonuses are summed.
    /// </summary>
    private wepItem selectedWep;


    /// <summary>
    /// Registers the singleton and hides the shop at startup. Only the primary-weapon button label
    /// is localized here; the other texts are set when the panel opens.
    /// </summary>
    private void Start()
    {
        Instance = this;
        ClosePanel();
        if(Lang.Selected == Language.RU)
        {
            PrimaryButtonT.text = Lang.PrimaryWepRU;
        }
    }

    /// <summary>
    /// Opens the shop. The ammo panel is hidden before PreviewWep runs because InitUpgrades may
    /// turn it back on for the weapon being shown.
    /// </summary>
    public override void InitPanel()
    {
        if (Lang.Selected == Language.RU)
        {
            ShopText.text = Lang.ShopRU;
        }
        else
        {
            ShopText.text = "SHOP";
        }
        WepShopPanel.SetActive(true);
        SelectWepPanel.SetActive(false);
        SelectUpgradePanel.SetActive(false);
        if (Lang.Selected == Language.RU)
        {
            IncreaseAmmoPanel.GetComponentInChildren<Text>().text = Lang.IncreaseAmmoRU;
        }
        IncreaseAmmoPanel.SetActive(false);

        // The selection is only looked up the first time, so a weapon previewed earlier stays
        // selected when the shop is reopened.
        if (!selectedWep)
        {
            selectedWep = GetActiveWep();
        }
        PreviewWep(selectedWep);
        // The demo model is turned on here and turned off in ClosePanel.
        PlayerStats.Instance.DemoPlayer.SetActive(true);
        PlayerStats.Instance.choosePrim(selectedWep.name);
    }

    public override void UpdateInfo()
    {
        PreviewWep(selectedWep);
        PlayerStats.Instance.choosePrim(selectedWep.name);
    }

    /// <summary>
    /// Hides only the main panel and the demo model. The dialogs keep whatever state they had until
    /// the next InitPanel or preview call.
    /// </summary>
    public override void ClosePanel()
    {
        WepShopPanel.SetActive(false);
        PlayerStats.Instance.DemoPlayer.SetActive(false);
    }

    /// <summary>
    /// Returns the gun whose prefabName equals the "Infantrywep" entry in PlayerPrefs, scanning in
    /// list order. If nothing matches, including when no such key is stored, it falls back to the
    /// first gun, so guns must hold at least one entry.
    /// </summary>
    public wepItem GetActiveWep()
    {
        foreach (wepItem wep in Lobby.Instance.guns)
        {
            if (wep.prefabName == PlayerPrefs.GetString("Infantrywep"))
            {
                return wep;
            }
        }
        return Lobby.Instance.guns[0];
    }

    /// <summary>
    /// Opens the weapon picker and fills it with one card for each Infantry gun in Lobby order.
    /// Guns of any other class get no card.
    /// </summary>
    public void SelectWepDialog()
    {
        SelectWepPanel.SetActive(true);
        // Old cards are destroyed first so reopening the picker does not add duplicates. Unity
        // carries out Destroy at the end of the frame, so the old cards still exist until then.
        if (SelectWepPanelContainer.transform.childCount > 0)
        {
            ShopItem[] Items = SelectWepPanelContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in Items)
            {
                Destroy(item.gameObject);
            }
        }
        foreach (wepItem wep in Lobby.Instance.guns)
        {
            // Only Infantry guns are offered here.
            if (wep.classWep == ClassWeapoon.Infantry)
            {
                GameObject instance = Instantiate(SelectWepPrefab) as GameObject;
                instance.transform.SetParent(SelectWepPanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Wep = wep;
            }
        }
    }

    /// <summary>
    /// Shows a weapon and makes it the selection. The parameter hides the field of the same name,
    /// so the field is written through Instance.
    /// </summary>
    public void PreviewWep(wepItem selectedWep)
    {
        SelectWepPanel.SetActive(false);
        SelectUpgradePanel.SetActive(false);
        Instance.selectedWep = selectedWep;

        //Add cur wep to preview panel
        if (CurrentWepContainer.transform.childCount > 0)
        {
            ShopItem[] Items = CurrentWepContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in Items)
            {
                Destroy(item.gameObject);
            }
        }
        // The current-weapon container ends up with one card, marked Selected.
        GameObject instance = Instantiate(SelectWepPrefab) as GameObject;
        instance.transform.SetParent(CurrentWepContainer.transform, false);
        instance.GetComponent<ShopItem>().Wep = selectedWep;
        instance.GetComponent<ShopItem>().Selected = true;

        //Change Panel Params
        UpdateWepParam(selectedWep);

        //Preview in menu
        PlayerStats.Instance.choosePrim(selectedWep.name);

        //Init uprgades
        InitUpgrades(selectedWep);
        UpdateUpgradeParam();

        //Init skin
        InitSkins(selectedWep);

        // A gun without the sniper flag cannot stay in Sniper mode. The mode drops to Deathmatch
        // and random mode is turned off.
        if(!selectedWep.isSniper && GameMode.Instance.Mode == GameModes.Sniper)
        {
            GameMode.Instance.Mode = GameModes.Deathmatch;
            GameMode.Instance.RandomMode = false;
        }
    }

    /// <summary>
    /// Fills the base stat rows. The two language branches differ only in their labels and
    /// description; the fill maths is the same in both, so a scale change must be made in each.
    /// </summary>
    private void UpdateWepParam(wepItem selectedWep)
    {
    
        if (Lang.Selected == Language.RU)
        {
            WepDescription.text = selectedWep.descriptionRU;
            // Lower accuracy values mean better aim. For accuracy 0.15 the label reads 85 and the
            // bar fills to 0.85.
            Accuracy.text = Lang.AccuracyRU + ((1 - selectedWep.accuracy) * 100).ToString("00");
            AccuracyIMG.fillAmount = (1 - selectedWep.accuracy);
            // Rate of fire is inverted in the same way: 0.1 reads as 900 and fills to 0.9.
            Speed.text = Lang.FireRateRU + ((1 - selectedWep.rateOfFire) * 1000).ToString("000");
            SpeedIMG.fillAmount = (1 - selectedWep.rateOfFire);
            DamageMin.text = Lang.MinDamageRU + selectedWep.minDamage;
            // Damage uses two scales. Below 50 the bar is out of 75 (40 gives about 0.53); from 50
            // up it is out of 250 (60 gives 0.24). So 49 draws a longer bar than 50.
            if (selectedWep.minDamage >= 50)
            {
                DamageMinIMG.fillAmount = ((float)selectedWep.minDamage) / 250;
            }
            else
            {
                DamageMinIMG.fillAmount = ((float)selectedWep.minDamage) / 75;
            }
            if (selectedWep.maxDamage >= 50)
            {
                DamageMaxIMG.fillAmount = ((float)selectedWep.maxDamage) / 250;
            }
            else
            {
                DamageMaxIMG.fillAmount = ((float)selectedWep.maxDamage) / 75;
            }
            DamageMax.text = Lang.MaxDamageRU + selectedWep.maxDamage;
            Range.text = Lang.RangeRU + selectedWep.range;
            RangeIMG.fillAmount = selectedWep.range / 900;
            // The label shows clip size over magazine count, but the bar uses only magazines, out
            // of 9. For example, 3 magazines fill it to about 0.33.
            Clip.text = Lang.MagazineRU + selectedWep.clipSize + "/" + selectedWep.magazines;
            ClipIMG.fillAmount = ((float)selectedWep.magazines) / 9;
        }
        else
        {
            WepDescription.text = selectedWep.description;
            Accuracy.text = "Accuracy: " + ((1 - selectedWep.accuracy) * 100).ToString("00");
            AccuracyIMG.fillAmount = (1 - selectedWep.accuracy);
            Speed.text = "Speed: " + ((1 - selectedWep.rateOfFire) * 1000).ToString("000");
            SpeedIMG.fillAmount = (1 - selectedWep.rateOfFire);
            DamageMin.text = "Min dam.:" + selectedWep.minDamage;
            if (selectedWep.minDamage >= 50)
            {
                DamageMinIMG.fillAmount = ((float)selectedWep.minDamage) / 250;
            }
            else
            {
                DamageMinIMG.fillAmount = ((float)selectedWep.minDamage) / 75;
            }
            if (selectedWep.maxDamage >= 50)
            {
                DamageMaxIMG.fillAmount = ((float)selectedWep.maxDamage) / 250;
            }
            else
            {
                DamageMaxIMG.fillAmount = ((float)selectedWep.maxDamage) / 75;
            }
            DamageMax.text = "Max dam.:" + selectedWep.maxDamage;
            Range.text = "Range: " + selectedWep.range;
            RangeIMG.fillAmount = selectedWep.range / 900;
            Clip.text = "Clip: " + selectedWep.clipSize + "/" + selectedWep.magazines; 
            ClipIMG.fillAmount = ((float)selectedWep.magazines) / 9;
        }
        
    }

    /// <summary>
    /// Opens the attachment picker for one slot type and fills it with one card per item the weapon
    /// offers for that type. Each card carries both the item and the weapon.
    /// </summary>
    public void SelectUpgradeDialog(wepItem Wep, AttachType UpgradeType)
    {
        SelectUpgradePanel.SetActive(true);
        // The container is cleared even when UpgradeType matches none of the branches below, which
        // leaves the picker empty.
        if (SelectUpgradePanelContainer.transform.childCount > 0)
        {
            ShopItem[] Items = SelectUpgradePanelContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in Items)
            {
                Destroy(item.gameObject);
            }
        }
        if (UpgradeType == AttachType.barrel)
        {
            // The container width is sized to its content at 50 per card, with a fixed height of
            // 159. For example, four barrels give a width of 200.
            SelectUpgradePanelContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(50 * Wep.barrelAttachments.Length, 159);
            foreach (GameObject upgrade in Wep.barrelAttachments)
            {
                GameObject instance = Instantiate(UpgradePrefab) as GameObject;
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = upgrade.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }
        }
        if (UpgradeType == AttachType.sight)
        {
            SelectUpgradePanelContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(50 * Wep.sightAttachments.Length, 159);
            foreach (GameObject upgrade in Wep.sightAttachments)
            {
                GameObject instance = Instantiate(UpgradePrefab) as GameObject;
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = upgrade.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }
        }
        if (UpgradeType == AttachType.gear)
        {
            SelectUpgradePanelContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(50 * Wep.gearAttachments.Length, 159);
            foreach (GameObject upgrade in Wep.gearAttachments)
            {
                GameObject instance = Instantiate(UpgradePrefab) as GameObject;
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = upgrade.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }
        }

        if (UpgradeType == AttachType.magazine)
        {
            SelectUpgradePanelContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(50 * Wep.magazineAttachments.Length, 159);
            foreach (GameObject upgrade in Wep.magazineAttachments)
            {
                GameObject instance = Instantiate(UpgradePrefab) as GameObject;
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = upgrade.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }
        }
        if (UpgradeType == AttachType.skin)
        {
            //Init Skins in Upgrade Panel
            SelectUpgradePanelContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(115 * Wep.customSkins.Length + 130 * Lobby.Instance.customSkinsAllWep.Length, 159);
            foreach (skinItem upgrade in Wep.customSkins)
            {
                GameObject instance = Instantiate(UpgradePrefab) as GameObject;
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = upgrade.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }
            foreach (skinItem upgrade in Lobby.Instance.customSkinsAllWep)
            {
                GameObject instance = Instantiate(UpgradePrefab) as GameObject;
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = upgrade.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }
        }
        IncreaseAmmoPanel.SetActive(false);
    }

    /// <summary>
    /// Tries an attachment on the weapon. The slots are rebuilt with this item's type left out, so
    /// the bonus totals hold only the other installed attachments; the previewed item's stats are
    /// then added and printed.
    /// </summary>
    public void PreviewUpgrade(attachItem Upgrade, wepItem Wep)
    {
        SelectWepPanel.SetActive(false);
        SelectUpgradePanel.SetActive(false);
        InitUpgrades(Wep, Upgrade);

        FillUpgradeParams(Upgrade);
        UpdateUpgradeParam();

        //Buttons Upgrade
        if (UpgradeContainer.transform.childCount > 0)
        {
            // InitUpgrades destroyed the previous cards earlier in this call, but Unity removes
            // them only at the end of the frame, so they may be found and rewritten here too.
            ShopItem[] Items = UpgradeContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in Items)
            {
                if (item.Upgrade)
                {
                    if (item.Upgrade.type == Upgrade.type)
                    {
                        item.Wep = Wep;
                        item.Selected = true;
                        item.Upgrade = Upgrade;
                        item.Name = string.Empty;
                        item.Start();
                    }
                }
                else
                {
                    if (item.EmptyUpgradeType == Upgrade.type)
                    {
                        item.Wep = Wep;
                        item.Selected = true;
                        item.Upgrade = Upgrade;
                        item.Name = string.Empty;
                        item.Start();
                    }
                }
            }
        }

        //Model in menu
        if (Upgrade.type == AttachType.barrel)
        {
            PlayerStats.Instance.ChooseBarrel(Upgrade.prefabName);
        }
        if (Upgrade.type == AttachType.sight)
        {
            PlayerStats.Instance.ChooseSight(Upgrade.prefabName);
        }

        //Ammon Increse
        if (Upgrade && Upgrade.type == AttachType.magazine)
        {
            IncreaseAmmoPanel.SetActive(false);
        }
    }

    //Preview Skin
    public void PreviewSkin(attachItem Upgrade, wepItem Wep)
    {
        SelectWepPanel.SetActive(false);
        SelectUpgradePanel.SetActive(false);

        //Buttons Upgrade
        if (CurrentSkinContainer.transform.childCount > 0)
        {
            ShopItem[] Items = CurrentSkinContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in Items)
            {
                if (item.Upgrade)
                {
                    if (item.Upgrade.type == Upgrade.type)
                    {
                        item.Wep = Wep;
                        item.Selected = true;
                        item.Upgrade = Upgrade;
                        item.Name = string.Empty;
                        item.Start();
                    }
                }
                else
                {
                    if (item.EmptyUpgradeType == Upgrade.type)
                    {
                        item.Wep = Wep;
                        item.Selected = true;
                        item.Upgrade = Upgrade;
                        item.Name = string.Empty;
                        item.Start();
                    }
                }
            }
        }

        PlayerStats.Instance.ChooseSkin(Upgrade.prefabName);
    }

    /// <summary>
    /// Prints the summed bonuses using the same scales as the base rows: accuracy times 100 and
    /// rate of fire times 1000. A total of zero or below leaves its label blank. The bars are not
    /// touched here.
    /// </summary>
    private void UpdateUpgradeParam()
    {
        AddAccuracy.text = string.Empty;
        AddSpeed.text = string.Empty;
        AddDamageMin.text = string.Empty;
        AddDamageMax.text = string.Empty;
        AddRange.text = string.Empty;
        AddClip.text = string.Empty;

        if (Addaccuracy > 0)
        {
            AddAccuracy.text = "+" + (Addaccuracy * 100).ToString();
        }
        if (AddrateOfFire > 0)
        {
            AddSpeed.text = "+" + (AddrateOfFire * 1000).ToString();
        }
        if (AddminDamage > 0)
        {
            AddDamageMin.text = "+" + AddminDamage.ToString();
        }
        if (AddmaxDamage > 0)
        {
            AddDamageMax.text = "+" + AddmaxDamage.ToString();
        }
        if (Addrange > 0)
        {
            AddRange.text = "+" + Addrange.ToString();
        }
        // The clip bonus appears only when the magazine bonus is positive, as clip size over
        // magazines. For example, +10 and +1 print "+10/1", and a clip-size bonus with zero
        // magazines prints nothing.
        if (Addmagazines > 0)
        {
            AddClip.text = "+" + AddclipSize + "/" + Addmagazines;
        }
    }

    /// <summary>
    /// Rebuilds the attachment slot cards for a weapon and recomputes the bonus totals from
    /// scratch. When ExeptUpgrade is given, the installed item of its type is treated as absent, so
    /// that slot becomes an empty placeholder and its stats are not counted.
    /// </summary>
    private void InitUpgrades(wepItem selectedWep, attachItem ExeptUpgrade = null)
    {
        if (UpgradeContainer.transform.childCount > 0)
        {
            ShopItem[] Items = UpgradeContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in Items)
            {
                Destroy(item.gameObject);
            }
        }
        // AddClip is not cleared here; UpdateUpgradeParam always blanks it before printing.
        AddAccuracy.text = string.Empty;
        AddDamageMax.text = string.Empty;
        AddDamageMin.text = string.Empty;
        AddRange.text = string.Empty;
        AddSpeed.text = string.Empty;
        AddclipSize = 0;
        AddminDamage = 0;
        AddmaxDamage = 0;
        AddrateOfFire = 0;
        Addaccuracy = 0;
        Addrange = 0;
        Addmagazines = 0;
        AddAccuracyIMG.fillAmount = 0;
        AddSpeedIMG.fillAmount = 0;
        AddDamageMinIMG.fillAmount = 0;
        AddDamageMaxIMG.fillAmount = 0;
        AddRangeIMG.fillAmount = 0;
        AddClipIMG.fillAmount = 0;
        // A slot card is made only for types the weapon offers at all. Cards are appended in the
        // order barrel, sight, gear, magazine, which is their order in the container.
        if (selectedWep.barrelAttachments.Length > 0)
        {
            attachItem selectedUpgrade = selectedWep.GetBarrelOnWep(selectedWep);
            if (ExeptUpgrade)
            {
                if (ExeptUpgrade.type == AttachType.barrel)
                {
                    selectedUpgrade = null;
                }
            }
            if (selectedUpgrade)
            {
                // Creating an installed attachment's card also adds its stats to the totals
                // through InstantiateByedUpgrade.
                InstantiateByedUpgrade(string.Empty, selectedWep, selectedUpgrade);
            }
            else
            {
                if (Lang.Selected == Language.RU)
                {
                    InstantiateNoneUpgrade(Lang.BarrelRU, selectedWep, AttachType.barrel);
                }
                else
                {
                    InstantiateNoneUpgrade("Barrel", selectedWep, AttachType.barrel);
                }
            }
        }
        
        if (selectedWep.sightAttachments.Length > 0)
        {
            attachItem selectedUpgrade = selectedWep.GetSightOnWep(selectedWep);
            if (ExeptUpgrade)
            {
                if (ExeptUpgrade.type == AttachType.sight)
                {
                    selectedUpgrade = null;
                }
            }
            if (selectedUpgrade)
            {
                InstantiateByedUpgrade(string.Empty, selectedWep, selectedUpgrade);
            }
            else
            {
                if (Lang.Selected == Language.RU)
                {
                    InstantiateNoneUpgrade(Lang.OpticRU, selectedWep, AttachType.sight);
                }
                else
                {
                    InstantiateNoneUpgrade("Sight", selectedWep, AttachType.sight);
                }
            }
        }

        if (selectedWep.gearAttachments.Length > 0)
        {
            attachItem selectedUpgrade = selectedWep.GetGearOnWep(selectedWep);
            if (ExeptUpgrade)
            {
                if (ExeptUpgrade.type == AttachType.gear)
                {
                    selectedUpgrade = null;
                }
            }
            if (selectedUpgrade)
            {
                InstantiateByedUpgrade(string.Empty, selectedWep, selectedUpgrade);
            }
            else
            {
                if (Lang.Selected == Language.RU)
                {
                    InstantiateNoneUpgrade(Lang.GearRU, selectedWep, AttachType.gear);
                }
                else
                {
                    InstantiateNoneUpgrade("Gear", selectedWep, AttachType.gear);
                }
            }
        }
        if (selectedWep.magazineAttachments.Length > 0)
        {
            attachItem selectedUpgrade = selectedWep.GetMagazineOnWep(selectedWep);
            if (ExeptUpgrade)
            {
                if (ExeptUpgrade.type == AttachType.magazine)
                {
                    selectedUpgrade = null;
                }
            }
            if (selectedUpgrade)
            {
                InstantiateByedUpgrade(string.Empty, selectedWep, selectedUpgrade);
                IncreaseAmmoPanel.SetActive(false);
            }
            else
            {
                if (Lang.Selected == Language.RU)
                {
                    InstantiateNoneUpgrade(Lang.MagazineRU, selectedWep, AttachType.magazine);
                }
                else
                {
                    InstantiateNoneUpgrade("Clip", selectedWep, AttachType.magazine);
                }
                // With no magazine installed, the ammo panel is shown only while the stored "xp"
                // is at most 4000. Above that its current state is left unchanged.
                if(PlayerPrefs.GetInt("xp") <= 4000)
                {
                    IncreaseAmmoPanel.SetActive(true);
                }
            }
        }
    }

    //Init skins
    private void InitSkins(wepItem selectedWep)
    {
        if (CurrentSkinContainer.transform.childCount > 0)
        {
            ShopItem[] Items = CurrentSkinContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in Items)
            {
                Destroy(item.gameObject);
            }
        }
        if (selectedWep.customSkins.Length > 0 || Lobby.Instance.customSkinsAllWep.Length > 0)
        {
            attachItem selectedUpgrade = selectedWep.GetSkinOnWep(selectedWep);
            
            if (selectedUpgrade)
            {
                InstantiateByedUpgrade(string.Empty, selectedWep, selectedUpgrade);
            }
            else
            {
                if (Lang.Selected == Language.RU)
                {
                    InstantiateNoneUpgrade(Lang.SkinRU, selectedWep, AttachType.skin);
                }
                else
                {
                    InstantiateNoneUpgrade("Skin", selectedWep, AttachType.skin);
                }
            }
        }
    }

    /// <summary>
    /// Creates a Selected card for an installed item. A skin goes to the skin container with no
    /// stat change; any other item, or none, goes to the attachment container, and an item's stats
    /// are added to the totals. Name is set only when it is not empty, and every call here passes
    /// an empty one.
    /// </summary>
    private void InstantiateByedUpgrade(string Name = "", wepItem Wep = null, attachItem Upgrade = null)
    {
        GameObject instance = Instantiate(UpgradePrefab) as GameObject;
       
        if(Upgrade && Upgrade.type == AttachType.skin)
        {
            instance.transform.SetParent(CurrentSkinContainer.transform, false);
            if (Upgrade)
            {
                instance.GetComponent<ShopItem>().Upgrade = Upgrade;
            }
        }
        else
        {
            instance.transform.SetParent(UpgradeContainer.transform, false);
            if (Upgrade)
            {
                instance.GetComponent<ShopItem>().Upgrade = Upgrade;
            }
            if (Upgrade)
            {
                FillUpgradeParams(Upgrade);
            }
        }
        if (Wep)
        {
            instance.GetComponent<ShopItem>().Wep = Wep;
        }
        if (Name != string.Empty)
        {
            instance.GetComponent<ShopItem>().Name = Name;
        }
        instance.GetComponent<ShopItem>().Selected = true;
    }

    /// <summary>
    /// Creates a Selected placeholder for a slot with nothing installed. EmptyUpgradeType is what
    /// PreviewUpgrade and PreviewSkin match on to find the slot later. Only the skin type goes to
    /// the skin container; all others share the attachment container.
    /// </summary>
    private void InstantiateNoneUpgrade(string Name = "", wepItem Wep = null, AttachType UpgradeType = AttachType.barrel)
    {
        GameObject instance = Instantiate(UpgradePrefab) as GameObject;
        if (UpgradeType == AttachType.skin)
        {
            instance.transform.SetParent(CurrentSkinContainer.transform, false);
        }
        else
        {
            instance.transform.SetParent(UpgradeContainer.transform, false);
        }
        instance.GetComponent<ShopItem>().Wep = Wep;
        instance.GetComponent<ShopItem>().Name = Name;
        instance.GetComponent<ShopItem>().EmptyUpgradeType = UpgradeType;
        instance.GetComponent<ShopItem>().Selected = true;
    }

    /// <summary>
    /// Adds one attachment's stats to the running totals and redraws the bonus bars from base plus
    /// total. The bars use the field selectedWep, not the weapon passed to InitUpgrades or
    /// PreviewUpgrade.
    /// </summary>
    private void FillUpgradeParams(attachItem Upgrade)
    {
        AddclipSize += Upgrade.clipSize;
        AddminDamage += Upgrade.minDamage;
        AddmaxDamage += Upgrade.maxDamage;
        AddrateOfFire += Upgrade.rateOfFire;
        Addaccuracy += Upgrade.accuracy;
        Addrange += Upgrade.range;
        Addmagazines += Upgrade.magazines;

        //Панель Патчей текущего оружия
        if (Lang.Selected == Language.RU)
        {
            WepDescription.text = selectedWep.descriptionRU;
        }
        else
        {
            WepDescription.text = selectedWep.description;
        }
        // For base accuracy 0.2 with a total bonus of 0.05, this bar fills to 0.85 against the
        // base bar's 0.8. Rate of fire on the next line works the same way.
        AddAccuracyIMG.fillAmount = (1 - (selectedWep.accuracy - Addaccuracy));
        AddSpeedIMG.fillAmount = (1 - (selectedWep.rateOfFire - AddrateOfFire));
        // The damage scale is chosen by the base damage, not the sum. For example, base 45 plus 10
        // gives 55 / 75, about 0.73, even though 55 is over 50.
        if (selectedWep.minDamage >= 50)
        {
            AddDamageMinIMG.fillAmount = ((float)selectedWep.minDamage + AddminDamage) / 250;
        }
        else
        {
            AddDamageMinIMG.fillAmount = ((float)selectedWep.minDamage + AddminDamage) / 75;
        }

        if (selectedWep.maxDamage >= 50)
        {
            AddDamageMaxIMG.fillAmount = ((float)selectedWep.maxDamage + AddmaxDamage) / 250;
        }
        else
        {
            AddDamageMaxIMG.fillAmount = ((float)selectedWep.maxDamage + AddmaxDamage) / 75;
        }
        AddRangeIMG.fillAmount = (selectedWep.range + Addrange) / 900;
        // For example, 3 base magazines plus 1 from attachments fill to 4 / 9, about 0.44.
        AddClipIMG.fillAmount = ((float)selectedWep.magazines + Addmagazines) / 9;
    }
}
