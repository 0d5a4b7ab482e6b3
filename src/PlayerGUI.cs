/*
 * Runs the local player's HUD and pause menu in a Photon match: fading overlays for damage, kill
 * rewards, messages and promotions, and touch zones for pause, ammo and car repair. FixedUpdate
 * counts down four timers, and OnGUI draws each overlay only while its timer is positive, using
 * the time left as alpha. gotKill is the entry point from gameplay: it adds random XP and cash to
 * PlayerPrefs, tests for a headshot against the collider stored by hitCol, re-runs checkPromo and
 * refreshes the ammo and repair buttons. Start reads zones and rank from the TouchController and
 * roomManager singletons at once, so both must already exist.
 */
using UnityEngine;

public class PlayerGUI : MonoBehaviour
{
	/// <summary>
	/// Drawn by OnGUI while msgTime is positive; gotHeadShot writes it.
	/// </summary>
	public string msg = string.Empty;
	/// <summary>
	/// Its name is compared with the collider stored by hitCol to decide whether the killing hit
	/// was a headshot.
	/// </summary>
	public Collider head;

	/// <summary>
	/// When true, the bloody screen is never set or drawn, and gotKill also refreshes the car
	/// repair buttons.
	/// </summary>
	public bool isCar;
	bool rdSpawned = false;
	/// <summary>
	/// Seconds left on the damage overlay; OnGUI draws it at alpha bloodTime/0.3.
	/// </summary>
	float bloodTime;
	/// <summary>
	/// Seconds left on the kill reward label; gotKill sets it to 3 and OnGUI uses it directly as
	/// alpha.
	/// </summary>
	float fragTime;
	[HideInInspector]
	public float msgTime;
	/// <summary>
	/// Seconds left on the promotion banner; checkPromo sets it to 5.
	/// </summary>
	float promoTime;
	public AudioClip promotion;
	public AudioClip gotHeadShotSFX;
	public AudioClip gotKillSound;
	/// <summary>
	/// Indexed by kills-2, so entry 0 plays on the second kill this component counts and entry 1 on
	/// the third.
	/// </summary>
	public AudioClip[] killStreaksInOrder;
	AudioSource aS;

	Texture bloodyScreen;
	public Texture[] bloodyScreens;
	/// <summary>
	/// Assigned in Start, so it is null until a PlayerGUI has started, and each later Start
	/// replaces it.
	/// </summary>
	public static PlayerGUI Instance
	{get; private set;}
	[HideInInspector]
	public rankItem curRank;
	public bool paused = false;
	TouchZone zonePause;
	TouchZone zoneRepairCarForCrystals;
	TouchZone zoneRepairCarForCash;
	/// <summary>
	/// Rewards from the latest kill, shown in the kill label.
	/// </summary>
	int rew = 1;
	int cashReward = 1;
	/// <summary>
	/// Random.Range with ints excludes its upper bound, so the defaults give cash 20 to 49 and XP 5
	/// to 14.
	/// </summary>
	public int cashRewardLow = 20;
	public int cashRewardHigh = 50;
	public int xpRewardLow = 5;
	public int xpRewardHigh = 15;
	/// <summary>
	/// Kept between OnGUI calls so the player list holds its scroll position.
	/// </summary>
	Vector2 scroll = Vector2.zero;
	string victim = string.Empty;
	/// <summary>
	/// Counts kills for this component; only the streak sounds read it.
	/// </summary>
	int kills = 0;
	PhotonView pv;
	/// <summary>
	/// Last collider passed to hitCol; it stays set until the next call.
	/// </summary>
	Collider colHit;

	
	void Awake()
	{
		// gotKill fetches it again if it is still missing when called.
		pv = GetComponent<PhotonView>();
		
	}
	
	void Start()
	{
		Instance = this;
		// Compares the stored rank with a freshly updated one, so a rank already earned shows the
		// promotion banner as soon as the player spawns.
		checkPromo();
		
		zonePause = TouchController.Instance.GetZone(5);
		zoneRepairCarForCash = TouchController.Instance.GetZone (12);
		zoneRepairCarForCrystals = TouchController.Instance.GetZone (13);
		
		Init ();
		// aS is assigned after checkPromo, so the promotion sound guard in checkPromo sees no
		// AudioSource during this first call.
		aS = GetComponent<AudioSource> ();
	}

