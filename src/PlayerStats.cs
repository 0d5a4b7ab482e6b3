/*
 * Profile panel: shows a demo character holding the saved primary weapon, fills name, rank and
 * counters from Lobby and PlayerPrefs, and offers profile reset and account switching. InitPanel
 * and ClosePanel open and close SkinShop together with it. Weapon changes are debounced:
 * choosePrim stores the name, starts the switch animation and schedules ChoosePrimaryItself 0.9 s
 * later, cancelling any pending call, so quick repeated choices build only the last one.
 * ChoosePrimaryItself replaces the held weapon and then reapplies its barrel, sight and skin
 * through the Choose methods.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class PlayerStats : UIElement
{

    public GameObject StatsPanel;
    public GameObject DemoPlayer;
    /// <summary>
    /// The weapon instance the demo character currently holds, or null; ChoosePrimaryItself
    /// replaces it and the Choose methods modify it.
    /// </summary>
    public GameObject primary;
    public GameObject ConfirmClrStatsPanel;


    public Text ProfileTxt;

    public Text NameTxt;
    public Text RankTxt;
    public Text RankScoreText;
    public Text StatsText;
    public Text XPText;
    public Text CreditsText;
    public Text CrystalsText;
    public Text KillDeathText;
    public Text RoundsText;
    public Text NewProfileTxt;
    public Text ClearStatsTxt;
    public Text ConfirmClrStats;


    public RawImage ProfilePic;
    public RawImage RankIMG;
    /// <summary>
    /// Weapon name waiting for the delayed ChoosePrimaryItself call.
    /// </summary>
    string NameWep = string.Empty;

    public static PlayerStats Instance { get; private set; }

    void Start()
    {
        Instance = this;
    }


    public override void InitPanel() {
        StatsPanel.SetActive(true);
        DemoPlayer.SetActive(true);
        // Infantrywep holds the saved primary weapon name.
        choosePrim(PlayerPrefs.GetString("Infantrywep"));
        SkinShop.Instance.InitPanel();
	}

    public override void UpdateInfo(){

        if (Lang.Selected == Language.RU) {
            ProfileTxt.text = Lang.ProfileRU;
        } else {
            ProfileTxt.text = "Profile:";
        }

        NameTxt.text = Lobby.Instance.playerName;
        ProfilePic.texture = Lobby.Instance.profilePic;

        if (Lobby.Instance != null) {
            RankIMG.texture = Lobby.Instance.curRank.icon;
        } 
        RankTxt.text = Lobby.Instance.curRank.rankName; 



        // The next rank exists only if the index after the current one is in range. Example: with
        // 5 ranks and curRankIndex 2, ranks[3].xp is the target; at index 4, 5 < 5 fails and the
        // text ends in !MAX!.
        rankItem NextRank = null;
        if (Lobby.Instance.curRankIndex + 1 < Lobby.Instance.ranks.Length) {
            NextRank = Lobby.Instance.ranks[Lobby.Instance.curRankIndex + 1];
        }

        if (NextRank != null) {
            RankScoreText.text = PlayerPrefs.GetInt("xp") + " / " + NextRank.xp;
        } else {
            RankScoreText.text = PlayerPrefs.GetInt("xp") + " / !MAX!";
        }



        if (Lang.Selected == Language.RU) {
            NewProfileTxt.text = Lang.ExitAccontRU;
            ClearStatsTxt.text = Lang.ResetStatsRU;
            StatsText.text = Lang.StatisticRU;

            XPText.text = "XP: " + PlayerPrefs.GetInt("xp");
            CreditsText.text = ": " + PlayerPrefs.GetInt("cash") + Lang.CreditsRU;
            CrystalsText.text = ": " + PlayerPrefs.GetInt("crystals") + Lang.CrystalsRU;
            KillDeathText.text = Lang.KillsRU + PlayerPrefs.GetInt("kills") + "/" + Lang.HeadshootsRU + PlayerPrefs.GetInt("headshots");
            RoundsText.text = Lang.DeathsRU + PlayerPrefs.GetInt("deaths") + "/" + Lang.RoundsWonRU + PlayerPrefs.GetInt("won");
        } else {
            NewProfileTxt.text = "Exit Account";
            ClearStatsTxt.text = "Clear Statistic";
            StatsText.text = "Statistics:";

            XPText.text = "XP: " + PlayerPrefs.GetInt("xp");
            CreditsText.text = ": " + PlayerPrefs.GetInt("cash") + " Credits";
            CrystalsText.text = ": " + PlayerPrefs.GetInt("crystals") + " Crystals";
            KillDeathText.text = "Kills: " + PlayerPrefs.GetInt("kills") + "/Headshots: " + PlayerPrefs.GetInt("headshots");
            RoundsText.text = "Deaths: " + PlayerPrefs.GetInt("deaths") + "/Rounds Won: " + PlayerPrefs.GetInt("won");
        }
        

        // While the panel is visible this re-runs InitPanel, which requests the saved weapon again
        // and reopens SkinShop.
        if (StatsPanel.activeSelf == true) {
            InitPanel();
        }

        // The case panel is refreshed only when its Instance exists.
        if (CasePanel.Instance) {
            CasePanel.Instance.UpdateInfo();
        }

        SkinShop.Instance.UpdateInfo();
    }

    public override void ClosePanel(){
        StatsPanel.SetActive(false);
        DemoPlayer.SetActive(false);
        ConfirmClrStatsPanel.SetActive(false);
        SkinShop.Instance.ClosePanel();
    }

    public void OpenConfirmClrStatsPanel() {
        // The confirmation shows the name and password stored under the PlayerPrefs keys name and
        // passw, together with the logout question.
        ConfirmClrStatsPanel.SetActive(true);
        if (Lang.Selected == Language.RU) {
            ConfirmClrStats.text = "Имя: " + PlayerPrefs.GetString("name") +
                                    "\nПароль: " + PlayerPrefs.GetString("passw") +
                                    "\nЗапомните эти данные! \n\nВЫ ДЕЙСТВИТЕЛЬНО ХОТИТЕ ВЫЙТИ?";
        } else {
            ConfirmClrStats.text = "Name: " + PlayerPrefs.GetString("name") +
                                   "\nPassword: " + PlayerPrefs.GetString("passw") +
                                   "\nRemember this profile info! \n\nEXIT PROFILE. ARE YOU SURE?";
        }
    }
    public void CloseConfirmClrStatsPanel() {
        ConfirmClrStatsPanel.SetActive(false);
    }

    public void ResetProfile() {
        // The busy overlay is turned on here and never turned off in this method.
        Lobby.Instance.BusyPanel.SetActive(true);
        // All three PFab coroutines start in the same frame; this method waits for none of them,
        // so it does not order their completion.
        StartCoroutine(PFab.Instance.GetPlayerStats());
        StartCoroutine(PFab.Instance.SetPlayerStats(1));
        StartCoroutine(PFab.Instance.SetPfabStatisticData());
    }

    public void NewAccount() {
        PFab.Instance.GenerateRandomNamePassw();
        // The current Lobby credentials are copied into PFab before PlayerPrefs.DeleteAll wipes
        // every stored key.
        PFab.Instance.TempUsername = Lobby.Instance.playerName;
        PFab.Instance.TempPassw = Lobby.Instance.playerPassw;

        Lobby.Instance.ShowLoadingWindow();
        PlayerPrefs.DeleteAll();
        PhotonNetwork.Disconnect();
        // Disconnects from Photon and reloads scene 0, so the lobby starts over with empty
        // preferences.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

	public void choosePrim(string name){
		NameWep = name;
		// Cancelling the pending call restarts the 0.9 s wait, so only the most recent name is
		// built.
		CancelInvoke ("ChoosePrimaryItself");
		DemoPlayer.GetComponent<Animator>().SetBool("SwitchWeapon", true);		
		Invoke ("ChoosePrimaryItself", 0.9f);

	}

	public void ChooseSkin(string SkinName){
		// Skin, barrel and sight changes do nothing while no weapon is held.
		if (primary){
			primary.GetComponent<skinMan>().updateSkin (SkinName);
		}
	}

	public void ChooseBarrel(string BarrelName){
		if (primary){
			primary.GetComponent<attachMan>().setBarrelAttachment (BarrelName);
		}

	}
	public void ChooseSight(string SightName){
		if (primary){
			primary.GetComponent<attachMan>().setSightAttachment (SightName);
		}
	}


	void ChoosePrimaryItself(){
		if (primary){
			// The previous weapon is destroyed before the new one is built, so the character never
			// holds two.
			Destroy (primary);
			primary = null;
		}
		
		for (int pl = 0; pl <= Lobby.Instance.guns.Length-1; pl++)
		{
			// Guns are matched by GameObject name against NameWep; the clone is renamed to the
			// prefab's name to drop the Clone suffix Unity adds.
			if (Lobby.Instance.guns[pl].name == NameWep){
                Debug.Log("Try get primary");
				primary = Instantiate (Lobby.Instance.guns[pl].gameObject, DemoPlayer.GetComponent<tpEffect>().WeaponPoint.transform.position, DemoPlayer.GetComponent<tpEffect>().WeaponPoint.transform.rotation) as GameObject;       
			    primary.name = Lobby.Instance.guns[pl].gameObject.name;
				if (primary.GetComponent<wepItem>()){
					// The animator pose is chosen by the weapon's NumberInAnimator, and only when
					// the clone has a wepItem.
					DemoPlayer.GetComponent<Animator>().SetFloat ("WeaponNumber", primary.GetComponent<wepItem>().NumberInAnimator);
				}
			}
		}

		//If Weapon from NameWep not found. Get Weapon 0;
		if (!primary)
		{
			// If no gun name matched, guns[0] is used instead, so Lobby.guns must contain at least
			// one entry.
			primary = Instantiate (Lobby.Instance.guns[0].gameObject, DemoPlayer.GetComponent<tpEffect>().WeaponPoint.transform.position, DemoPlayer.GetComponent<tpEffect>().WeaponPoint.transform.rotation) as GameObject;       
			primary.name = Lobby.Instance.guns[0].gameObject.name;
		}
        // Ends the switch animation that choosePrim started.
        DemoPlayer.GetComponent<Animator>().SetBool("SwitchWeapon", false);
        // The weapon is created at WeaponPoint's position and rotation and then parented to it, so
        // it follows the hand.
        primary.transform.SetParent(DemoPlayer.GetComponent<tpEffect>().WeaponPoint.transform);


		//Select Barrel
		if (primary) {
			wepItem WEP = primary.GetComponent<wepItem>();
			// The weapon's barrel, sight and skin are looked up through its wepItem and applied by
			// prefab name; a null result leaves that part unchanged.
			attachItem BARREL = WEP.GetBarrelOnWep(WEP);
			if (BARREL) {
				Instance.ChooseBarrel(BARREL.prefabName);
			}
		}

		//Select Sight
		if (primary) {
			wepItem WEP = primary.GetComponent<wepItem>();
			attachItem SIGHT = WEP.GetSightOnWep(WEP);
			if (SIGHT) {
				Instance.ChooseSight(SIGHT.prefabName);
			}
		}

        //Select Skin
        if (primary) {
            wepItem WEP = primary.GetComponent<wepItem>();
            attachItem SKIN = WEP.GetSkinOnWep(WEP);
            if (SKIN) {
                Instance.ChooseSkin(SKIN.prefabName);
            }
        }

    }


}
