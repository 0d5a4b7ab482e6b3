/*
 * Sells and opens loot cases priced in crystals. Each GetX...Case method checks the stored crystal
 * count in PlayerPrefs, then either passes the price to PFab.Instance.BuyCaseForCrystals or opens
 * the AddMoneyPanel. BuyCaseItself takes a case price and rolls skins, weapons, cash, XP and
 * crystals from the inspector pools. It writes the results into PlayerPrefs, saves through PFab,
 * and fills PrizeCaseContainer with icon tiles before showing PrizeCaseWindow. UpdateInfo
 * localizes the case texts and animates CaseButton when the cheapest case is affordable.
 */
using UnityEngine;
using UnityEngine.UI;

public class CasePanel : UIElement {

	public static CasePanel Instance { get; private set; }


	public GameObject CaseWindow;
	public GameObject CaseButton;
	public GameObject PrizeCaseWindow;
	/// <summary>
	/// Parent of the prize tiles; ClearPrizeCaseContainer empties it before each new prize display.
	/// </summary>
	public GameObject PrizeCaseContainer;
    /// <summary>
    /// Tile prefabs must have a RawImage in their hierarchy, and the description prefab also needs
    /// a Text, because BuyCaseItself looks these up with GetComponentInChildren.
    /// </summary>
    public GameObject PrizeCasePrefab;
    public GameObject PrizeCaseDescriptionPrefab;
	public Text CaseCaptionText;
	public Text X5CaseText;
	public Text X10CaseText;
	public Text X20CaseText;
	public Text X100CaseText;
	public Text X500CaseText;
	public Text PrizeCaseCaption;
	public Text PrizeCaseDescription;
	public Text XSecretCaseText;

    /// <summary>
    /// Weapon pools by tier: LVL1 serves the 10 and 20 cases, LVL2 the 100 case, LVL3 the 400 case
    /// and Secret the 500 case. Each pool in use must be non-empty, because the fallback reads
    /// element 0.
    /// </summary>
    public wepItem[] LVL1PrizeWeps;
    public wepItem[] LVL2PrizeWeps;
    public wepItem[] LVL3PrizeWeps;
    public wepItem[] SecretPrizeWeps;

    /// <summary>
    /// Skin pools by tier: LVL1 serves the 5 and 10 cases, LVL2 the 20 and 100 cases, LVL3 the 400
    /// case and Secret the 500 case. Each must be non-empty for the same reason.
    /// </summary>
    public skinItem[] LVL1PrizeSkin;
    public skinItem[] LVL2PrizeSkin;
    public skinItem[] LVL3PrizeSkin;
    public skinItem[] SecretPrizeSkin;


	void Awake()
	{
		// Instance is assigned before the windows are hidden, so the panel starts closed but is
		// already reachable through Instance.
		Instance = this;
		ClosePanel ();
		CaseWindow.SetActive (false);
	}

    public override void InitPanel()
    {
		CaseWindow.SetActive (true);
		UpdateInfo ();
    }

    public override void UpdateInfo()
    {
		// Only Russian gets case descriptions here. In other languages only the caption changes,
		// and the X...Text fields keep whatever text they already hold.
		if (Lang.Selected == Language.RU) {
			CaseCaptionText.text = Lang.CasesRU;
			X5CaseText.text = "20-200 ОПЫТА, 50-500 КРЕДИТОВ, ПРОСТОЙ СКИН";
			X10CaseText.text = "ПРОСТАЯ ПУШКА ИЛИ СКИН";
			X20CaseText.text = "ПРОСТАЯ ПУШКА И ХОРОШИЙ СКИН";
			X100CaseText.text = "500-2'000XP, 5'000-10'000 КРЕДИТОВ, ХОРОШАЯ ПУШКА И СКИН";
			X500CaseText.text = "5'000-50'000XP, 10'000-100'000 КРЕДИТОВ, 100 - 300 КРИСТАЛЛОВ, КРУТАЯ ПУШКА И СКИН";
			XSecretCaseText.text = "25% СЕКРЕТНАЯ ПУШКА, 75% КРУТАЯ ПУШКА И СКИН, 100 - 300 КРИСТАЛЛОВ";
		} else {
			CaseCaptionText.text = "SELECT CASE:";
		}

		InitCases ();
		// The flag is recomputed on every UpdateInfo, so the button animation stops once the
		// balance drops below the cheapest price.
		if (CheckAwalCases ()) {
			CaseButton.GetComponent<Animator> ().SetBool ("Animate", true);
		} else {
			CaseButton.GetComponent<Animator> ().SetBool ("Animate", false);
		}
    }