	void Update ()
	{
		if(zonePause != null)
		{
			// One press toggles pause; the touch controller is disabled while paused and enabled
			// again on resume.
			if(zonePause.JustUniPressed())
			{
				if(!paused)
				{
					paused = true;
					if(TouchController.Instance)
					{
						TouchController.Instance.DisableController();
					}
				}
				else
				{
					paused = false;
					if(TouchController.Instance)
					{
						TouchController.Instance.EnableController();
					}
				}
			}
		}

		// Both repair zones call BuyAmmoOrRepairCar with the same arguments, the current car and
		// two nulls.
		if(zoneRepairCarForCash != null)
		{
			if(zoneRepairCarForCash.JustUniPressed())
			{
				PFab.Instance.BuyAmmoOrRepairCar(null, roomManager.Instance.GetCar(), null);
			}
			else if (zoneRepairCarForCrystals.JustUniPressed())
			{
				PFab.Instance.BuyAmmoOrRepairCar(null, roomManager.Instance.GetCar(), null);
			}
		}
	}

	 void FixedUpdate()
	{
		// Timers can end slightly below zero; every reader tests for a value above 0, so any
		// negative value means off.
		if(bloodTime > 0)
		{
			bloodTime -= Time.fixedDeltaTime;
		}

		if(fragTime > 0)
		{
			fragTime -= Time.fixedDeltaTime;
		}
		
		if(msgTime > 0)
		{
			msgTime -= Time.fixedDeltaTime;
		}
		
		if(promoTime > 0)
		{
			promoTime -= Time.fixedDeltaTime;
		}
	}
	
	void Init ()
	{
		// With a characterControls component these seven zones are enabled, without one the same
		// seven are disabled.
		if(GetComponent<characterControls> ())
		{
			TouchController.Instance.GetZone(9).Enable ();
			TouchController.Instance.GetZone(2).Enable ();
			TouchController.Instance.GetZone(3).Enable ();
			TouchController.Instance.GetZone(1).Enable ();
			TouchController.Instance.GetZone(6).Enable ();
			TouchController.Instance.GetZone(7).Enable ();
			TouchController.Instance.GetZone(8).Enable ();
		}
		else
		{
			TouchController.Instance.GetZone(9).Disable ();
			TouchController.Instance.GetZone(2).Disable ();
			TouchController.Instance.GetZone(3).Disable ();
			TouchController.Instance.GetZone(1).Disable ();
			TouchController.Instance.GetZone(6).Disable ();
			TouchController.Instance.GetZone(7).Disable ();
			TouchController.Instance.GetZone(8).Disable ();
		}
	}

	/// <summary>
	/// Same steps as the resume branch in Update; the menu's Resume buttons call it.
	/// </summary>
	void Unpause ()
	{
		paused = false;
		if(TouchController.Instance)
		{
			TouchController.Instance.EnableController();
		}
	}

