/*
 * Runs the lobby panel that creates rooms. It fills localized labels, a game-mode dropdown, a map
 * list filtered by that mode, and the player, zombie and bot dropdowns. It then turns those
 * choices into a Photon room and loads the chosen map. InitPanel runs the setup in a fixed order:
 * the map list reads the mode dropdown, and the count dropdowns read the mode from
 * GameMode.Instance. Choices are kept in private fields and in the PlayerPrefs keys "zombies" and
 * "bots", which CreateRoom reads later. A paged room list of up to 29 entries is mirrored into two
 * containers.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using PlayFab;
using System.Collections;
using System;

public class ServerPanel : UIElement
{
    /// <summary>
    /// Set in Start, so other panels can reach this panel only after Start has run.
    /// </summary>
    public static ServerPanel Instance { get; private set; }

    /// <summary>
    /// Map prefabs. InitAllMaps clones the ones whose AllowGameModes include the selected mode into
    /// AllMapScroll.
    /// </summary>
    public mapItem[] Maps;
    public GameObject AllMapScroll;
    public GameObject ServPanel;
    public GameObject RoomsListContainer;
    public GameObject GlobalRoomsListContainer;
    public GameObject NextList;
    public GameObject PrevList;
    public GameObject ListLinePrefab;
    public Text CreateServerTXT;
    public Text PlayersTXT;
    public Text ZombiesTXT;
    public Text BotsTXT;
    public Text RefreshTXT;
    public Text CreateBtnTXT;
    public Text ModeTXT;
    public Text PasswTXT;
    public InputField RoomName;
    public InputField Password;
    public Dropdown NumPlayers;
    public Dropdown NumZombies;
    public Dropdown NumBots;
    public Dropdown Mode;
    /// <summary>
    /// The map whose levelToLoad CreateRoom uses both as the "MapN" room property and as the scene
    /// passed to PhotonNetwork.LoadLevel.
    /// </summary>
    private mapItem mapToLoad;
    /// <summary>
    /// Index in PhotonNetwork.GetRoomList of the first room shown. It moves in steps of 29 and
    /// never goes below 0.
    /// </summary>
    private int NumList = 0;
    /// <summary>
    /// Becomes the room's MaxPlayers in CreateRoom. ChangeGameMode resets it to 5, or to 10 for PvP
    /// and Sniper, and ChooseNumPlayers overwrites it from the dropdown.
    /// </summary>
    private byte maxPlayersInRoom = 5;
    private byte maxPlayersInRoomPvP = 10;
    /// <summary>
    /// Index-aligned with the four NumPlayers options, whose texts InitDropdowns rewrites to match
    /// these tables. For example, PvP index 2 gives 8 players.
    /// </summary>
    byte[] maxPlayerOptions = new byte[] { 2, 3, 4, 5 };
    byte[] maxPlayerOptionsPvP = new byte[] { 2, 4, 8, 10 };
    /// <summary>
    /// Kept between openings of the panel, so a random name is generated only while this is empty.
    /// </summary>
    string roomName = string.Empty;

    // Use this for initialization
    void Start()
    {
        // Hides the panel at startup. A saved RandomMode flag is turned back into the Random mode
        // so the dropdown shows it.
        Instance = this;
        ClosePanel();
        if (GameMode.Instance)
        {
            if (GameMode.Instance.RandomMode)
            {
                GameMode.Instance.Mode = GameModes.Random;
            }
        }
    }

    /// <summary>
    /// Called to open the panel. Order matters: InitGameModes must set Mode.value before
    /// InitAllMaps filters maps by it, and InitDropdowns reads GameMode.Instance.Mode.
    /// </summary>
    public override void InitPanel()
    {
        if (Lang.Selected == Language.RU)
        {
            CreateServerTXT.text = Lang.CreateRU;
            ModeTXT.text = Lang.ModeRU;
            PlayersTXT.text = Lang.PlayersCountRU;
            ZombiesTXT.text = Lang.ZombieCountRU;
            BotsTXT.text = Lang.BotsCountRU;
            RefreshTXT.text = Lang.RefreshRU;
            CreateBtnTXT.text = Lang.CreateRU;
            PasswTXT.text = Lang.PasswRU;
        }
        else
        {
            CreateServerTXT.text = "Create server: ";
            ModeTXT.text = "Game Mode: ";
            PlayersTXT.text = "Players: ";
            ZombiesTXT.text = "Zombies: ";
            BotsTXT.text = "Bots: ";
            RefreshTXT.text = "REFRESH";
            CreateBtnTXT.text = "CREATE";
            PasswTXT.text = "Password:";
        }
        ServPanel.SetActive(true);
        InitGameModes();
        InitAllMaps();
        // Random.Range with ints excludes the upper bound, so names run from "RM1000" to
        // "RM99999".
        if (roomName == string.Empty)
        {
            roomName = "RM" + UnityEngine.Random.Range(1000, 100000);
        }
        InitDropdowns();
        RoomName.text = roomName;
        Password.text = GameMode.Instance.Passw;
        // Rebuilds the room list from the current NumList offset.
        RefreshRoomsList();
    }

    public override void UpdateInfo()
    {

    }

    public override void ClosePanel()
    {
        ServPanel.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the map buttons for the mode chosen in the Mode dropdown, then selects the first
    /// one and scrolls back to the top.
    /// </summary>
    public void InitAllMaps()
    {
        mapItem[] SceneButtons = AllMapScroll.GetComponentsInChildren<mapItem>(true);
        if (SceneButtons.Length > 0)
        {
            foreach (mapItem scene in SceneButtons)
            {
                // DestroyImmediate removes old buttons at once, so SelectMap's
                // GetComponentsInChildren below sees only the new clones. Destroy would keep the
                // old ones until the end of the frame.
                DestroyImmediate(scene.gameObject);
            }
        }
        foreach (mapItem item in Maps)
        {
            foreach (var mode in item.AllowGameModes)
            {
                // The dropdown index is compared as an enum value, relying on InitGameModes adding
                // options in enum order. A map listing the same mode twice is cloned twice.
                if ((int)mode==Mode.value)
                {
                    GameObject InventPrefab = GameObject.Instantiate(item.gameObject) as GameObject;
                    InventPrefab.transform.SetParent(AllMapScroll.transform,false);
                }
            }
        }
		// Called without an argument, so the first clone becomes mapToLoad.
		SelectMap();
		AllMapScroll.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
    }

    /// <summary>
    /// Fills both this panel's Mode dropdown and the global mode dropdown with one entry per
    /// GameModes name. Russian text comes from GetRuNameOfMode, with index i cast back to the enum.
    /// Both dropdowns are then set to the current mode.
    /// </summary>
    public void InitGameModes()
    {
        Mode.options.Clear();
        string[] names = Enum.GetNames(typeof(GameModes));
        for (int i = 0; i <= names.Length - 1; i++)
        {
            if (Lang.Selected == Language.RU)
            {

                Dropdown.OptionData optionData = new Dropdown.OptionData() { text = GameMode.Instance.GetRuNameOfMode((GameModes)i) };
                Mode.options.Add(optionData);
            }
            else
            {

                Dropdown.OptionData optionData = new Dropdown.OptionData() { text = names[i] };
                Mode.options.Add(optionData);
            }
        }
        Mode.value = (int)GameMode.Instance.Mode;
        Mode.RefreshShownValue();

        GlobalModePanel.Instance.GlobalMode.options.Clear();
        string[] names2 = Enum.GetNames(typeof(GameModes));
        for (int i = 0; i <= names2.Length - 1; i++)
        {
            if (Lang.Selected == Language.RU)
            {

                Dropdown.OptionData optionData = new Dropdown.OptionData() { text = GameMode.Instance.GetRuNameOfMode((GameModes)i) };
                GlobalModePanel.Instance.GlobalMode.options.Add(optionData);
            }
            else
            {
                Dropdown.OptionData optionData = new Dropdown.OptionData() { text = names2[i] };
                GlobalModePanel.Instance.GlobalMode.options.Add(optionData);
            }
        }
        GlobalModePanel.Instance.GlobalMode.value = (int)GameMode.Instance.Mode;
        GlobalModePanel.Instance.GlobalMode.RefreshShownValue();
    }

    /// <summary>
    /// Applies a mode change. Only the server panel passes true, so the mode is taken from its
    /// dropdown and the map list is rebuilt. Other callers are expected to have set
    /// GameMode.Instance.Mode already.
    /// </summary>
    public void ChangeGameMode(bool isServerPanel=false)
    {
        if (isServerPanel)
        {
            GameMode.Instance.Mode = (GameModes)Mode.value;
        }
        // Resets the player cap to the mode's default. Any earlier dropdown choice is dropped.
        if (GameMode.Instance.Mode == GameModes.PvP || GameMode.Instance.Mode==GameModes.Sniper)
        {
            maxPlayersInRoom = maxPlayersInRoomPvP;
        }
        else
        {
            maxPlayersInRoom = 5;
        }

        if (GameMode.Instance.Mode == GameModes.Random)
        {
            GameMode.Instance.RandomMode = true;
        }
        else
        {
            GameMode.Instance.RandomMode = false;
        }

        // Sniper mode needs the weapon saved under "Infantrywep" to pass isCurrentWepShiper.
        // Otherwise an error window is shown, the weapon shop opens, and the mode ends as
        // Deathmatch.
        if (GameMode.Instance.Mode==GameModes.Sniper && !GameMode.Instance.isCurrentWepShiper(PlayerPrefs.GetString("Infantrywep")))
        {
            if (Lang.Selected == Language.RU)
            {
                Lobby.Instance.ShowErrorWindow(Lang.ErrorSniperModeRU, 0, PlayFabErrorCode.UnknownError);
            }
            else
            {
                Lobby.Instance.ShowErrorWindow("Select SNIPER rifle before use this mode", 0, PlayFabErrorCode.UnknownError);
            }
            GameMode.Instance.Mode = GameModes.Random;
            MainPanel.Instance.WeaponShopWindow();
            GameMode.Instance.Mode = GameModes.Deathmatch;

        }

        if (isServerPanel)
        {
        InitAllMaps();

        }
        // Runs on every call, so it also resets the zombie and bot prefs to new random values.
        InitDropdowns();
    }

    /// <summary>
    /// Clears every selection, then marks buttons. With no argument the first child is chosen. With
    /// an argument, every clone with the same levelToLoad is marked, and the passed item itself
    /// becomes mapToLoad.
    /// </summary>
    public void SelectMap(mapItem SelectMap=null)
    {
        DeselectAllMaps();
        mapItem[] SceneButtons = AllMapScroll.GetComponentsInChildren<mapItem>(true);
        if (SelectMap==null)
        {
			SceneButtons[0].selected = true;
			mapToLoad = SceneButtons[0];
			Debug.Log("Selected map: "+SceneButtons [0].levelToLoad);
            return;
        }
        foreach (mapItem map in SceneButtons)
        {
            if (map.levelToLoad==SelectMap.levelToLoad)
            {
                map.selected = true;
            }
        }
        mapToLoad = SelectMap;
    }

    void DeselectAllMaps()
    {
        mapItem[] SceneButtons = AllMapScroll.GetComponentsInChildren<mapItem>(true);
        foreach (mapItem map in SceneButtons)
        {
            map.selected = false;
        }
    }

    /// <summary>
    /// Refuses to create a room unless Photon is connected and ready, and shows a localized error
    /// window instead.
    /// </summary>
    public void CreateRoom()
    {
        if (!PhotonNetwork.connectedAndReady)
        {
            PlayFabErrorCode er = PlayFabErrorCode.UnknownError;
            if (Lang.Selected == Language.RU)
            {
                Lobby.Instance.ShowErrorWindow(Lang.BadInternetCoccnectionRU, 0, er);
                return;
            }
            Lobby.Instance.ShowErrorWindow("Bad Internet connection. Try again", 0, er);
            return;
        }
        if (GameMode.Instance)
        {
            // A Random choice is resolved to a concrete mode before it is written to the "Mode"
            // property. The room therefore never advertises Random.
            if (GameMode.Instance.Mode==GameModes.Random)
            {
                GameMode.Instance.Mode = GameMode.Instance.GetRandomMode();
            }
        }
        RoomOptions roomOptions = new RoomOptions();
        // Both PlayFab coroutines run on this panel, so they stop if this object is destroyed.
        StartCoroutine(PFab.Instance.SetPlayerStats(0));
        StartCoroutine(PFab.Instance.SetPfabStatisticData());
        roomOptions.MaxPlayers = maxPlayersInRoom;
        // These keys are exposed to the lobby, so the same values appear on other clients' room
        // lists.
        string[] str = new string[] { "MapN", "ZombieC", "BotC", "Mode", "Passw" };
        roomOptions.CustomRoomPropertiesForLobby = str;
        roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
        roomOptions.CustomRoomProperties.Add("MapN", mapToLoad.levelToLoad);
        roomOptions.CustomRoomProperties.Add("ZombieC", PlayerPrefs.GetInt("zombies"));
        roomOptions.CustomRoomProperties.Add("BotC", PlayerPrefs.GetInt("bots"));
        roomOptions.CustomRoomProperties.Add("Mode", (int)GameMode.Instance.Mode);
        roomOptions.CustomRoomProperties.Add("Passw", GameMode.Instance.Passw);
        // Joins an existing room with the same name instead of failing. In that case, the options
        // given here have no effect.
        PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, null);
        // The shown name gets a rank prefix, for example "[ABC] name" when the abbreviation is
        // "ABC".
        PhotonNetwork.playerName = "[" + Lobby.Instance.curRank.abbreviation + "] " + Lobby.Instance.playerName;
        Lobby.Instance.BusyPanel.SetActive(true);
        // Loads the map scene right after the join request, while BusyPanel covers the lobby.
        PhotonNetwork.LoadLevel(mapToLoad.levelToLoad);
    }

    public void ChoosePasw()
    {
        GameMode.Instance.Passw = Password.text;
    }

    /// <summary>
    /// Maps the dropdown index to a player count through the table for the current mode. Index 3
    /// gives 10 in PvP or Sniper and 5 otherwise.
    /// </summary>
    public void ChooseNumPlayers()
    {
        if (GameMode.Instance.Mode == GameModes.PvP || GameMode.Instance.Mode == GameModes.Sniper)
        {
            maxPlayersInRoom = maxPlayerOptionsPvP[NumPlayers.value];
        }
        else
        {
            maxPlayersInRoom = maxPlayerOptions[NumPlayers.value];
        }
    }

    public void ChooseNumZombies()
    {
        // Options are listed as 0, 2, 4, … so index times two equals the shown count. For example,
        // index 3 stores 6.
        PlayerPrefs.SetInt("zombies", NumZombies.value * 2);
    }

    public void ChooseNumBots()
    {
        PlayerPrefs.SetInt("bots", NumBots.value);
    }

    public void ChooseRoomName()
    {
        roomName = RoomName.text;
    }

    /// <summary>
    /// Shows only the count dropdowns that fit the current mode and refills their options. It also
    /// picks new random zombie and bot prefs and writes the zombie choice back through
    /// ChooseNumZombies.
    /// </summary>
    void InitDropdowns()
    {
        // The int Random.Range excludes 6, so each pref becomes 4 or 5. It is used below as a
        // dropdown index, not as a count.
        PlayerPrefs.SetInt("zombies", UnityEngine.Random.Range(4, 6));
        PlayerPrefs.SetInt("bots", UnityEngine.Random.Range(4, 6));
        // Zombie modes hide bots and offer six zombie options, 0 to 10 in steps of two.
        if (GameMode.Instance.Mode==GameModes.Masher || GameMode.Instance.Mode==GameModes.Surrival)
        {
            NumBots.value = 0;
            NumBots.gameObject.SetActive(false);
            BotsTXT.gameObject.SetActive(false);
            NumZombies.gameObject.SetActive(true);
            ZombiesTXT.gameObject.SetActive(true);
            NumPlayers.gameObject.SetActive(true);
            PlayersTXT.gameObject.SetActive(true);
            NumZombies.options.Clear();
            for (int i = 0; i <= 5; i++)
            {

                Dropdown.OptionData optionData = new Dropdown.OptionData() { text = (i * 2).ToString() };
                NumZombies.options.Add(optionData);
            }
            NumZombies.RefreshShownValue();
        }
        else if (GameMode.Instance.Mode==GameModes.Boss)
        {
            // Boss mode hides all three count controls, so CreateRoom uses whatever prefs and
            // player cap are set.
            NumBots.gameObject.SetActive(false);
            BotsTXT.gameObject.SetActive(false);
            NumZombies.gameObject.SetActive(false);
            ZombiesTXT.gameObject.SetActive(false);
            NumPlayers.gameObject.SetActive(false);
            PlayersTXT.gameObject.SetActive(false);
        }
        else if (GameMode.Instance.Mode == GameModes.PvP|| GameMode.Instance.Mode== GameModes.Sniper)
        {
            // PvP and Sniper rooms have no zombies or bots controls. Only the player count stays
            // visible.
            NumBots.value = 0;
            NumBots.gameObject.SetActive(false);
            BotsTXT.gameObject.SetActive(false);
            NumZombies.gameObject.SetActive(false);
            ZombiesTXT.gameObject.SetActive(false);
            NumPlayers.gameObject.SetActive(true);
            PlayersTXT.gameObject.SetActive(true);
        }
        else
        {
            NumBots.gameObject.SetActive(true);
            BotsTXT.gameObject.SetActive(true);
            NumZombies.gameObject.SetActive(true);
            ZombiesTXT.gameObject.SetActive(true);
            NumPlayers.gameObject.SetActive(true);
            PlayersTXT.gameObject.SetActive(true);
            // The bot index is the random 4 or 5 from above. ChooseNumBots later stores that index
            // unchanged.
            NumBots.value = PlayerPrefs.GetInt("bots");
            NumBots.RefreshShownValue();
            NumZombies.options.Clear();
            // Four zombie options here: 0, 2, 4 and 6.
            for (int i = 0; i <= 3; i++)
            {

                Dropdown.OptionData optionData = new Dropdown.OptionData() { text = (i * 2).ToString() };
                NumZombies.options.Add(optionData);
            }
            NumZombies.RefreshShownValue();
        }

        // Assumes at least four existing options, whose texts are rewritten in place to match
        // maxPlayerOptionsPvP or maxPlayerOptions.
        if (GameMode.Instance.Mode == GameModes.PvP || GameMode.Instance.Mode == GameModes.Sniper)
        {
            NumPlayers.options[0].text = "2";
            NumPlayers.options[1].text = "4";
            NumPlayers.options[2].text = "8";
            NumPlayers.options[3].text = "10";

        }
        else
        {
            NumPlayers.options[0].text = "2";
            NumPlayers.options[1].text = "3";
            NumPlayers.options[2].text = "4";
            NumPlayers.options[3].text = "5";
            // Only the non-PvP path moves the dropdown to the current cap. For example, a cap of 5
            // selects index 3.
            for (int i = 0; i <= maxPlayerOptions.Length-1; i++)
            {
                if (maxPlayerOptions[i]==maxPlayersInRoom)
                {
                    NumPlayers.value = i;
                }
            }
        }
        NumPlayers.RefreshShownValue();
        // The random pref is used as the index. In zombie modes, index 5 shows "10", and
        // ChooseNumZombies then stores 10.
        NumZombies.value = PlayerPrefs.GetInt("zombies");
        ChooseNumZombies();
    }

    /// <summary>
    /// Advances one page of 29 rooms but never past the last non-empty page. With 40 rooms, 0
    /// becomes 29, and a second press goes to 58, which is rolled back to 29. With 29 rooms the
    /// offset stays 0.
    /// </summary>
    public void ChooseNextList()
    {
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        if (NumList<rooms.Length)
        {
            NumList += 29;
        }
        if (NumList >= rooms.Length)
        {
            NumList -= 29;
        }
        if (NumList < 0)
        {
            NumList = 0;
        }
        RefreshRoomsList();
    }

    /// <summary>
    /// Steps back one page, clamping at 0.
    /// </summary>
    public void ChoosePrevList()
    {
        if (NumList>0)
        {
            NumList -= 29;
        }
        if (NumList <0)
        {
            NumList = 0;
        }
        RefreshRoomsList();
    }

    /// <summary>
    /// Clears the rows in both containers and creates up to 29 rows from offset NumList. Each room
    /// gets one row in each container. Destroy is deferred, so old rows stay until the end of the
    /// frame.
    /// </summary>
    public void RefreshRoomsList()
    {

        RoomUI[] rooms = RoomsListContainer.GetComponentsInChildren<RoomUI>();
        if (rooms.Length > 0)
        {
            foreach (RoomUI room in rooms)
            {
                Destroy(room.gameObject);
            }
        }
        RoomUI[] global_rooms = GlobalRoomsListContainer.GetComponentsInChildren<RoomUI>();
        if (global_rooms.Length > 0)
        {
            foreach (RoomUI room in global_rooms)
            {
                Destroy(room.gameObject);
            }
        }
        if (PhotonNetwork.GetRoomList().Length>0)
        {
            int i = 0;
            RoomInfo[] roomsList = PhotonNetwork.GetRoomList();
            // The counter i, not j, limits the page, so at most 29 rows are added whatever the
            // offset.
            for (int j = NumList; j < roomsList.Length; j++)
            {
                GameObject PrefabInList = GameObject.Instantiate(ListLinePrefab) as GameObject;
                PrefabInList.transform.SetParent(RoomsListContainer.transform, false);
                PrefabInList.GetComponent<RoomUI>().room = roomsList[j];

                GameObject global_PrefabInList = GameObject.Instantiate(ListLinePrefab) as GameObject;
                global_PrefabInList.transform.SetParent(GlobalRoomsListContainer.transform, false);
                global_PrefabInList.GetComponent<RoomUI>().room = roomsList[j];

                i++;
                if (i >= 29)
                {
                    break;
                }
            }
        }
    }
}
