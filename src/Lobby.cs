/*
 * Runs the game's main menu. At startup it connects to the Photon network, retries the connection
 * every half second, restores saved settings and player data from PlayerPrefs, and hands sign-in
 * and stats to the PFab singleton. Quick play scans the lobby's room list for an open,
 * password-free room of the chosen mode. If none fits, it creates a room with a random map and
 * random bot and zombie counts. Room creation and joining both build the network player name from
 * curRank, so updateRank must have set it first. Errors go through ShowErrorWindow, whose critical
 * code decides what CloseErrorWindow does next.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using ExitGames.Client.Photon;
using PlayFab;
using PlayFab.ClientModels;


public class Lobby : MonoBehaviour
{
    public GameObject PlayFabGO;
    public GameObject BusyPanel;
    public GameObject LoadingPanel;
    public GameObject ErrorPanelGO;

    public GameObject EnterPasswPanel;

	/// <summary>
	/// Static handle set in Start; LogIn reaches the lobby through it, and it stays null until
	/// Start runs.
	/// </summary>
	public static Lobby Instance { get; private set;}
	
	public Texture2D profilePic, editButton;
	/// <summary>
	/// updateRank scans these in order and keeps the last one whose xp threshold the saved xp
	/// reaches, so the array must be sorted by ascending xp for the highest rank to win.
	/// </summary>
	public rankItem[] ranks;
	[HideInInspector]
	public rankItem curRank;
	/// <summary>
	/// Position of curRank in ranks; a value of 3 or more can open the feedback panel in
	/// updateRank.
	/// </summary>
	public int curRankIndex;
	
	public GUISkin skin;
	/// <summary>
	/// Each map lists the game modes it allows. GetRandomMap draws from here, and joinRoom matches
	/// room map names against levelToLoad.
	/// </summary>
	public mapItem[] maps;
	
	private string gameTitle = "Mega Strike";
	
	private string gameVersion = "1.85";
	public string roomName = "Room 01";

    float audioLvl = 0.5f;
	[HideInInspector]
    Vector2 scroll = Vector2.zero;
	Vector2 mapScroll = Vector2.zero;
	
	private bool createRoom = false;
	private bool inSettings = false;
	private bool ReconnectFlag = false;
	   

    private bool isShop = false;

	public GameObject[] classPrefabs;
    public wepItem[] guns;//5 typical weps for prefabs
    public skinItem[] customSkinsAllWep;

    public cosmeticItem[] cosmetics;//Sprays,hats and others
    public NetworkCar[] Cars;

    [HideInInspector]
	public string playerName = string.Empty;
	[HideInInspector]
    public string playerPassw = string.Empty;
	
	public bool JoinRoom = false;
	
	public string ErrorMessage = "Error Internet Connection. Check and restart game";
	/// <summary>
	/// Read by CloseErrorWindow: 3 starts a version update and leaves the panel open, and any other
	/// value just hides it. ShowErrorWindow sets it from its critical argument.
	/// </summary>
	public int ErrorWindow = 0;//1 = clse 2 = quit
    public byte maxPlayersInRoom = 12;
	public Texture loading,emptyBox;

    public AudioClip buyItem, applySpray, equipWep, cancel, menuMusic, loadingMusic;

    private bool changeLoadout;
	/// <summary>
	/// Level that joinRoom loads. LoadPlayerPrefs and CheckAndClearClasses reset it to maps[0], and
	/// joinRoom keeps it unchanged when no map matches the requested name.
	/// </summary>
	mapItem mapToLoad;
    public string profilePicURL = "http://i.imgur.com/0yFl6qI.png";


    public byte[] maxPlayerOptions = new byte[] { 4, 6, 8, 10, 12, 14, 16, 18, 20 };
    /// <summary>
    /// GenerateRoomProps reads only the last entries of the bot and zombie arrays, as exclusive
    /// upper bounds for the random counts.
    /// </summary>
    public int[] maxBotOptions = new int[] { 2, 4, 6, 8, 10, 12, 14 };
    public int[] maxZombieOptions = new int[] { 2, 4, 6, 8, 10, 12, 14 };

    float sens = 2.0f;
    Vector2 profileScroll = Vector2.zero, scroll2 = Vector2.zero, sightScroll = Vector2.zero
	, barrelScroll = Vector2.zero, skinScroll = Vector2.zero;
    public bool OldGUI=false;

    public AudioSource aS;

    bool showAppearance = false;

    /// <summary>
    /// Seconds left to show GameMode's ErrorText. Start sets it to 4, FixedUpdate counts it down
    /// and OnGUI uses it as the label's alpha.
    /// </summary>
    public float msgTime=0;

    private wepItem curGun;
    private int topScore;

    /// <summary>
    /// Runs once when the lobby scene loads. The else branch below covers the case where a PFab
    /// object already exists from an earlier scene.
    /// </summary>
    private void Start()
    {
        Instance = this;
        BusyPanel.SetActive(false);
        EnterPasswPanel.SetActive(false);
        // With ErrorWindow still 0, this only resets the state and hides the error panel.
        CloseErrorWindow();

        Application.targetFrameRate = 30;

        InitSound();



        if (Application.systemLanguage==SystemLanguage.Russian)
        {
            Lang.Selected = Language.RU;
        }

        // Connects once here; CheckConnection repeats the attempt whenever the state drops back to
        // Disconnected.
        if (!PhotonNetwork.connected && !PhotonNetwork.connecting)
            PhotonNetwork.ConnectUsingSettings(gameVersion);

        InvokeRepeating("CheckConnection", 0.5f,0.5f);
        
        if (PFab.Instance)
            Debug.Log("Temp Username "+ PFab.Instance.TempUsername);

        // On first launch this creates the PFab object. Otherwise the account is re-entered, and
        // stats are saved first when coming back from a level.
        if (!PFab.Instance)
            Instantiate(PlayFabGO);
        else
        {
            if (GameMode.Instance && GameMode.Instance.ReturnFromLevel)
            {
                GameMode.Instance.ReturnFromLevel = false;
                PFab.Instance.SavePlayerStats();               
                
            }

            PFab.Instance.UserEnter();

            CheckAndClearClasses();
            AddMoneyPanel.Instance.ShowTimer = 10;
            AddMoneyPanel.Instance.ShowX5Timer = 3;

            // GetInt returns 0 for a missing key, so the interstitial shows unless Rec has been
            // stored at -100 or lower.
            if (PlayerPrefs.GetInt("Rec") > -100)
                ShowADDelay();
        }

        
        if (PFab.Instance)
            Debug.Log("Temp Username " + PFab.Instance.TempUsername + " after");

        if (GameMode.Instance)
        {
            if (GameMode.Instance.ErrorText != string.Empty)
                msgTime = 4;
        }

        if (GameMode.Instance)
        {
            // Clearing the password makes rooms created afterward password-free, since
            // GenerateRoomProps copies it into the room.
            GameMode.Instance.Passw = string.Empty;
        }
    }

    public void ShowADDelay()
    {
        if (TappxManagerUnity.instance)
        {
            TappxManagerUnity.instance.interstitialShow();
        }
    }

    public void HideAD()
    {

        
    }

    /// <summary>
    /// When no music key exists, the defaults are written but not applied to the audio source
    /// during this call.
    /// </summary>
    public void InitSound()
    {
        if (!aS)
            aS = GetComponent<AudioSource>();

        if (PlayerPrefs.HasKey("music"))
        {
            if (PlayerPrefs.GetInt("music") == 0)
                aS.Stop();
            aS.volume = PlayerPrefs.GetFloat("vol");
        }
        else
        {
            PlayerPrefs.SetInt("music", 1);
            PlayerPrefs.SetFloat("vol", 1);
        }
        Debug.Log("Change music " + PlayerPrefs.GetInt("music"));
    }

    public void StartTappex()
    {
    }

    private void CheckConnection()
    {
        ReconnectFlag = false;
        // Called every half second from Start. It reconnects only from the Disconnected state, so
        // an attempt already in progress is not restarted.
        if (PhotonNetwork.connectionState == ConnectionState.Disconnected && PhotonNetwork.connectionState != ConnectionState.Connecting)
        {
            PhotonNetwork.ConnectUsingSettings(gameVersion);
            Debug.Log("Try reconnect");
        }
    }
	
	/// <summary>
	/// Pushes stats to PFab, then joins the first suitable listed room or creates one. When the
	/// client is not connected and ready, it only shows an error.
	/// </summary>
	public void quickPlay()
	{
        JoinRoom = true;
        StartCoroutine(PFab.Instance.SetPfabStatisticData());
        StartCoroutine(PFab.Instance.SetPlayerStats(0));

        if (PhotonNetwork.connectedAndReady)
        {
            if (PhotonNetwork.inRoom)
            {
                PhotonNetwork.player.SetScore(0);
            }
            // An empty room list skips the search and goes straight to creating a room.
            if (PhotonNetwork.GetRoomList().Length > 0)
            {
                if (TryConnectRoom())
                {
                    return;
                }
                else
                {
                    CreateRoom();
                }
            }
            else
            {
                CreateRoom();
                //Make room
            }

        }
        else
        {
            // A non-Success code sends ShowErrorWindow down its code branch, where an unmatched
            // code shows the text as given.
            PlayFabErrorCode errCode = PlayFabErrorCode.UnknownError;

            if (Lang.Selected == Language.RU)
                ShowErrorWindow(Lang.BadInternetCoccnectionRU, 0, errCode);
            else
                ShowErrorWindow("Bad Internet connection. Try again",0,errCode);
        }

	}

    /// <summary>
    /// Does nothing unless the client is in the lobby or in a room. Inside a room, the master
    /// client rewrites the room's properties with a fresh random setup, and the local client then
    /// loads the map name stored in the room.
    /// </summary>
    private void CreateRoom()
    {
        if (PhotonNetwork.insideLobby || PhotonNetwork.inRoom)
        {
            if (PhotonNetwork.inRoom)
            {
                PhotonNetwork.player.SetScore(0);
                if (PhotonNetwork.isMasterClient)
                {
                    RoomOptions newRoom2 = GenerateRoomProps();

                    PhotonNetwork.room.SetCustomProperties(newRoom2.CustomRoomProperties);
                }
                object mapName;
                PhotonNetwork.room.CustomProperties.TryGetValue("MapN", out mapName);
                GameMode.Instance.ErrorText = string.Empty;
                Debug.Log("Load map " + (string)mapName);
                PhotonNetwork.LoadLevel((string)mapName);
            }
            else
            {
                RoomOptions newRoom = GenerateRoomProps();
                if (PhotonNetwork.connectedAndReady)
                {
                    // Random.Range with ints excludes the upper bound, so names run from Room 0 to
                    // Room 9999. JoinOrCreateRoom joins instead if that name already exists. The
                    // map is loaded from the new options right after the request.
                    string myRoom = "Room " + UnityEngine.Random.Range(0, 10000);
                    PhotonNetwork.JoinOrCreateRoom(myRoom, newRoom, TypedLobby.Default);
                }
                GameMode.Instance.ErrorText = string.Empty;
                object mapName;
                newRoom.CustomRoomProperties.TryGetValue("MapN", out mapName);
                Debug.Log("Load map " + (string)mapName);
                PhotonNetwork.LoadLevel((string)mapName);
            }
        }
    }

    /// <summary>
    /// Searches for the mode GameMode selects, or a random one in random mode, and returns whether
    /// a room was joined. False lets quickPlay create a room.
    /// </summary>
    private bool TryConnectRoom()
    {
        RoomInfo[] theRooms = PhotonNetwork.GetRoomList();


        if (GameMode.Instance.RandomMode)
        {
            if (TryRandomMode(GameMode.Instance.GetRandomMode(), theRooms))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return TryRandomMode(GameMode.Instance.Mode, theRooms);
        }
    }

    /// <summary>
    /// Joins the first listed room whose Mode matches, whose Passw is an empty string and that has
    /// a free slot; for example, 4 of 5 players qualifies but 5 of 5 does not. These keys are
    /// readable from the room list because GenerateRoomProps exposes them to the lobby.
    /// </summary>
    private bool TryRandomMode(GameModes selected, RoomInfo[] theRooms)
    {
        for (int i = 0; i < theRooms.Length; i++)
        {
            RoomInfo data = theRooms[i];

            object mapName;
            data.CustomProperties.TryGetValue("MapN", out mapName);

            object Mode;
            data.CustomProperties.TryGetValue("Mode", out Mode);

            object Passw;
            data.CustomProperties.TryGetValue("Passw", out Passw);

            if ((GameModes)Mode == selected && (string)Passw == string.Empty && (data.PlayerCount < data.MaxPlayers))
            {
                GameMode.Instance.ErrorText = string.Empty;
                GameMode.Instance.Mode = selected;
                joinRoom(data.Name, (string)mapName);
                return true;
            }
        }
            return false;
    }

    /// <summary>
    /// Bot and zombie counts are drawn, stored in PlayerPrefs and read back into the room
    /// properties. With the default arrays the upper bound is 14, so each count falls between 4 and
    /// 13. Mode is stored as an int, and listing all five keys for the lobby lets TryRandomMode
    /// filter rooms without joining them.
    /// </summary>
    private RoomOptions GenerateRoomProps()
    {
        PlayerPrefs.SetInt("bots", UnityEngine.Random.Range(4, maxBotOptions[maxBotOptions.Length - 1]));
        PlayerPrefs.SetInt("zombies", UnityEngine.Random.Range(4, maxZombieOptions[maxZombieOptions.Length - 1]));

        RoomOptions roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = 5;

        roomOptions.CleanupCacheOnLeave = true;
        mapItem mp = GetRandomMap(GameMode.Instance.Mode);
        roomOptions.CustomRoomPropertiesForLobby = new string[] { "MapN", "ZombieC", "BotC","Mode", "Passw" };
        roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();

        roomOptions.CustomRoomProperties.Add("MapN", mp.levelToLoad);
        roomOptions.CustomRoomProperties.Add("ZombieC", PlayerPrefs.GetInt("zombies"));
        roomOptions.CustomRoomProperties.Add("BotC", PlayerPrefs.GetInt("bots"));
        roomOptions.CustomRoomProperties.Add("Mode", (int)GameMode.Instance.Mode);
        roomOptions.CustomRoomProperties.Add("Passw", GameMode.Instance.Passw);

        // For example, rank abbreviation SGT and name player1 give "[SGT] player1"; curRank must
        // already be set.
        PhotonNetwork.playerName = "[" + curRank.abbreviation + "] " + playerName;

        return roomOptions;
    }

    /// <summary>
    /// Draws maps uniformly until one lists Mode among its AllowGameModes, so at least one map must
    /// allow every mode that can be requested or the loop never returns.
    /// </summary>
    private mapItem GetRandomMap(GameModes Mode)
    {
        mapItem returnItem = null;
        while (true)
        {
            returnItem = maps[UnityEngine.Random.Range(0, maps.Length)];

            foreach (GameModes item in returnItem.AllowGameModes)
            {
                if (item == Mode)
                    return returnItem;
            }
        }
    }

    /// <summary>
    /// Joins the named room only if it is still in the current room list. A stale name shows a
    /// closable error asking for a refresh.
    /// </summary>
    public void joinRoom(string nm,string MapN)
    {
        if (PhotonNetwork.connectionState != ConnectionState.Connected)
        {
            if (Lang.Selected == Language.RU)
                ShowErrorWindow(Lang.BadInternetCoccnectionRU);
            else
                ShowErrorWindow("Bad Internet connection. Try again");
        }
        else
        {
            this.JoinRoom = true;
            PhotonNetwork.playerName = "[" + curRank.abbreviation + "] " + playerName;
            if (PhotonNetwork.inRoom)
            {
                PhotonNetwork.player.SetScore(0);
            }

            // The loop has no break, so with duplicate levelToLoad entries the last match wins.
            // With no match, the previous mapToLoad is kept.
            foreach (mapItem m in this.maps)
            {
                if (m.levelToLoad == MapN)
                {
                    mapToLoad = m;
                    Debug.Log(m.levelToLoad + " / " + m.levelToLoad);
                }
                    
            }

            RoomInfo[] rooms = PhotonNetwork.GetRoomList();
            foreach (RoomInfo rn in rooms)
            {
                if (nm == rn.Name)
                {
                    BusyPanel.SetActive(true);
					GameMode.Instance.ErrorText = string.Empty;
                    // Level loading starts before the join request is sent, using the map chosen
                    // above rather than the room's own properties.
                    PhotonNetwork.LoadLevel(mapToLoad.levelToLoad);
					PhotonNetwork.JoinRoom(nm);
					return;
                }
            }
            if (Lang.Selected == Language.RU)
                Instance.ShowErrorWindow(Lang.PressRefreshRU, 1, PlayFabErrorCode.Success);
            else
                Instance.ShowErrorWindow("List is old. Press Refresh", 1, PlayFabErrorCode.Success);
            
        }
    }

    private void FixedUpdate()
    {
        if (msgTime > 0)
            msgTime -= Time.fixedDeltaTime;
    }

    private void OnGUI()
    {
        GUIStyle bGreen = new GUIStyle("Label");
        bGreen.alignment = TextAnchor.UpperLeft;
        bGreen.fontSize = 24;

        GUI.skin = skin;

        // Alpha equals the remaining seconds, so the text fades out as msgTime falls below 1.
        if (msgTime > 0)
        {
            Color thisC = Color.white;
            thisC.a = msgTime;
            GUI.color = thisC;
            GUI.Label(new Rect(25,Screen.height-100,500,50), GameMode.Instance.ErrorText, bGreen);
        }
    }

    /// <summary>
    /// Each pass downloads the image at profilePicURL, uses it as profilePic and saves the URL,
    /// then repeats for as long as the coroutine runs.
    /// </summary>
    IEnumerator updatePFP()
    {
        while (true)
        {
            WWW www = new WWW(profilePicURL);
            yield return www;
            profilePic = www.texture;
            PlayerPrefs.SetString("pfp", profilePicURL);

        }
    }
	
	/// <summary>
	/// Writes defaults for missing name, volume, music, graphics and mouse keys, and applies the
	/// stored ones. On first run it calls PFab.GenerateRandomNamePassw and saves whatever
	/// playerName and playerPassw hold afterward.
	/// </summary>
	public void LoadPlayerPrefs()
	{
		if (!PlayerPrefs.HasKey("name"))
		{
			PFab.Instance.GenerateRandomNamePassw();

            PlayerPrefs.SetString("name", playerName);
            PlayerPrefs.SetString("passw",playerPassw);                       
        }
        else
		{
			this.playerName = PlayerPrefs.GetString("name");
			this.playerPassw = PlayerPrefs.GetString("passw");
		}
		
		// On first run audioLvl keeps its 0.5 field value even though 1.0 is saved, so the
		// listener starts at 0.5.
		if (PlayerPrefs.HasKey("vol"))
		{
			audioLvl = PlayerPrefs.GetFloat("vol");
		}
		else
		{
			PlayerPrefs.SetFloat("vol",1.0f);
		}

        if (!PlayerPrefs.HasKey("music"))
            PlayerPrefs.SetInt("music", 1);


        if (PlayerPrefs.HasKey("GFX"))
        {
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("GFX"));
        }
        else
            PlayerPrefs.SetInt("GFX", QualitySettings.GetQualityLevel());

        if (PlayerPrefs.HasKey("mouse"))
			sens = PlayerPrefs.GetFloat("mouse");
		else
			PlayerPrefs.SetFloat("mouse",0.5f);
		
		AudioListener.volume = audioLvl;
		aS = GetComponent<AudioSource>();
		
		if (PlayerPrefs.HasKey("pfp") && PlayerPrefs.GetString("pfp")!=string.Empty)
		{
			profilePicURL = PlayerPrefs.GetString("pfp");
			StartCoroutine(updatePFP());
		}

		mapToLoad = maps[0];

        CheckAndClearClasses();
	}

    /// <summary>
    /// The class key marks an initialised profile. When it is missing, the first class, first gun
    /// and first car become the defaults, and the gun is marked owned with 1. The rank is refreshed
    /// either way.
    /// </summary>
    public void CheckAndClearClasses()
    {
        if (!PlayerPrefs.HasKey("class"))
        {
            curClass = classPrefabs[0];
            PlayerPrefs.SetString("class", classPrefabs[0].name);
            PlayerPrefs.SetInt(guns[0].prefabName + "owns", 1);
            PlayerPrefs.SetString("Infantrywep", guns[0].prefabName);
            PlayerPrefs.SetString("Infantrycar", Cars[0].prefabName);
            PlayerPrefs.SetInt(Cars[0].prefabName+"owns",Cars[0].Life);//Initial car health
        }
		
		updateRank();
        mapToLoad = maps[0];

        if (PlayerStats.Instance)
        {
            PlayerStats.Instance.UpdateInfo();
        }
    }
	
	/// <summary>
	/// Overwrites curRank for each threshold the saved xp reaches, and rebuilds the network name on
	/// each match. For thresholds 0, 100 and 500 with xp 250, it ends on index 1. If xp is below
	/// every threshold, curRank is left unchanged.
	/// </summary>
	public void updateRank()
	{
		foreach (rankItem r in this.ranks)
		{
			if (PlayerPrefs.GetInt("xp") >= r.xp)
			{
				curRank = r;
				curRankIndex = Array.IndexOf(ranks, curRank);
				
				//At least PFC
                if (curRankIndex >= 3 && PlayerPrefs.GetInt("Feedback") == 0)
				{
                    if (LikeGame.Instance)
                        LikeGame.Instance.InitPanel();
				}
				
				PhotonNetwork.playerName = "[" + curRank.abbreviation + "] " + playerName;
			}
		}
	}
	
	/// <summary>
	/// For each class prefab whose camera holds a wepManager, stores the first gun's name under the
	/// class name plus "wep".
	/// </summary>
	public void setDefault()
    {
        foreach (GameObject GO in classPrefabs)
        {
            characterControls cC = GO.GetComponent<characterControls>();
            wepManager manager = cC.fpsCam.GetComponentInChildren<wepManager>();
            if (manager != null)
            {
                PlayerPrefs.SetString(GO.name + "wep", Lobby.Instance.guns[0].name);
            }
        }
	}
	
	public GameObject curClass;
	
	public void ShowLoadingWindow()
	{
		LoadingPanel.SetActive(true);
        BusyPanel.SetActive(true);
	}
	
	public void HideLoadingWindow()
	{
        if (LoadingPanel) {
            LoadingPanel.SetActive(false);
        }
        if (BusyPanel)
        {
            BusyPanel.SetActive(false);
        }

    }
	
	/// <summary>
	/// Stores critical in ErrorWindow for CloseErrorWindow and fills the panel text. With a PlayFab
	/// error code the first matching branch wins: Russian text for known codes or messages when
	/// Russian is selected, and the raw message otherwise.
	/// </summary>
	public void ShowErrorWindow(string Error, int critical = 1,PlayFabErrorCode PFErrorCode=PlayFabErrorCode.Success)
	{
        Debug.LogError("Error " + Error);

        ErrorWindow = critical;
		ErrorMessage = Error;
		ErrorPanelGO.SetActive(true);

        if (PFErrorCode != PlayFabErrorCode.Success)
        {
            //If we try to login attempt, however if it is fake user, show create hint
            if (Error == "User not found" && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<UnityEngine.UI.Text>().text = "Пользователь не найден. Нажмите СОЗДАТЬ";
            }
            else if (PFErrorCode == PlayFabErrorCode.UserisNotValid && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<UnityEngine.UI.Text>().text = "Пользователь не найден. Введите другое имя и нажмите СОЗДАТЬ";
            }
            else if (PFErrorCode == PlayFabErrorCode.InvalidUsernameOrPassword && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<UnityEngine.UI.Text>().text = "Неправильное имя или пароль. Если новый пользователь, нажмите СОЗДАТЬ";
            }
            else if ((PFErrorCode == PlayFabErrorCode.InvalidUsername || PFErrorCode == PlayFabErrorCode.InvalidParams || PFErrorCode == PlayFabErrorCode.UserisNotValid) && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<UnityEngine.UI.Text>().text = "Недопустимое имя. Выберите другое (Допустимы символы только латинского алфавита)";
            }
            else if (PFErrorCode == PlayFabErrorCode.InvalidPassword && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<UnityEngine.UI.Text>().text = "Пароль содержит недопустимые символы, либо пароль слишком короток. Допустимы символы только латинского алфавита.";
            }
            else if ((PFErrorCode == PlayFabErrorCode.DuplicateUsername || PFErrorCode == PlayFabErrorCode.UsernameNotAvailable) && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<UnityEngine.UI.Text>().text = "Пользователь существует. Выберите другое имя";
            }

            else if (Error == "The display name entered is not available." && Lang.Selected == Language.RU)
            {
                ErrorPanelGO.GetComponentInChildren<UnityEngine.UI.Text>().text = "Недопустимое имя. Выберите другое.";
            }
            else
            {
                ErrorPanelGO.GetComponentInChildren<UnityEngine.UI.Text>().text = Error;
            }
        }
        else
        {
            // Without a code, a message of 38 or more characters with critical 0 or 1 becomes a
            // generic hint, and the window becomes closable. "Bad Internet connection. Try again"
            // has 34 characters and is shown as is, while LogIn's long validation message passes
            // critical 4 and is also kept.
            if (Error.Length >= 38 && critical <= 1)
            {
                if (Lang.Selected == Language.RU)
                    ErrorPanelGO.GetComponentInChildren<UnityEngine.UI.Text>().text = "Нераспознанная ошибка. Попробуйте другой логин/пароль!";
                else
                    ErrorPanelGO.GetComponentInChildren<UnityEngine.UI.Text>().text = "Unrecognized error. Try other Username|Password!";
                ErrorWindow = 1;
            }
            else
                ErrorPanelGO.GetComponentInChildren<UnityEngine.UI.Text>().text = Error;
        }
	}
	
	/// <summary>
	/// Acts on ErrorWindow: 1 hides the panel, 2 quits, and 3 starts a version update and returns
	/// with the panel still open and the code kept. Every other path resets the code to 0 and hides
	/// the panel.
	/// </summary>
	public void CloseErrorWindow()
	{

        if (ErrorWindow == 1)
        {
            ErrorPanelGO.SetActive(false);
        }
        else if (ErrorWindow == 2)
        {
            Application.Quit();
        }
        else if (ErrorWindow == 3)
        {
            VersionControl.Instance.UpdateVersion();
            return;
        }
		ErrorWindow = 0;
		ErrorPanelGO.SetActive(false);
    }

    /// <summary>
    /// Wipes every saved pref, including xp and owned items, and keeps only the current name and
    /// password. It then clears PFab's temporary credentials and reruns LoadPlayerPrefs; since
    /// class is now missing, that run reseeds the default class, gun and car.
    /// </summary>
    public void CreateStats()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("name", playerName);
        PlayerPrefs.SetString("passw", playerPassw);

        PFab.Instance.TempUsername = String.Empty;
        PFab.Instance.TempPassw = String.Empty;
        LoadPlayerPrefs();
        
    }

    private void OnDestroy()
    {
    }

}