	void OnGUI ()
	{
		if(!isCar)
		{
			// Drawn before the skin and colour are set, over the whole screen.
			if(bloodTime > 0)
			{
				Color bloodAlpha = Color.white;
				// Alpha is 1 when the timer is 0.3 and falls to 0; with 0.15 s left it is 0.5.
				bloodAlpha.a = (bloodTime/0.3f);
				GUI.color = bloodAlpha;
				GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), bloodyScreen);
			}
		}

		if(roomManager.Instance != null)
		{
			GUI.skin = roomManager.Instance.skin;
		}
		GUIStyle butStyle = new GUIStyle("Button");
		// Integer division scales the font with the screen: a 1280-pixel-wide screen gives 36.
		butStyle.fontSize = Screen.width/35;
		// Resets the colour so the overlay's alpha doesn't tint the later elements.
		GUI.color = Color.white;
		
		GUIStyle labStyle = new GUIStyle("Label");
		labStyle.alignment = TextAnchor.UpperCenter;
		labStyle.fontSize = 24;

		if (fragTime > 0)
		{
			Color fragAlpha = Color.white;
			fragAlpha.a = fragTime;
			GUI.color = fragAlpha;
			if(Lang.Selected == Language.RU)
			{
				GUI.Label(new Rect(Screen.width/2-375,Screen.height-50,750, 50), Lang.FraggedRU + "  +" + rew + " XP +$" + cashReward, labStyle);
			}
			else
			{
				GUI.Label(new Rect(Screen.width/2-375,Screen.height-50,750, 50), "Fragged   +" + rew + " XP +$" + cashReward, labStyle);
			}

		}

		if (msgTime > 0)
		{
			Color msgAlpha = Color.white;
			msgAlpha.a = msgTime;
			GUI.color = msgAlpha;
			GUI.Label(new Rect(Screen.width/2-250,Screen.height-100,500, 50), msg, labStyle);
		}
		
		if (promoTime > 0)
		{
			Color promoAlpha = Color.white;
			promoAlpha.a = promoTime;
			GUI.color = promoAlpha;
			if(Lang.Selected == Language.RU)
			{
				GUI.Label(new Rect(Screen.width/2-100,50,200, 50), Lang.PromotedRU, labStyle);
			}
			else
			{
				GUI.Label(new Rect(Screen.width/2-100,50,200, 50), "Promoted!", labStyle);
			}
			if(curRank != null)
			{
				GUI.Label(new Rect(Screen.width/2-75,75,150, 150), curRank.icon, labStyle);
			}
		}
		// The menu is centred and takes half the screen width and 80% of its height.
		if (paused)
		{
			// Make a background box
			GUILayout.BeginArea(new Rect(Screen.width/2-(Screen.width*0.25f), Screen.height/2-(Screen.height*0.4f), Screen.width*0.5f, Screen.height*0.8f));
			GUILayout.BeginVertical("Box");
			if(Lang.Selected == Language.RU)
			{
				GUILayout.Label(Lang.PauseRU);
			}
			else
			{
				GUILayout.Label("Paused");
			}
			scroll = GUILayout.BeginScrollView(scroll);
			// Lists each player with their score; only the master client gets Kick buttons, which
			// close that player's connection.
			foreach (PhotonPlayer pp in PhotonNetwork.playerList)
			{
				GUILayout.BeginHorizontal("Box");
				GUILayout.Label(pp.NickName);
                GUILayout.Label(" | " + pp.GetScore());
				if(PhotonNetwork.isMasterClient)
				{
					if(Lang.Selected == Language.RU)
					{
						if(GUILayout.Button(Lang.KickRU))
						{
							PhotonNetwork.CloseConnection(pp);
						}
					}
					else
					{
						if(GUILayout.Button("Kick"))
						{
							PhotonNetwork.CloseConnection(pp);
						}
					}
				}
				GUILayout.EndHorizontal();
			}

			GUILayout.EndScrollView();
			// The RU and English branches build the same layout; only the strings differ.
			if(Lang.Selected == Language.RU)
			{
				GUILayout.BeginHorizontal();
				if(PhotonNetwork.isMasterClient)
				{
					// The master client shows live counts from roomManager, other clients the
					// counts stored in PlayerPrefs.
					GUILayout.Label(Lang.ZombieCountRU + roomManager.Instance.AllZombies.Count);
				}
				else
				{
					GUILayout.Label(Lang.ZombieCountRU + PlayerPrefs.GetInt("zombies"));
				}
				if(roomManager.Instance.botAi.Length > 0 && PhotonNetwork.isMasterClient)
				{
					// The zombie Spawn button appears outside PvP and Sniper modes, when the first
					// bot prefab is named "Zombie" and the count is below the last entry of
					// maxZombieOptions; otherwise MAX is shown.
					if(GameMode.Instance.Mode != GameModes.PvP && GameMode.Instance.Mode != GameModes.Sniper && roomManager.Instance.botAi[0].name == "Zombie" && roomManager.Instance.AllZombies.Count < roomManager.Instance.maxZombieOptions[roomManager.Instance.maxZombieOptions.Length-1])
					{
						if(GUILayout.Button(Lang.SpawnRU, butStyle, GUILayout.Width(Screen.width*0.2f)))
						{
							roomManager.Instance.spawnBot(roomManager.Instance.botAi[0].name);
						}
					}
					else
					{
						GUILayout.Label(Lang.MaxRU);
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				if(PhotonNetwork.isMasterClient)
				{
					GUILayout.Label(Lang.BotsCountRU + roomManager.Instance.AllBots.Count);
				}
				else
				{
					GUILayout.Label(Lang.BotsCountRU + PlayerPrefs.GetInt("bots"));
				}
				if(roomManager.Instance.botAi.Length > 1 && PhotonNetwork.isMasterClient)
				{
					// Bots are also blocked in Surrival and Masher modes, and the second bot
					// prefab must be named "Bot".
					if(GameMode.Instance.Mode != GameModes.PvP && GameMode.Instance.Mode != GameModes.Sniper && GameMode.Instance.Mode != GameModes.Surrival && GameMode.Instance.Mode != GameModes.Masher && roomManager.Instance.botAi[1].name == "Bot" && roomManager.Instance.AllBots.Count < roomManager.Instance.maxBotOptions[roomManager.Instance.maxBotOptions.Length-1])
					{
						if(GUILayout.Button(Lang.SpawnRU, butStyle, GUILayout.Width(Screen.width*0.2f)))
						{
							roomManager.Instance.spawnBot(roomManager.Instance.botAi[1].name);
						}
					}
					else
					{
						GUILayout.Label(Lang.MaxRU);
					}
				}
				GUILayout.EndHorizontal();

				
				if(GUILayout.Button(Lang.SuicideRU, butStyle, GUILayout.Height(Screen.height*0.1f)))
				{
					// Sends ApplyDamage for 99999 to all clients with "World" as the source.
					GetComponent<PhotonView>().RPC ("ApplyDamage", PhotonTargets.All, 99999, "World", "suicide");
				}
				
				if(GUILayout.Button(Lang.ResumeRU, butStyle, GUILayout.Height(Screen.height*0.1f)))
				{
					Unpause ();
				}
				
				if(GUILayout.Button(Lang.DisconnectRU, butStyle, GUILayout.Height(Screen.height*0.1f)))
				{
					// Disconnect kills the player first, turns on the follow camera, destroys
					// every Player-tagged object this client owns, saves stats, marks the exit as
					// normal, and only then leaves the room.
					GetComponent<PhotonView>().RPC ("ApplyDamage", PhotonTargets.All, 99999, "World", "suicide");
					
					roomManager.Instance.camFollow.gameObject.SetActive(true);
					GameObject[] go = GameObject.FindGameObjectsWithTag("Player");
					foreach(GameObject g in go)
					{
						if(g.GetComponent<PhotonView>().isMine)
						{
							PhotonNetwork.Destroy(g);
						}
					}
					if(PFab.Instance)
					{
						PFab.Instance.SavePlayerStats();
					}
					roomManager.Instance.NormalExit = true;
					PhotonNetwork.LeaveRoom(true);
				}
			}
			else
			{
				GUILayout.BeginHorizontal();
				if(PhotonNetwork.isMasterClient)
				{
					GUILayout.Label("Zombies: " + roomManager.Instance.AllZombies.Count);
				}
				else
				{
					GUILayout.Label("Zombies: " + PlayerPrefs.GetInt("zombies"));
				}
				if(roomManager.Instance.botAi.Length > 0 && PhotonNetwork.isMasterClient)
				{
					if(GameMode.Instance.Mode != GameModes.PvP && GameMode.Instance.Mode != GameModes.Sniper && roomManager.Instance.botAi[0].name == "Zombie" && roomManager.Instance.AllZombies.Count < roomManager.Instance.maxZombieOptions[roomManager.Instance.maxZombieOptions.Length-1])
					{
						if(GUILayout.Button("Spawn", butStyle, GUILayout.Width(Screen.width*0.2f)))
						{
							roomManager.Instance.spawnBot(roomManager.Instance.botAi[0].name);
						}
					}
					else
					{
						GUILayout.Label("MAX");
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				if(PhotonNetwork.isMasterClient)
				{
					GUILayout.Label("Bots: " + roomManager.Instance.AllBots.Count);
				}
				else
				{
					GUILayout.Label("Bots: " + PlayerPrefs.GetInt("bots"));
				}
				if(roomManager.Instance.botAi.Length > 1 && PhotonNetwork.isMasterClient)
				{
					if(GameMode.Instance.Mode != GameModes.PvP && GameMode.Instance.Mode != GameModes.Sniper && GameMode.Instance.Mode != GameModes.Surrival && GameMode.Instance.Mode != GameModes.Masher && roomManager.Instance.botAi[1].name == "Bot" && roomManager.Instance.AllBots.Count < roomManager.Instance.maxBotOptions[roomManager.Instance.maxBotOptions.Length-1])
					{
						if(GUILayout.Button("Spawn", butStyle, GUILayout.Width(Screen.width*0.2f)))
						{
							roomManager.Instance.spawnBot(roomManager.Instance.botAi[1].name);
						}
					}
					else
					{
						GUILayout.Label("MAX");
					}
				}
				GUILayout.EndHorizontal();
				if(GUILayout.Button("Suicide", butStyle, GUILayout.Height(Screen.height*0.1f)))
				{
					GetComponent<PhotonView>().RPC ("ApplyDamage", PhotonTargets.All, 99999, "World", "suicide");
				}
				
				if(GUILayout.Button("Resume", butStyle, GUILayout.Height(Screen.height*0.1f)))
				{
					Unpause ();
				}
				
				if(GUILayout.Button("Disconnect", butStyle, GUILayout.Height(Screen.height*0.1f)))
				{
					GetComponent<PhotonView>().RPC ("ApplyDamage", PhotonTargets.All, 99999, "World", "suicide");
					
					roomManager.Instance.camFollow.gameObject.SetActive(true);
					GameObject[] go = GameObject.FindGameObjectsWithTag("Player");
					foreach(GameObject g in go)
					{
						if(g.GetComponent<PhotonView>().isMine)
						{
							PhotonNetwork.Destroy(g);
						}
					}
					if(PFab.Instance)
					{
						PFab.Instance.SavePlayerStats();
					}
					roomManager.Instance.NormalExit = true;
					PhotonNetwork.LeaveRoom(true);
				}
			}
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}
		
	public void checkPromo ()
	{
		roomManager rm = roomManager.Instance;
		// Keeps the old rank, lets roomManager recompute it, then compares the two references to
		// detect a promotion.
		curRank = rm.curRank;
		rm.updateRank();
		if(curRank != rm.curRank)
		{
			Debug.Log ("Promoted!");
			curRank = rm.curRank;
			// Buffered so players who join later also receive the name.
			GetComponent<PhotonView>().RPC ("setName", PhotonTargets.AllBuffered, PhotonNetwork.playerName);
			if(promotion != null && aS)
			{
				aS.PlayOneShot(promotion);
			}
			if(rm.curRank != null)
			{
				if(PhotonNetwork.inRoom)
				{
					// The kill feed announcement is sent only while in a room.
					killFeedChat.Instance.gameObject.GetComponent<PhotonView>().RPC ("promo", PhotonTargets.AllBuffered, roomManager.Instance.playerName, rm.curRank.rankName);
				}
			}
			promoTime = 5;
		}
	}

	public void ShowBloodyScreen ()
	{
		if(!isCar)
		{
			// Random.Range with ints excludes the maximum, so the index stays inside the array.
			bloodyScreen = bloodyScreens[Random.Range(0, bloodyScreens.Length)];
			bloodTime = 0.3f;
		}
	}
	
	public void gotKill (string vic)
	{
		// pv and aS are fetched here as well, so gotKill works even if they are not set yet.
		if(!pv)
		{
			pv = GetComponent<PhotonView>();
		}
		if(!aS)
		{
			aS = GetComponent<AudioSource>();
		}
		// Only the owning client awards rewards.
		if(pv.isMine)
		{
			// Rewards are given only when vic equals the local player's name.
			if(vic == PhotonNetwork.playerName)
			{
				// Adds one to the Photon score, shows the kill label for 3 s, and adds the random
				// rewards to the "kills", "xp" and "addcash" PlayerPrefs totals.
				PhotonNetwork.player.AddScore(1);
				fragTime = 3;
				victim = vic;
				kills++;
				rew = Random.Range(xpRewardLow, xpRewardHigh);
				cashReward = Random.Range(cashRewardLow, cashRewardHigh);
				PlayerPrefs.SetInt ("kills", PlayerPrefs.GetInt("kills")+1);
				PlayerPrefs.SetInt ("xp", PlayerPrefs.GetInt("xp")+rew);
				PlayerPrefs.SetInt ("addcash", PlayerPrefs.GetInt("addcash")+cashReward);
				// A headshot counts when the last collider passed to hitCol has the same name as
				// head.
				if(colHit != null && head && colHit.name == head.name )
				{
					gotHeadShot ();
					if(gotHeadShotSFX != null)
					{
						aS.PlayOneShot(gotHeadShotSFX);
					}
				}
				// After the kill's XP is added, so the kill that reaches a rank promotes at once.
				checkPromo();
				if(gotKillSound != null)
				{
					aS.PlayOneShot(gotKillSound);
				}
				// With kills at 2 the first entry plays, at 3 the second; the kills <= Length+1
				// check keeps kills-2 inside the array.
				if(kills > 1 && kills <= killStreaksInOrder.Length+1 && killStreaksInOrder != null && killStreaksInOrder.Length >= kills-2 && killStreaksInOrder != null && killStreaksInOrder[kills-2] != null)
				{
					aS.PlayOneShot(killStreaksInOrder[kills-2]);
				}
				// The ammo button is refreshed after every kill; the repair button only for a car.
				if(isCar)
				{
					CheckRepairCarBtn(roomManager.Instance.GetCar());
				}
				CheckAddAmmoBtn();
			}
		}
	}

	/// <summary>
	/// Called on all clients by checkPromo; it adds this view to AllPlayers only if absent and
	/// renames the GameObject to the given name.
	/// </summary>
	[PunRPC]
	public void setName (string nm)
	{
        if (roomManager.Instance.AllPlayers.Count <= 0)
        {
            roomManager.Instance.AllPlayers.Add(pv);
        }
        else if (!roomManager.Instance.AllPlayers.Contains(pv))
        {
            roomManager.Instance.AllPlayers.Add(pv);
        }
        this.gameObject.name = nm;
	}
	
	public void gotHeadShot ()
	{
		// A headshot adds 10 XP, $5 and one to the "headshots" counter on top of the kill rewards.
		PlayerPrefs.SetInt("xp", PlayerPrefs.GetInt("xp") + 10);
		PlayerPrefs.SetInt("addcash", PlayerPrefs.GetInt("addcash") + 5);
		PlayerPrefs.SetInt("headshots", PlayerPrefs.GetInt("headshots") + 1);
		if(Lang.Selected == Language.RU)
		{
			msg = Lang.HeadshotRU + " +10 XP +$5";
		}
		else
		{
			msg = "Headshot +10 XP +$5";
		}
		// The message timer is set on Instance, so it shows on the singleton's HUD.
		Instance.msgTime = 3;
	}

	public void hitCol (Collider col)
	{
		// gotKill reads this for the headshot test.
		colHit = col;
	}
	
	public void DisableAllAddons ()
	{
		// Turns off the ammo zone (11) and both repair zones (12, 13).
		TouchController.Instance.GetZone (13).Disable();
		TouchController.Instance.GetZone (12).Disable ();
		TouchController.Instance.GetZone (11).Disable ();
	}
	
	public void CheckAddAmmoBtn ()
	{
		// Counts stored "crystals" plus "addcrystals"; one crystal in total is enough to enable
		// the ammo zone.
		if(1 <= PlayerPrefs.GetInt("crystals") + PlayerPrefs.GetInt("addcrystals"))
		{
			TouchController.Instance.GetZone (11).Enable ();
		}
		else
		{
			TouchController.Instance.GetZone (11).Disable ();
		}
	}
	
	public void CheckRepairCarBtn (NetworkCar car)
	{
		if(car.RepairCurrency == Currency.Gold)//repair cost in cash
		{
			// Cash includes the "addcash" total; for example a cost of 100 with 80 cash and 30
			// addcash gives 110, which enables the zone.
			if(car.RepairCost <= PlayerPrefs.GetInt("cash") + PlayerPrefs.GetInt("addcash"))
			{
				TouchController.Instance.GetZone (12).Enable ();
			}
			else
			{
				// When the player can't afford it, DisableGUI is called rather than Disable.
				TouchController.Instance.GetZone (12).DisableGUI ();
			}
		}
		else//repair cost in crystals
		{
			if(car.RepairCost <= PlayerPrefs.GetInt("crystals") + PlayerPrefs.GetInt("addcrystals"))
			{
				TouchController.Instance.GetZone (13).Enable ();
			}
			else
			{
				TouchController.Instance.GetZone (13).DisableGUI ();
			}
		}
		if(Instance)
		{
			// Called on the singleton, so the ammo button refreshes on the main HUD.
			Instance.CheckAddAmmoBtn ();
		}
	}
}