    public override void ClosePanel()
    {
		CaseWindow.SetActive (false);
		PrizeCaseWindow.SetActive (false);

    }

    public void InitCases()
    {
		
    }		

	public bool CheckAwalCases()
	{
		// 5 is the cheapest case price, so this means that at least one case is affordable. A
		// missing key reads as 0, which gives false.
		if (PlayerPrefs.GetInt ("crystals") >= 5) {
			return true;
		} else {
			return false;
		}
	}

//////////////////////X5

	public void GetX5CrystalsCase()
	{
		
		   // Every case button follows this pattern: the stored balance is checked against the
		   // price, and the same number goes to BuyCaseForCrystals. With too few crystals, nothing
		   // is spent and the top-up panel opens instead.
		   if (PlayerPrefs.GetInt ("crystals") >= 5) {
			  PFab.Instance.BuyCaseForCrystals(5);
		   } else {
			AddMoneyPanel.Instance.InitPanel ();
		   }
		
	}

//////////////////////X10

	public void GetX10CrystalsCase()
	{
		
		if (PlayerPrefs.GetInt ("crystals") >= 10) {
			 PFab.Instance.BuyCaseForCrystals(10);
		} else {
			AddMoneyPanel.Instance.InitPanel ();
		}
		
	}

//////////////////////X20

	public void GetX20CrystalsCase()
	{
		
		if (PlayerPrefs.GetInt ("crystals") >= 20) {
			PFab.Instance.BuyCaseForCrystals(20);
		} else {
			AddMoneyPanel.Instance.InitPanel ();
		}
	}

//////////////////////x100

	public void GetX100CrystalsCase()
	{
		
		if (PlayerPrefs.GetInt ("crystals") >= 100) {
			PFab.Instance.BuyCaseForCrystals(100);
		} else {
			AddMoneyPanel.Instance.InitPanel ();
		}
	}

//////////////////////x500

	public void GetX500CrystalsCase()
	{
		
		// This case is priced and checked at 400, so its prize is produced by the bucks == 400
		// branch of BuyCaseItself.
		if (PlayerPrefs.GetInt ("crystals") >= 400) {
			PFab.Instance.BuyCaseForCrystals(400);
		} else {
			AddMoneyPanel.Instance.InitPanel ();
		}
	}

	public void GetSecretCrystalsCase()
	{
		
		// The 500 price selects the Secret-tier branch of BuyCaseItself.
		if (PlayerPrefs.GetInt ("crystals") >= 500) {
			PFab.Instance.BuyCaseForCrystals(500);
		} else {
			AddMoneyPanel.Instance.InitPanel ();
		}
	}

    /// <summary>
    /// Grants the prize for a case whose price is bucks. Only 5, 10, 20, 100, 400 and 500 match a
    /// branch; any other value skips straight to the shared tail, which reopens the prize window
    /// with the container's old tiles. Each matched branch writes to PlayerPrefs and calls
    /// PFab.Instance.SavePlayerStats.
    /// </summary>
    public void BuyCaseItself(int bucks)
    {
		if (bucks == 5) {

			// Integer Random.Range excludes the maximum, so cash is 50..499 and XP is 20..199.
			// "addcash" is overwritten; the XP prize is added to the stored XP.
			int _cash = Random.Range(50,500);
			int _xp = Random.Range(20,200);

			PlayerPrefs.SetInt("addcash", _cash);
			PlayerPrefs.SetInt("xp", PlayerPrefs.GetInt("xp") + _xp);

			wepItem gun = null;
			// Picks an owned gun to receive the skin. It makes guns.Length random draws with
			// replacement and stops at the first gun that has an "owns" key, so an owned gun can
			// be missed by chance. Example: with 4 guns and one owned, all 4 draws miss with
			// chance (3/4)^4 ≈ 0.32, and guns[0] is used whether owned or not.
			for (int i = 0; i < Lobby.Instance.guns.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,Lobby.Instance.guns.Length);
				if(PlayerPrefs.HasKey(Lobby.Instance.guns[index].prefabName+"owns"))
				{
					gun =Lobby.Instance.guns[index];
					break;
				}

			}
			if(gun == null) gun = Lobby.Instance.guns[0];

			skinItem prizeSkin = null;

			// The same draw-with-replacement search, this time for a skin this gun lacks (key
			// gun.prefabName + skin.name). If every draw lands on a skin the gun already has,
			// LVL1PrizeSkin[0] is granted again.
			for (int i = 0; i < LVL1PrizeSkin.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,LVL1PrizeSkin.Length);
				if(!PlayerPrefs.HasKey(gun.prefabName+LVL1PrizeSkin[index].name))
				{
					prizeSkin =LVL1PrizeSkin[index];
					break;
				}
			}
			if(prizeSkin == null) prizeSkin = LVL1PrizeSkin[0];

