/*
 * Runs the secondary-weapon shop screen. It lists weapons of the Secondary class, previews one,
 * and shows that weapon's stats as text and fill bars. It also lets the player preview attachments
 * and skins for the weapon. PreviewWep is the hub: it rebuilds the current-weapon tile, the base
 * stats, the attachment slots and the skin slot, and it tells PlayerStats which weapon the demo
 * model shows. The private Add* totals are shared state: InitUpgrades zeroes them,
 * FillUpgradeParams adds attachment stats and redraws the bonus bars, and UpdateUpgradeParam turns
 * them into "+" labels, so these must run in that order.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overrides InitPanel, UpdateInfo and ClosePanel from UIElement. Every list it shows is rebuilt by
/// destroying the ShopItem children of a container and instantiating prefabs again.
/// </summary>
public class SecondaryMeleeShop : UIElement
{
    public GameObject WepShopPanel;
    public GameObject SelectWepPanel;
    public GameObject CurrentWepContainer;
    public GameObject SelectWepPanelContainer;
    public GameObject SelectWepPrefab;

    public GameObject UpgradeContainer;
    public GameObject SelectUpgradePanel;
    public GameObject SelectUpgradePanelContainer;
    public GameObject CurrentSkinContainer;
    public GameObject UpgradePrefab;

    /// <summary>
    /// Base stat labels, paired with the Add* labels that show attachment bonuses as "+N" text, or
    /// nothing when the bonus is not positive.
    /// </summary>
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
    public Text SecondaryButtonT;

    /// <summary>
    /// Base stat bars, filled by UpdateWepParam from the weapon's own values.
    /// </summary>
    public Image AccuracyIMG;
    public Image SpeedIMG;
    public Image DamageMinIMG;
    public Image DamageMaxIMG;
    public Image RangeIMG;
    public Image ClipIMG;

    /// <summary>
    /// Bonus bars, reset to 0 by InitUpgrades and redrawn by FillUpgradeParams as base plus
    /// accumulated attachment stats.
    /// </summary>
    public Image AddAccuracyIMG;
    public Image AddSpeedIMG;
    public Image AddDamageMinIMG;
    public Image AddDamageMaxIMG;
    public Image AddRangeIMG;
    public Image AddClipIMG;

    /// <summary>
    /// Running totals of stats from the attachments currently shown in the slots. They are zeroed
    /// in InitUpgrades, summed in FillUpgradeParams and read by UpdateUpgradeParam.
    /// </summary>
    private int AddclipSize = 0;
    private int AddminDamage = 0;
    private int AddmaxDamage = 0;
    private float AddrateOfFire = 0f;
    private float Addaccuracy = 0f;
    private float Addrange = 0f;
    private int Addmagazines = 0;
    /// <summary>
    /// The weapon being previewed. It persists between openings, so InitPanel only looks up the
    /// active weapon while this is still unset. FillUpgradeParams reads this field, not a
    /// parameter.
    /// </summary>
    private wepItem selectedWep;

    public static SecondaryMeleeShop Instance { get; private set; }

	/// <summary>
	/// Registers the singleton and starts with the panel hidden; the RU button caption is applied
	/// once here.
	/// </summary>
	void Start () {
	    Instance = this;
        ClosePanel();
	    if (Lang.Selected == Language.RU)
	    {
	        SecondaryButtonT.text = Lang.SecondaryWepRU;
	    }
	}

    /// <summary>
    /// Reuses the last previewed weapon if there is one, otherwise loads the saved active weapon,
    /// then previews it and shows the demo player.
    /// </summary>
    public override void InitPanel()
    {
        WepShopPanel.SetActive(true);
        SelectWepPanel.SetActive(false);
        if (!selectedWep) selectedWep = this.GetActiveWep();
        PreviewWep(selectedWep);
        PlayerStats.Instance.DemoPlayer.SetActive(true);

        PlayerStats.Instance.choosePrim(selectedWep.name);
    }

    /// <summary>
    /// Redraws the preview for the current weapon; selectedWep must already be set, or
    /// selectedWep.name throws.
    /// </summary>
    public override void UpdateInfo()
    {
        PreviewWep(selectedWep);
        PlayerStats.Instance.choosePrim(selectedWep.name);
    }

    public override void ClosePanel()
    {
        WepShopPanel.SetActive(false);
        PlayerStats.Instance.DemoPlayer.SetActive(false);
    }

    /// <summary>
    /// Looks up the saved secondary by prefab name in the PlayerPrefs key "Infantrysec". Without
    /// that key it looks for "glock" instead. If the saved name matches no gun, it does not try
    /// "glock" and falls straight to guns[1], so Lobby.Instance.guns needs at least two entries.
    /// </summary>
    public wepItem GetActiveWep()
    {
        if (PlayerPrefs.HasKey("Infantrysec"))
        {
            foreach (wepItem item in Lobby.Instance.guns)
            {
                if (item.prefabName == PlayerPrefs.GetString("Infantrysec"))
                {
                    return item;
                }
            }
        }
        else
        {
            foreach (wepItem item in Lobby.Instance.guns)
            {
                if (item.prefabName == "glock")
                {
                    return item;
                }
            }
        }
        return Lobby.Instance.guns[1];
    }

    /// <summary>
    /// Opens the weapon picker and fills it with one tile per gun whose classWep is Secondary, in
    /// Lobby.Instance.guns order.
    /// </summary>
    public void SelectWepDialog()
    {
        SelectWepPanel.SetActive(true);
        // Old tiles are destroyed first so that reopening the dialog does not stack duplicates.
        if (SelectWepPanelContainer.transform.childCount > 0)
        {
            ShopItem[] SelectWeps = SelectWepPanelContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in SelectWeps)
            {
                Destroy(item.gameObject);
            }
        }

        foreach (wepItem item in Lobby.Instance.guns)
        {
            if (item.classWep == ClassWeapoon.Secondary)
            {
                GameObject instance = Instantiate(SelectWepPrefab);
                instance.transform.SetParent(SelectWepPanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Wep = item;
            }
        }
    }

    /// <summary>
    /// Order matters here. The field is assigned first because FillUpgradeParams, reached through
    /// InitUpgrades, reads it. InitUpgrades must run before UpdateUpgradeParam so the bonus totals
    /// exist before they are printed.
    /// </summary>
    public void PreviewWep(wepItem selectedWep)
    {
        SelectWepPanel.SetActive(false);
        // Writes through the static Instance rather than this, so the stored weapon lives on
        // whichever shop registered in Start.
        Instance.selectedWep = selectedWep;
        if (CurrentWepContainer.transform.childCount > 0)
        {
            ShopItem[] CurrentWeps = CurrentWepContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in CurrentWeps)
            {
                Destroy(item.gameObject);
            }
        }

        // The current-weapon area always ends with one tile, marked Selected.
        GameObject instance = Instantiate(SelectWepPrefab);
        instance.transform.SetParent(CurrentWepContainer.transform, false);
        instance.GetComponent<ShopItem>().Wep = selectedWep;
        instance.GetComponent<ShopItem>().Selected = true;
        UpdateWepParam(selectedWep);
        PlayerStats.Instance.choosePrim(selectedWep.name);
        InitUpgrades(selectedWep);
        UpdateUpgradeParam();
        InitSkins(selectedWep);
    }

    /// <summary>
    /// Accuracy and rate of fire are stored so that lower is better, so both are shown inverted.
    /// Accuracy 0.25 shows "75" and fills 0.75; rateOfFire 0.15 shows "850" and fills 0.85. Damage
    /// bars use a scale of 75, range uses 900 and magazines use 15, so minDamage 30 fills 0.4 and
    /// range 450 fills 0.5.
    /// </summary>
    private void UpdateWepParam(wepItem selectedWep)
    {
        if (Lang.Selected == Language.RU)
        {
            // "00" pads to two digits, so accuracy 0.95 shows "05".
            this.Accuracy.text = Lang.AccuracyRU + ((1 - selectedWep.accuracy)*100).ToString("00");
            this.AccuracyIMG.fillAmount = 1 - selectedWep.accuracy;
            this.Speed.text = Lang.FireRateRU + (((1 - selectedWep.rateOfFire)*1000).ToString("000"));
            this.SpeedIMG.fillAmount = (1 - selectedWep.rateOfFire);
            this.DamageMin.text = Lang.MinDamageRU + selectedWep.minDamage;
            this.DamageMinIMG.fillAmount = selectedWep.minDamage / 75f;
            this.DamageMaxIMG.fillAmount = selectedWep.maxDamage / 75f;
            this.DamageMax.text = Lang.MaxDamageRU + selectedWep.maxDamage;
            this.Range.text = Lang.RangeRU + selectedWep.range;
            this.RangeIMG.fillAmount = selectedWep.range / 900f;
            this.Clip.text = Lang.MagazineRU + selectedWep.clipSize + "/" + selectedWep.magazines;
            this.ClipIMG.fillAmount = selectedWep.magazines / 15f;
        }
        else
        {
            this.Accuracy.text = "Accuracy: " + ((1 - selectedWep.accuracy) * 100).ToString("00");
            this.AccuracyIMG.fillAmount = 1 - selectedWep.accuracy;
            this.Speed.text = "Speed: " + (((1 - selectedWep.rateOfFire) * 1000).ToString("000"));
            this.SpeedIMG.fillAmount = (1 - selectedWep.rateOfFire);
            this.DamageMin.text = "Min dam.:" + selectedWep.minDamage;
            this.DamageMinIMG.fillAmount = selectedWep.minDamage / 75f;
            this.DamageMaxIMG.fillAmount = selectedWep.maxDamage / 75f;
            this.DamageMax.text = "Max dam.:" + selectedWep.maxDamage;
            this.Range.text = "Range: " + selectedWep.range;
            this.RangeIMG.fillAmount = selectedWep.range / 900f;
            this.Clip.text = "Clip: " + selectedWep.clipSize + "/" + selectedWep.magazines;
            this.ClipIMG.fillAmount = selectedWep.magazines / 15f;
        }
    }

    /// <summary>
    /// Opens the attachment or skin picker for one slot type. Only the branch that matches
    /// UpgradeType fills the container; any other type leaves it cleared but visible.
    /// </summary>
    public void SelectUpgradeDialog(wepItem Wep, AttachType UpgradeType)
    {
        SelectUpgradePanel.SetActive(true);
        if (SelectUpgradePanelContainer.transform.childCount > 0)
        {
            ShopItem[] SelectUpgrades = SelectUpgradePanelContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in SelectUpgrades)
            {
                Destroy(item.gameObject);
            }
        }

        // Each branch sizes the container to 50 units of width per attachment at a fixed height of
        // 159, so 4 barrels give a width of 200.
        if (UpgradeType == AttachType.barrel)//barrel
        {
            //resize container for upgarde
            SelectUpgradePanelContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(50f * Wep.barrelAttachments.Length, 159f);
            foreach (GameObject item in Wep.barrelAttachments)
            {
                GameObject instance = Instantiate(UpgradePrefab);
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = item.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }
        }

        if (UpgradeType == AttachType.sight)//sight
        {
            //resize container for upgarde
            SelectUpgradePanelContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(50f * Wep.sightAttachments.Length, 159f);
            foreach (GameObject item in Wep.sightAttachments)
            {
                GameObject instance = Instantiate(UpgradePrefab);
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = item.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }
        }

        if (UpgradeType == AttachType.gear)//gear
        {
            //resize container for upgarde
            SelectUpgradePanelContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(50f *Wep.gearAttachments.Length, 159f);
            foreach (GameObject item in Wep.gearAttachments)
            {
                GameObject instance = Instantiate(UpgradePrefab);
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = item.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }
        }

        if (UpgradeType == AttachType.magazine)//magazine
        {
            //resize container for upgarde
            SelectUpgradePanelContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(50f * Wep.magazineAttachments.Length, 159f);
            foreach (GameObject item in Wep.magazineAttachments)
            {
                GameObject instance = Instantiate(UpgradePrefab);
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = item.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }
        }

        // Skins use two widths: 117 per weapon-specific skin and 127 (116 plus 11) per skin that
        // fits all weapons. For example, 2 skins and 3 shared skins give 234 + 381 = 615.
        if (UpgradeType == AttachType.skin)//skins
        {
            //resize container for skins
            SelectUpgradePanelContainer.GetComponent<RectTransform>().sizeDelta = new Vector2((Wep.customSkins.Length * 117f) + (116f + 11f) * Lobby.Instance.customSkinsAllWep.Length, 159f);
            foreach (skinItem item in Wep.customSkins)
            {
                GameObject instance = Instantiate(UpgradePrefab);
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = item.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }

            // Skins that fit all weapons are appended after the weapon's own skins in the same
            // container.
            foreach (skinItem item in Lobby.Instance.customSkinsAllWep)
            {
                GameObject instance = Instantiate(UpgradePrefab);
                instance.transform.SetParent(SelectUpgradePanelContainer.transform, false);
                instance.GetComponent<ShopItem>().Upgrade = item.GetComponent<attachItem>();
                instance.GetComponent<ShopItem>().Wep = Wep;
            }
        }

        
    }

    /// <summary>
    /// Rebuilds the slots with the previewed attachment's type shown empty, so the installed
    /// attachment of that type is left out of the totals. The preview's stats are then added on
    /// top. For example, with an installed barrel of +0.1 accuracy, previewing a +0.25 barrel gives
    /// Addaccuracy 0.25, not 0.35.
    /// </summary>
    public void PreviewUpgrade(attachItem Upgrade, wepItem Wep)
    {
        SelectWepPanel.SetActive(false);
        SelectUpgradePanel.SetActive(false);
        InitUpgrades(Wep, Upgrade);
        FillUpgradeParams(Upgrade);
        UpdateUpgradeParam();

        //upgrade
        if (UpgradeContainer.transform.childCount > 0)
        {
            ShopItem[] CurrentUpgrades = UpgradeContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in CurrentUpgrades)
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

        // Only barrels and sights change the demo model; gear and magazine previews affect only
        // the stats.
        if (Upgrade.type == AttachType.barrel)
        {
            PlayerStats.Instance.ChooseBarrel(Upgrade.prefabName);
        }

        if (Upgrade.type == AttachType.sight)
        {
            PlayerStats.Instance.ChooseSight(Upgrade.prefabName);
        }
    }

    /// <summary>
    /// Works like PreviewUpgrade but for the single skin slot: it changes no stat totals and only
    /// swaps the tile and the demo model's skin.
    /// </summary>
    public void PreviewSkin(attachItem Upgrade, wepItem Wep)
    {
        SelectWepPanel.SetActive(false);
        SelectUpgradePanel.SetActive(false);
        
        //skins
        if (CurrentSkinContainer.transform.childCount > 0)
        {
            ShopItem[] CurrentUpgrades = CurrentSkinContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in CurrentUpgrades)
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
    /// Clears all six bonus labels, then writes only positive totals. Accuracy is scaled by 100 and
    /// rate of fire by 1000, so 0.25 shows "+25" and "+250". The clip label appears only when
    /// Addmagazines is positive, and then it also shows AddclipSize, even when that is 0.
    /// </summary>
    private void UpdateUpgradeParam()
    {
        AddAccuracy.text = string.Empty;
        AddSpeed.text = string.Empty;
        AddDamageMin.text = string.Empty;
        AddDamageMax.text = string.Empty;
        AddRange.text = string.Empty;
        AddClip.text = string.Empty;
        if (Addaccuracy > 0f)
        {
            this.AddAccuracy.text = "+" + (Addaccuracy*100).ToString();
        }
        if (AddrateOfFire > 0f)
        {
            this.AddSpeed.text = "+" + ((AddrateOfFire*1000).ToString());
        }
        if (AddminDamage > 0)
        {
            this.AddDamageMin.text = "+" + AddminDamage.ToString();
        }
        if (AddmaxDamage > 0)
        {
            this.AddDamageMax.text = "+" + AddmaxDamage.ToString();
        }
        if (Addrange > 0)
        {
            this.AddRange.text = "+" + Addrange.ToString();
        }
        if (Addmagazines > 0)
        {
            this.AddClip.text = "+" + AddclipSize + "/" + Addmagazines.ToString();
        }
    }

    /// <summary>
    /// Destroys the old slots, zeroes the totals and bars, then builds one slot per attachment type
    /// the weapon supports, always in the order barrel, sight, gear, magazine. A type with an empty
    /// attachment array gets no slot.
    /// </summary>
    private void InitUpgrades(wepItem selectedWep, attachItem ExeptUpgrade = null)
    {
        if (UpgradeContainer.transform.childCount > 0)
        {
            ShopItem[] SelectUpgrades = UpgradeContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in SelectUpgrades)
            {
                Destroy(item.gameObject);
            }
        }

        AddAccuracy.text = string.Empty;
        AddDamageMax.text = string.Empty;
        AddDamageMin.text = string.Empty;
        AddRange.text = string.Empty;
        AddSpeed.text = string.Empty;
        // Totals must restart from zero here, because FillUpgradeParams only adds to them.
        AddclipSize = 0;
        AddminDamage = 0;
        AddmaxDamage = 0;
        AddrateOfFire = 0f;
        Addaccuracy = 0f;
        Addrange = 0f;
        Addmagazines = 0;

        AddAccuracyIMG.fillAmount = 0;
        AddSpeedIMG.fillAmount = 0;
        AddDamageMinIMG.fillAmount = 0;
        AddDamageMaxIMG.fillAmount = 0;
        AddRangeIMG.fillAmount = 0;
        AddClipIMG.fillAmount = 0;

        // An installed attachment creates a filled slot and adds its stats. Otherwise, or when
        // ExeptUpgrade has this type, a localized empty placeholder is created for PreviewUpgrade
        // to find.
        if (selectedWep.barrelAttachments.Length > 0)
        {
            attachItem SelectUpgrade = selectedWep.GetBarrelOnWep(selectedWep);

            //if upgrade type barrel -> empty slot
            if (ExeptUpgrade)
            {
                if (ExeptUpgrade.type == AttachType.barrel)
                {
                    SelectUpgrade = null;
                }
            }

            if (SelectUpgrade)
            {
                InstantiateByedUpgrade(string.Empty, selectedWep, SelectUpgrade);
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

        // Sight slot, same rules as the barrel slot.
        if (selectedWep.sightAttachments.Length > 0)
        {
            attachItem SelectUpgrade = selectedWep.GetSightOnWep(selectedWep);

            //if upgrade type sight -> empty slot
            if (ExeptUpgrade)
            {
                if (ExeptUpgrade.type == AttachType.sight)
                {
                    SelectUpgrade = null;
                }
            }

            if (SelectUpgrade)
            {
                InstantiateByedUpgrade(string.Empty, selectedWep, SelectUpgrade);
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

        // Gear slot, same rules as the barrel slot.
        if (selectedWep.gearAttachments.Length > 0)
        {
            attachItem SelectUpgrade = selectedWep.GetGearOnWep(selectedWep);

            //if upgrade type gear -> empty slot
            if (ExeptUpgrade)
            {
                if (ExeptUpgrade.type == AttachType.gear)
                {
                    SelectUpgrade = null;
                }
            }

            if (SelectUpgrade)
            {
                InstantiateByedUpgrade(string.Empty, selectedWep, SelectUpgrade);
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

        // Magazine slot, same rules; the RU label reuses Lang.MagazineRU, the prefix of the clip
        // stat text.
        if (selectedWep.magazineAttachments.Length > 0)
        {
            attachItem SelectUpgrade = selectedWep.GetMagazineOnWep(selectedWep);

            //if upgrade type magazine -> empty slot
            if (ExeptUpgrade)
            {
                if (ExeptUpgrade.type == AttachType.magazine)
                {
                    SelectUpgrade = null;
                }
            }

            if (SelectUpgrade)
            {
                InstantiateByedUpgrade(string.Empty, selectedWep, SelectUpgrade);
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
            }
        }
    }

    /// <summary>
    /// Builds the single skin slot. It appears when either the weapon's own skins or the shared
    /// skins exist, even if the weapon has no skins of its own.
    /// </summary>
    private void InitSkins(wepItem selectedWep)
    {
        if (CurrentSkinContainer.transform.childCount > 0)
        {
            ShopItem[] CurrentSkins = CurrentSkinContainer.GetComponentsInChildren<ShopItem>();
            foreach (ShopItem item in CurrentSkins)
            {
                Destroy(item.gameObject);
            }
        }

        if (selectedWep.customSkins.Length > 0 || Lobby.Instance.customSkinsAllWep.Length > 0)
        {
            skinItem SelectSkin = selectedWep.GetSkinOnWep(selectedWep);
            if (SelectSkin)
            {
                InstantiateByedUpgrade(string.Empty, selectedWep, SelectSkin);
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
    /// Skins go to the skin container and add no stats. Every other type goes to the upgrade
    /// container and adds its stats through FillUpgradeParams. Name is applied only when non-empty;
    /// the calls in this class all pass string.Empty, so the tile keeps its prefab's Name.
    /// </summary>
    private void InstantiateByedUpgrade(string Name = "", wepItem Wep = null, attachItem Upgrade = null)
    {
        GameObject instance = Instantiate(UpgradePrefab);
        if (Upgrade != null && Upgrade.type == AttachType.skin)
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
    /// Creates a placeholder tile whose EmptyUpgradeType lets PreviewUpgrade and PreviewSkin match
    /// it later. A skin type goes to the skin container, all others to the upgrade container.
    /// </summary>
    private void InstantiateNoneUpgrade(string Name = "", wepItem Wep = null, AttachType UpgradeType = AttachType.barrel)
    {
        GameObject instance = Instantiate(UpgradePrefab);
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
    /// Adds one attachment's stats to the totals and redraws every bonus bar as base plus total.
    /// Calling it twice for the same attachment counts that attachment twice.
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

        // Inverted like the base bars. Accuracy 0.3 with Addaccuracy 0.1 fills 1 - 0.2 = 0.8,
        // against a base bar of 0.7.
        AddAccuracyIMG.fillAmount = 1 - (selectedWep.accuracy - Addaccuracy);
        AddSpeedIMG.fillAmount = 1 - (selectedWep.rateOfFire - AddrateOfFire);
        // The damage scale depends on the base value. minDamage 40 plus 10 fills 50/75 ≈ 0.67,
        // while minDamage 60 plus 10 fills 70/250 = 0.28. Unity clamps fillAmount to 0..1.
        if (selectedWep.minDamage >= 50)
        {
            AddDamageMinIMG.fillAmount = (selectedWep.minDamage + AddminDamage) / 250f;
        }
        else
        {
            AddDamageMinIMG.fillAmount = (selectedWep.minDamage + AddminDamage) / 75f;
        }

        if (selectedWep.maxDamage >= 50)
        {
            AddDamageMaxIMG.fillAmount = (selectedWep.maxDamage + AddmaxDamage) / 250f;
        }
        else
        {
            AddDamageMaxIMG.fillAmount = (selectedWep.maxDamage + AddmaxDamage) / 75f;
        }
        
        AddRangeIMG.fillAmount = (selectedWep.range + Addrange) / 900f;
        // Magazines use a scale of 9 here, against 15 on the base bar, so 3 magazines plus 0 fill
        // 0.33 here and 0.2 there.
        AddClipIMG.fillAmount = (selectedWep.magazines + Addmagazines) / 9f;
    }
}