			// The first key marks the skin as owned for this gun. The second stores the skin name
			// under the gun and skin type, replacing any skin of that type recorded before.
			PlayerPrefs.SetInt(gun.prefabName+prizeSkin.name, 1);
			PlayerPrefs.SetString(gun.prefabName+prizeSkin.type, prizeSkin.name);

			PFab.Instance.SavePlayerStats();

			if (Lang.Selected == Language.RU) {
				PrizeCaseCaption.text = "НАГРАДА: ";
				PrizeCaseDescription.text = _xp + " ОПЫТА.    " + _cash + " КРЕДИТОВ.";
			} else {
				PrizeCaseDescription.text = _xp + " XP.    " + _cash + " CASH.";
			}

			// Old tiles go first. The first new tile shows the skin, and the second shows the gun
			// it was applied to.
			ClearPrizeCaseContainer ();
			GameObject go = Instantiate (PrizeCasePrefab);
			go.transform.SetParent (PrizeCaseContainer.transform, false);
			go.GetComponentInChildren<RawImage> ().texture = prizeSkin.icon;

			GameObject go2 = Instantiate (PrizeCaseDescriptionPrefab);
			go2.transform.SetParent (PrizeCaseContainer.transform, false);
			go2.GetComponentInChildren<RawImage> ().texture = gun.icon;
			if (Lang.Selected == Language.RU) {
				// Only the Russian label is written; in other languages the tile keeps its prefab
				// text.
				go2.GetComponentInChildren<Text> ().text = "ДЛЯ " + gun.displayName;
			}

		}

		if (bucks == 10) {
			// Random.Range(0,10) yields 0..9 and only 6..9 pass, so this case gives a weapon 4
			// times in 10 and a skin 6 times in 10.
			if (Random.Range (0, 10) > 5) {

				wepItem prizeWep = null;

	
				// Draws from LVL1PrizeWeps for a weapon without an "owns" key. The fallback
				// LVL1PrizeWeps[0] may already be owned, in which case its key is just set again.
				for (int i = 0; i < LVL1PrizeWeps.Length; i++) 
				{
					int index = UnityEngine.Random.Range(0,LVL1PrizeWeps.Length);
					if(!PlayerPrefs.HasKey(LVL1PrizeWeps[index].prefabName+"owns"))
					{
						prizeWep = LVL1PrizeWeps[index];
						break;
					}
				}
				if(prizeWep == null) prizeWep = LVL1PrizeWeps[0];
				PlayerPrefs.SetInt (prizeWep.prefabName + "owns", 1);

				// An Infantry-class prize also becomes the stored Infantrywep selection; weapons
				// of other classes are only marked as owned.
				if (prizeWep.classWep == ClassWeapoon.Infantry) {
					PlayerPrefs.SetString ("Infantrywep", prizeWep.prefabName);
				}

				PFab.Instance.SavePlayerStats ();

				// The description is cleared because this case grants no cash or XP.
				PrizeCaseDescription.text = string.Empty;

				ClearPrizeCaseContainer();
				GameObject go = Instantiate (PrizeCasePrefab);
				go.transform.SetParent (PrizeCaseContainer.transform, false);
				go.GetComponentInChildren<RawImage> ().texture = prizeWep.icon;

				WeaponShop.Instance.PreviewWep (prizeWep);

			} else {

				// The same skin grant as the 5-crystal case, without cash or XP.
				ClearPrizeCaseContainer();
				wepItem gun = null;

				for (int i = 0; i < Lobby.Instance.guns.Length; i++) 
				{
					int index = UnityEngine.Random.Range(0,Lobby.Instance.guns.Length);
					if(PlayerPrefs.HasKey(Lobby.Instance.guns[index].prefabName+"owns"))
					{
						gun =Lobby.Instance.guns[index];
						break;
					}

				}
				if(gun== null) gun = Lobby.Instance.guns[0];

				skinItem prizeSkin = null;

				for (int i = 0; i < LVL1PrizeSkin.Length; i++) 
				{
					int index = UnityEngine.Random.Range(0,LVL1PrizeSkin.Length);
					if(!PlayerPrefs.HasKey(gun.prefabName+LVL1PrizeSkin[index].name))
					{
						prizeSkin =LVL1PrizeSkin[index];
						break;
					}
				}
				if(prizeSkin == null) prizeSkin = LVL1PrizeSkin[0];

				PlayerPrefs.SetInt (gun.prefabName + prizeSkin.name, 1);
				PlayerPrefs.SetString (gun.prefabName + prizeSkin.type, prizeSkin.name);

				PFab.Instance.SavePlayerStats ();

				PrizeCaseDescription.text = string.Empty;

				GameObject go = Instantiate (PrizeCasePrefab);
				go.transform.SetParent (PrizeCaseContainer.transform, false);
				go.GetComponentInChildren<RawImage> ().texture = prizeSkin.icon;

				GameObject go2 = Instantiate (PrizeCaseDescriptionPrefab);
				go2.transform.SetParent (PrizeCaseContainer.transform, false);
				go2.GetComponentInChildren<RawImage> ().texture = gun.icon;
				if (Lang.Selected == Language.RU) {
					go2.GetComponentInChildren<Text> ().text = "ДЛЯ " + gun.displayName;
				}

			}
		}

		// Grants a LVL2 skin and a LVL1 weapon. Three tiles (skin, target gun, weapon) are added
		// to the cleared container, and the weapon is also sent to the shop preview.
		if (bucks == 20) {

			ClearPrizeCaseContainer();
			wepItem gun = null;

			for (int i = 0; i < Lobby.Instance.guns.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,Lobby.Instance.guns.Length);
				if(PlayerPrefs.HasKey(Lobby.Instance.guns[index].prefabName+"owns"))
				{
					gun =Lobby.Instance.guns[index];
					break;
				}

			}
			if(gun== null) gun = Lobby.Instance.guns[0];

			skinItem prizeSkin = null;

			for (int i = 0; i < LVL2PrizeSkin.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,LVL2PrizeSkin.Length);
				if(!PlayerPrefs.HasKey(gun.prefabName+LVL2PrizeSkin[index].name))
				{
					prizeSkin =LVL2PrizeSkin[index];
					break;
				}
			}
			if(prizeSkin == null) prizeSkin = LVL2PrizeSkin[0];

			PlayerPrefs.SetInt (gun.prefabName + prizeSkin.name, 1);
			PlayerPrefs.SetString (gun.prefabName + prizeSkin.type, prizeSkin.name);

			PFab.Instance.SavePlayerStats ();

			PrizeCaseDescription.text = string.Empty;

			GameObject go = Instantiate (PrizeCasePrefab);
			go.transform.SetParent (PrizeCaseContainer.transform, false);
			go.GetComponentInChildren<RawImage> ().texture = prizeSkin.icon;

			GameObject go2 = Instantiate (PrizeCaseDescriptionPrefab);
			go2.transform.SetParent (PrizeCaseContainer.transform, false);
			go2.GetComponentInChildren<RawImage> ().texture = gun.icon;
			if (Lang.Selected == Language.RU) {
				go2.GetComponentInChildren<Text> ().text = "ДЛЯ " + gun.displayName;
			}

			wepItem prizeWep = null;

			for (int i = 0; i < LVL1PrizeWeps.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,LVL1PrizeWeps.Length);
				if(!PlayerPrefs.HasKey(LVL1PrizeWeps[index].prefabName+"owns"))
				{
					prizeWep = LVL1PrizeWeps[index];
					break;
				}
			}
			if(prizeWep== null) prizeWep = LVL1PrizeWeps[0];
			PlayerPrefs.SetInt (prizeWep.prefabName + "owns", 1);

			if (prizeWep.classWep == ClassWeapoon.Infantry) {
				PlayerPrefs.SetString ("Infantrywep", prizeWep.prefabName);
			}

			PFab.Instance.SavePlayerStats ();
			PrizeCaseDescription.text = string.Empty;

			GameObject go3 = Instantiate (PrizeCasePrefab);
			go3.transform.SetParent (PrizeCaseContainer.transform, false);
			go3.GetComponentInChildren<RawImage> ().texture = prizeWep.icon;

			WeaponShop.Instance.PreviewWep (prizeWep);

		}

		// Like the 20 case, but the weapon comes from LVL2 and cash and XP are added. The skin
		// keys are persisted by the SavePlayerStats call that follows the weapon grant.
		if (bucks == 100) {

			ClearPrizeCaseContainer ();

			wepItem gun = null;

			for (int i = 0; i < Lobby.Instance.guns.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,Lobby.Instance.guns.Length);
				if(PlayerPrefs.HasKey(Lobby.Instance.guns[index].prefabName+"owns"))
				{
					gun =Lobby.Instance.guns[index];
					break;
				}

			}
			if(gun== null) gun = Lobby.Instance.guns[0];

			skinItem prizeSkin = null;

			for (int i = 0; i < LVL2PrizeSkin.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,LVL2PrizeSkin.Length);
				if(!PlayerPrefs.HasKey(gun.prefabName+LVL2PrizeSkin[index].name))
				{
					prizeSkin =LVL2PrizeSkin[index];
					break;
				}
			}
			if(prizeSkin == null) prizeSkin = LVL2PrizeSkin[0];

			PlayerPrefs.SetInt (gun.prefabName + prizeSkin.name, 1);
			PlayerPrefs.SetString (gun.prefabName + prizeSkin.type, prizeSkin.name);

			PrizeCaseDescription.text = string.Empty;

			GameObject go = Instantiate (PrizeCasePrefab);
			go.transform.SetParent (PrizeCaseContainer.transform, false);
			go.GetComponentInChildren<RawImage> ().texture = prizeSkin.icon;

			GameObject go2 = Instantiate (PrizeCaseDescriptionPrefab);
			go2.transform.SetParent (PrizeCaseContainer.transform, false);
			go2.GetComponentInChildren<RawImage> ().texture = gun.icon;
			if (Lang.Selected == Language.RU) {
				go2.GetComponentInChildren<Text> ().text = "ДЛЯ " + gun.displayName;
			}

			wepItem prizeWep = null;

			for (int i = 0; i < LVL2PrizeWeps.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,LVL2PrizeWeps.Length);
				if(!PlayerPrefs.HasKey(LVL2PrizeWeps[index].prefabName+"owns"))
				{
					prizeWep = LVL2PrizeWeps[index];
					break;
				}
			}
			if(prizeWep== null) prizeWep = LVL2PrizeWeps[0];
			PlayerPrefs.SetInt (prizeWep.prefabName + "owns", 1);

			if (prizeWep.classWep == ClassWeapoon.Infantry) {
				PlayerPrefs.SetString ("Infantrywep", prizeWep.prefabName);
			}

			PFab.Instance.SavePlayerStats ();
			PrizeCaseDescription.text = string.Empty;

			GameObject go3 = Instantiate (PrizeCasePrefab);
			go3.transform.SetParent (PrizeCaseContainer.transform, false);
			go3.GetComponentInChildren<RawImage> ().texture = prizeWep.icon;

			// Cash is 5000..9999 and XP is 500..1999. These keys are written after the first save,
			// so the second save is the one that persists them.
			int _cash = UnityEngine.Random.Range (5000, 10000);
			int _xp = UnityEngine.Random.Range (500, 2000);

			PlayerPrefs.SetInt("addcash", _cash);
			PlayerPrefs.SetInt("xp", PlayerPrefs.GetInt("xp") + _xp);

			if (Lang.Selected == Language.RU) {
				PrizeCaseCaption.text = "НАГРАДА: ";
				PrizeCaseDescription.text = _xp + " ОПЫТА.    " + _cash + " КРЕДИТОВ.";
			} else {
				PrizeCaseDescription.text = _xp + " XP.    " + _cash + " CASH.";
			}


			PFab.Instance.SavePlayerStats ();
			WeaponShop.Instance.PreviewWep(prizeWep);

		}

		// Reached from the 400-crystal purchase. It grants a LVL3 skin and weapon, cash
		// 10000..99999, XP 5000..49999 and 100..299 crystals, because Random.Range excludes the
		// maximum.
		if (bucks == 400) {

			ClearPrizeCaseContainer ();

			wepItem gun = null;

			for (int i = 0; i < Lobby.Instance.guns.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,Lobby.Instance.guns.Length);
				if(PlayerPrefs.HasKey(Lobby.Instance.guns[index].prefabName+"owns"))
				{
					gun =Lobby.Instance.guns[index];
					break;
				}

			}
			if(gun== null) gun = Lobby.Instance.guns[0];

			skinItem prizeSkin = null;

			for (int i = 0; i < LVL3PrizeSkin.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,LVL3PrizeSkin.Length);
				if(!PlayerPrefs.HasKey(gun.prefabName+LVL3PrizeSkin[index].name))
				{
					prizeSkin =LVL3PrizeSkin[index];
					break;
				}
			}
			if(prizeSkin == null) prizeSkin = LVL3PrizeSkin[0];

			PlayerPrefs.SetInt (gun.prefabName + prizeSkin.name, 1);
			PlayerPrefs.SetString (gun.prefabName + prizeSkin.type, prizeSkin.name);

			PrizeCaseDescription.text = string.Empty;

			GameObject go = Instantiate (PrizeCasePrefab);
			go.transform.SetParent (PrizeCaseContainer.transform, false);
			go.GetComponentInChildren<RawImage> ().texture = prizeSkin.icon;

			GameObject go2 = Instantiate (PrizeCaseDescriptionPrefab);
			go2.transform.SetParent (PrizeCaseContainer.transform, false);
			go2.GetComponentInChildren<RawImage> ().texture = gun.icon;

			wepItem prizeWep = null;

			for (int i = 0; i < LVL3PrizeWeps.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,LVL3PrizeWeps.Length);
				if(!PlayerPrefs.HasKey(LVL3PrizeWeps[index].prefabName+"owns"))
				{
					prizeWep = LVL3PrizeWeps[index];
					break;
				}
			}
			if(prizeWep== null) prizeWep = LVL3PrizeWeps[0];
			PlayerPrefs.SetInt (prizeWep.prefabName + "owns", 1);

			if (prizeWep.classWep == ClassWeapoon.Infantry) {
				PlayerPrefs.SetString ("Infantrywep", prizeWep.prefabName);
			}

			PFab.Instance.SavePlayerStats ();
			PrizeCaseDescription.text = string.Empty;

			GameObject go3 = Instantiate (PrizeCasePrefab);
			go3.transform.SetParent (PrizeCaseContainer.transform, false);
			go3.GetComponentInChildren<RawImage> ().texture = prizeWep.icon;

			if (Lang.Selected == Language.RU) {
				// The gun tile's label is set only after the weapon tile is added, and only in
				// Russian.
				go2.GetComponentInChildren<Text> ().text = "ДЛЯ " + gun.displayName;
			}

			int _cash = UnityEngine.Random.Range (10000, 100000);
			int _xp = UnityEngine.Random.Range (5000, 50000);
			int _iron = UnityEngine.Random.Range (100, 300);

			// "addcash" is overwritten with this roll, while XP accumulates onto the stored value.
			PlayerPrefs.SetInt("addcash", _cash);
			PlayerPrefs.SetInt("xp", PlayerPrefs.GetInt("xp") + _xp);

			if (Lang.Selected == Language.RU) {
				PrizeCaseCaption.text = "НАГРАДА: ";
				PrizeCaseDescription.text = _xp + " ОПЫТА.    " + _cash + " КРЕДИТОВ.    " + _iron + " КРИСТАЛЛОВ!";
			} else {
				PrizeCaseDescription.text = _xp + " XP.    " + _cash + " CASH.      " + _iron + " CRYSTALS!";
			}

			// Crystals are granted through PFab.AddIronCrystal rather than a direct PlayerPrefs
			// write, and before the final save.
			PFab.Instance.AddIronCrystal (_iron);
			PFab.Instance.SavePlayerStats ();


		}

		// Secret tier: the skin and weapon come from the Secret pools, plus 100..299 crystals,
		// with no cash or XP.
		if (bucks == 500) {

			ClearPrizeCaseContainer ();

			wepItem gun = null;

			for (int i = 0; i < Lobby.Instance.guns.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,Lobby.Instance.guns.Length);
				if(PlayerPrefs.HasKey(Lobby.Instance.guns[index].prefabName+"owns"))
				{
					gun =Lobby.Instance.guns[index];
					break;
				}

			}
			if(gun== null) gun = Lobby.Instance.guns[0];

			skinItem prizeSkin = null;

			for (int i = 0; i < SecretPrizeSkin.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,SecretPrizeSkin.Length);
				if(!PlayerPrefs.HasKey(gun.prefabName+SecretPrizeSkin[index].name))
				{
					prizeSkin =SecretPrizeSkin[index];
					break;
				}
			}
			if(prizeSkin == null) prizeSkin = SecretPrizeSkin[0];

			PlayerPrefs.SetInt (gun.prefabName + prizeSkin.name, 1);
			PlayerPrefs.SetString (gun.prefabName + prizeSkin.type, prizeSkin.name);

			PrizeCaseDescription.text = string.Empty;

			GameObject go = Instantiate (PrizeCasePrefab);
			go.transform.SetParent (PrizeCaseContainer.transform, false);
			go.GetComponentInChildren<RawImage> ().texture = prizeSkin.icon;

			GameObject go2 = Instantiate (PrizeCaseDescriptionPrefab);
			go2.transform.SetParent (PrizeCaseContainer.transform, false);
			go2.GetComponentInChildren<RawImage> ().texture = gun.icon;

			wepItem prizeWep = null;

			for (int i = 0; i < SecretPrizeWeps.Length; i++) 
			{
				int index = UnityEngine.Random.Range(0,SecretPrizeWeps.Length);
				if(!PlayerPrefs.HasKey(SecretPrizeWeps[index].prefabName+"owns"))
				{
					prizeWep = SecretPrizeWeps[index];
					break;
				}
			}
			if(prizeWep== null) prizeWep = SecretPrizeWeps[0];
			PlayerPrefs.SetInt (prizeWep.prefabName + "owns", 1);

			if (prizeWep.classWep == ClassWeapoon.Infantry) {
				PlayerPrefs.SetString ("Infantrywep", prizeWep.prefabName);
			}

			PFab.Instance.SavePlayerStats ();
			PrizeCaseDescription.text = string.Empty;

			GameObject go3 = Instantiate (PrizeCasePrefab);
			go3.transform.SetParent (PrizeCaseContainer.transform, false);
			go3.GetComponentInChildren<RawImage> ().texture = prizeWep.icon;

			if (Lang.Selected == Language.RU) {
				go2.GetComponentInChildren<Text> ().text = "ДЛЯ " + gun.displayName;
			}


			int _iron = UnityEngine.Random.Range (100, 300);

			if (Lang.Selected == Language.RU) {
				PrizeCaseCaption.text = "НАГРАДА: ";
				// The description shows only the crystal amount, replacing the earlier cleared
				// text.
				PrizeCaseDescription.text = _iron + " КРИСТАЛЛОВ!";
			} else {
				PrizeCaseDescription.text = _iron + " CRYSTALS!";
			}

			PFab.Instance.AddIronCrystal (_iron);
			PFab.Instance.SavePlayerStats ();


		}


		// Shared tail for every bucks value. The Russian caption is set again and the window
		// opens; in other languages the caption keeps its existing text.
		if (Lang.Selected == Language.RU) {
			PrizeCaseCaption.text = "НАГРАДА: ";
		}

		PrizeCaseWindow.SetActive (true);

    }

	/// <summary>
	/// GetComponentsInChildren returns the container's own Transform as element 0, so the loop
	/// starts at 1. It also returns grandchildren, but only active objects, so inactive tiles stay.
	/// Destroy takes effect at the end of the frame; the array is captured first, so tiles
	/// instantiated right after this call survive.
	/// </summary>
	void ClearPrizeCaseContainer()
	{
		if (PrizeCaseContainer.transform.childCount > 0) {

			Transform[] allChildren = PrizeCaseContainer.GetComponentsInChildren<Transform>();

			for (int i = 1; i < allChildren.Length; i++)
				Destroy(allChildren[i].gameObject);


		}
	}

    public void ClosePrizeCase()
    {
		// Hides both the case list and the prize window, not only the prize window.
		ClosePanel ();
      
    }


}
