/*
 * End-to-end tests drive a Host through menu clicks, field sets, key presses and timed runs. Each
 * test checks the outcome through the network room, the active scene, saved PlayerPrefs and the
 * rendered screen text. Rooms owned by other players are seeded directly on a StandIn.Server
 * through the OtherPlayersRoom helper before the tested player connects, so matchmaking and the
 * server browser have something to find. HudTests enters a match first and then checks the
 * in-match GUI, rewards, purchases, minigames and their persistence by logging in again against
 * the same server.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    /// <summary>Another player's room, made straight on the room service.</summary>
    static void OtherPlayersRoom(StandIn.Server server, string name, GameModes mode, string password = "", byte maxPlayers = 5)
    {
        // The client is reset first so that the seeded room is created by a separate connection.
        // The room then stays on the server with its creator as one occupant after the tested
        // player connects.
        PhotonNetwork.ResetClient();
        PlayFab.PlayFabSettings.ServerUrl = server.Url;
        PhotonNetwork.ConnectUsingSettings("1.85");
        // The three custom properties are also exposed to the lobby, because quick play and the
        // server browser read the map, mode and password from the room list.
        var options = new RoomOptions { MaxPlayers = maxPlayers, CustomRoomPropertiesForLobby = new[] { "MapN", "Mode", "Passw" }, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() };
        options.CustomRoomProperties.Add("MapN", "City");
        options.CustomRoomProperties.Add("Mode", (int)mode);
        options.CustomRoomProperties.Add("Passw", password);
        PhotonNetwork.JoinOrCreateRoom(name, options, TypedLobby.Default);
    }

    [Fact]
    public void QuickPlayJoinsAnOpenRoomOfTheModeOrCreatesOne()
    {
        using var server = new StandIn.Server(0, World.Temp());
        OtherPlayersRoom(server, "PvP room", GameModes.PvP);
        OtherPlayersRoom(server, "Locked", GameModes.Deathmatch, "secret");
        OtherPlayersRoom(server, "Open", GameModes.Deathmatch);
        // The Open room is listed after the PvP and Locked rooms, so a successful join here shows
        // that both the mode and the empty password are being filtered.
        Host host = World.Player(out _, out _, server);
        System.IO.TextWriter stderr = System.Console.Error;
        var errors = new System.IO.StringWriter();
        // stderr is captured only around the PLAY click, to assert that opening the mode panel
        // logs no exception.
        System.Console.SetError(errors);
        host.Do("click PLAY");
        System.Console.SetError(stderr);
        Assert.DoesNotContain("[exception]", errors.ToString());
        host.Do("set GlobalModePanel.GlobalMode 2");
        host.Do("click QUICK PLAY");
        Assert.Equal("Open", PhotonNetwork.room.Name);
        // Two players means the seeded creator plus this host, so the host joined the existing
        // room instead of creating a new one.
        Assert.Equal(2, PhotonNetwork.playerList.Length);
        Assert.Equal("City", SceneManager.GetActiveScene().name);

        // A fresh server has no rooms, so quick play must create one. The host then becomes master
        // client, and the loaded scene is the map named in the new room's properties.
        host = World.Player(out _, out _, new StandIn.Server(0, World.Temp()));
        host.Do("click PLAY");
        host.Do("set GlobalModePanel.GlobalMode 5");
        host.Do("click QUICK PLAY");
        Assert.Equal((int)GameModes.PvP, PhotonNetwork.room.CustomProperties["Mode"]);
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(PhotonNetwork.room.CustomProperties["MapN"], SceneManager.GetActiveScene().name);

        // The server is disposed before use, so its Url points at nothing listening. Every request
        // from this host then fails.
        var down = new StandIn.Server(0, World.Temp());
        down.Dispose();
        host = new Host(World.Temp(), down.Url);
        host.Do("click PLAY");
        var log = new System.IO.StringWriter();
        // Debug output is redirected only around the quick-play click so that its error lines can
        // be inspected.
        Debug.Output = log;
        host.Do("click QUICK PLAY");
        Debug.Output = null;
        // The refused join, then the failed save, which carries no error details, open the error window.
        Assert.Contains("[error] Error Bad Internet connection. Try again", log.ToString());
        Assert.Contains("[error] Error Cannot reach the server", log.ToString());
        Assert.Contains("ErrorText: Unrecognized error. Try other Username|Password!", host.Show());
    }

    [Fact]
    public void RandomQuickPlayJoinsARoomOfTheModeItPicked()
    {
        using var server = new StandIn.Server(0, World.Temp());
        // One room is seeded for every mode below Random. Whatever concrete mode the random pick
        // lands on, a matching room exists.
        for (int mode = 0; mode < (int)GameModes.Random; mode++) OtherPlayersRoom(server, "Room" + mode, (GameModes)mode);
        Host host = World.Player(out _, out _, server);
        host.Do("click PLAY");
        host.Do("set GlobalModePanel.GlobalMode 7");
        host.Do("click QUICK PLAY");
        Assert.Equal(2, PhotonNetwork.playerList.Length);
        // The room name carries the mode number, which ties the joined room to the mode recorded
        // in GameMode.Instance.
        Assert.Equal("Room" + (int)GameMode.Instance.Mode, PhotonNetwork.room.Name);
    }

    [Fact]
    public void ServerBrowserCreatesListsAndJoinsRoomsWithPasswordAndLimits()
    {
        using var server = new StandIn.Server(0, World.Temp());
        Host host = World.Player(out _, out _, server);
        host.Do("click SERVER");
        // The zombies dropdown is expected to open on the value saved in the "zombies" preference.
        Assert.Contains("NumZombies: dropdown: " + PlayerPrefs.GetInt("zombies") + "\n", host.Show());
        host.Do("set ServerPanel.RoomName Fortress");
        host.Do("set ServerPanel.Password pw1");
        // Per the assertion that follows, option 0 of the player-count control gives a room limit
        // of 2.
        host.Do("set ServerPanel.NumPlayers 0");
        host.Do("click CREATE ROOM");
        Assert.Equal("Fortress", PhotonNetwork.room.Name);
        Assert.Equal(2, PhotonNetwork.room.MaxPlayers);
        Assert.Equal("Desert", SceneManager.GetActiveScene().name);
        // A room with MaxPlayers 1 is already full with its creator, so joining it must be
        // refused.
        OtherPlayersRoom(server, "Full", GameModes.Boss, "", 1);
        OtherPlayersRoom(server, "Bunker", GameModes.Boss, "pw2");

        // A second player on the same server sees Fortress still held by its creator, which is why
        // the list shows 1/2.
        host = World.Player(out _, out _, server);
        void JoinLocked(string room, string password)
        {
            host.Do("click " + room);
            host.Do("set RoomUI.PasswordText " + password);
            host.Do("click JOIN");
        }
        host.Do("click SERVER");
        string screen = host.Show();
        Assert.Contains("NameRoomText: Fortress", screen);
        Assert.Contains("MapNameText: Desert", screen);
        Assert.Contains("PlayersText: 1/2", screen);
        Assert.Contains("ModeText: Deathmatch", screen);
        // The Fortress and Bunker rooms both have passwords, so both are expected to be marked as
        // locked.
        Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("LockRoom: LOCKED")));
        host.Do("click Full");
        Assert.Contains("ErrorText: Max Players in room!", host.Show());
        host.Do("click OK");
        JoinLocked("Fortress", "nope");
        Assert.Contains("ErrorText: Wrong password", host.Show());
        host.Do("click OK");
        // Fortress's password used on Bunker is refused. This shows each room's password is
        // checked separately and no join happens.
        JoinLocked("Bunker", "pw1");
        Assert.Contains("ErrorText: Wrong password", host.Show());
        Assert.Null(PhotonNetwork.room);
        host.Do("click OK");
        JoinLocked("Fortress", "pw1");
        Assert.Equal("Fortress", PhotonNetwork.room.Name);
        Assert.Equal(2, PhotonNetwork.playerList.Length);
    }

    [Fact]
    public void SniperModeWithoutASniperRifleSendsThePlayerToTheWeaponShop()
    {
        Host host = World.Player(out _, out _);
        host.Do("click SERVER");
        // The mode option chosen here requires a sniper rifle, and none is selected. The mode must
        // therefore fall back to Deathmatch, with the error and shop link shown.
        host.Do("set ServerPanel.Mode 6");
        string screen = host.Show();
        Assert.Contains("ErrorText: Select SNIPER rifle before use this mode", screen);
        Assert.Contains("ShopText: SHOP", screen);
        Assert.Equal(GameModes.Deathmatch, GameMode.Instance.Mode);
    }

    [Fact]
    public void EnteringARoomSpawnsThePlayerWithItsHud()
    {
        Host host = World.Player(out string name, out _);
        host.Do("click PLAY");
        host.Do("click QUICK PLAY");
        Assert.Contains(SceneManager.GetActiveScene().name, new[] { "Desert", "City" });
        Assert.NotNull(characterControls.Instance);
        Assert.NotNull(PlayerGUI.Instance);
        // The player must appear exactly at the position of one of the scene's SpawnPoint objects.
        Assert.Contains(Object.FindObjectsOfType<SpawnPoint>(), p => p.transform.position == characterControls.Instance.transform.position);
        // Spawned characters are named with the "[RCT] " prefix followed by the player's name.
        Assert.Equal("[RCT] " + name, characterControls.Instance.name);
    }
}

/// <summary>
/// Every HudTests test after the helper starts from a logged-in player, and InMatch puts that
/// player in a match on a private server. The password is returned so a test can log in again and
/// confirm what the server saved.
/// </summary>
public class HudTests
{
    /// <summary>A new player in a room of its own server.</summary>
    static Host InMatch(out string name, out string password, out StandIn.Server server)
    {
        server = new StandIn.Server(0, World.Temp());
        Host host = World.Player(out name, out _, server);
        // The password is read right after World.Player, while PlayerPrefs still holds this
        // player's account.
        password = PlayerPrefs.GetString("passw");
        host.Do("click PLAY");
        host.Do("click QUICK PLAY");
        return host;
    }

    [Fact]
    public void PauseMenuSpawnsBotsKillsRewardPromotesAndDisconnectSavesTheMatch()
    {
        Host host = InMatch(out string name, out string password, out StandIn.Server server);
        // Setting xp to 45 puts one kill's reward across a rank threshold. The assertions below
        // therefore expect a promotion to Private, with xp between 60 and 69.
        PlayerPrefs.SetInt("xp", 45);
        host.Do("press 5");
        string screen = host.Show();
        Assert.Contains("gui: Paused", screen);
        Assert.Contains("gui: [RCT] " + name, screen);
        Assert.Contains("gui: [Kick]", screen);
        // The button label selects a bot spawn row. Exactly one bot must exist afterwards, and the
        // GUI count must agree.
        host.Do("click Spawn #2");
        Assert.Single(roomManager.Instance.AllBots);
        Assert.Contains("gui: Bots: 1", host.Show());

        host.Do("click Resume");
        host.Do("aim Bot(Clone)/Head");
        // Up to five shots at the aimed bot head are fired, stopping once the bot is gone. The
        // test therefore does not depend on how much damage one shot does.
        for (int shot = 0; shot < 5 && roomManager.Instance.AllBots.Count > 0; shot++) host.Do("press 1");
        Assert.Empty(roomManager.Instance.AllBots);
        Assert.Equal(1, PlayerPrefs.GetInt("kills"));
        Assert.Equal(1, PlayerPrefs.GetInt("headshots"));
        int cash = PlayerPrefs.GetInt("addcash");
        // Cash earned in the match accumulates in "addcash" with a bounded random amount. It is
        // moved into "cash" only at disconnect, as the 500 + cash check shows.
        Assert.InRange(cash, 25, 54);
        Assert.InRange(PlayerPrefs.GetInt("xp"), 60, 69);
        screen = host.Show();
        Assert.Contains("gui: Fragged   +", screen);
        Assert.Contains("gui: Promoted!", screen);
        Assert.Contains("gui: " + name + " promoted to Private", screen);
        Assert.Contains("gui: Headshot +10 XP +$5", screen);

        host.Do("press 5");
        host.Do("click Spawn");
        Assert.Single(roomManager.Instance.AllZombies);
        host.Do("click Suicide");
        Assert.Equal(1, PlayerPrefs.GetInt("deaths"));
        Assert.Equal(100, characterControls.Instance.health);

        // Disconnecting is expected to print nothing, return to the Lobby scene, leave the room
        // and show exactly one interstitial ad.
        Assert.Equal("", host.Do("click Disconnect"));
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        Assert.False(PhotonNetwork.inRoom);
        Assert.Equal(500 + cash, PlayerPrefs.GetInt("cash"));
        Assert.Equal(1, TappxManagerUnity.instance.interstitialsShown);
        int xp = PlayerPrefs.GetInt("xp");
        // Logging in again from the server must restore the same xp, kills and cash, which shows
        // they were saved there on disconnect.
        World.LogIn(name, password, server);
        Assert.Equal(xp, PlayerPrefs.GetInt("xp"));
        Assert.Equal(1, PlayerPrefs.GetInt("kills"));
        Assert.Equal(500 + cash, PlayerPrefs.GetInt("cash"));
    }

    [Fact]
    public void SpawnRowsFollowTheModeAndNoAdAfterOptingOut()
    {
        Host host = World.Player(out _, out _);
        // A sniper weapon is set so that the chosen mode can be entered. The low "Rec" value goes
        // with the expectation that no interstitial is shown on leaving.
        PlayerPrefs.SetString("Infantrywep", "sniper");
        PlayerPrefs.SetInt("Rec", -100);
        host.Do("click PLAY");
        host.Do("set GlobalModePanel.GlobalMode 6");
        host.Do("click QUICK PLAY");
        host.Do("press 5");
        string screen = host.Show();
        Assert.Contains("gui: Zombies: 0", screen);
        // In this mode the pause menu shows a zombie counter but no plain spawn button.
        Assert.DoesNotContain("gui: [Spawn]", screen);
        host.Do("click Disconnect");
        Assert.Equal(0, TappxManagerUnity.instance.interstitialsShown);
    }

    [Fact]
    public void HitShowsTheBloodyScreenAndTheDamagePlaneKills()
    {
        Host host = InMatch(out _, out _, out StandIn.Server server);
        // The damage RPC is sent to all clients and handled after a short run. Health goes from
        // 100 to 70, and the blood overlay texture is drawn.
        characterControls.Instance.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.All, 30, "World", "body");
        host.Run(0.1f);
        Assert.Equal(70, characterControls.Instance.health);
        Assert.Contains("gui: <texture blood>", host.Show());

        // Touching the DamagePlane must count a death and respawn the player at full health.
        host.Do("collide " + characterControls.Instance.name + " DamagePlane");
        Assert.Equal(1, PlayerPrefs.GetInt("deaths"));
        Assert.Equal(100, characterControls.Instance.health);

        // Cash earned in the match stays pending when the server cannot add it.
        PlayerPrefs.SetInt("addcash", 30);
        // The server is shut down before disconnecting, so the pending 30 must remain in "addcash"
        // instead of being lost.
        server.Dispose();
        host.Do("press 5");
        host.Do("click Disconnect");
        Assert.Equal(30, PlayerPrefs.GetInt("addcash"));
    }

    [Fact]
    public void AmmoAndCarRepairAreChargedOnTheServer()
    {
        Host host = InMatch(out string name, out string password, out StandIn.Server server);
        PlayerPrefs.SetInt("jeepowns", 10);
        // The key press is expected to buy a jeep. "jeepowns" goes from 10 to 100, cash from 500
        // to 480, and a jeep NetworkCar appears.
        host.Do("press 12");
        Assert.Equal(100, PlayerPrefs.GetInt("jeepowns"));
        Assert.Equal(480, PlayerPrefs.GetInt("cash"));
        Assert.Contains(Object.FindObjectsOfType<NetworkCar>(), c => c.prefabName == "jeep");

        gunScript gun = characterControls.Instance.GetComponentInChildren<gunScript>();
        gun.ammo = 0;
        // A refill from 0 ammo gives 120 rounds, and the crystal balance ends at 4.
        host.Do("press 11");
        Assert.Equal(120, gun.ammo);
        Assert.Equal(4, PlayerPrefs.GetInt("crystals"));

        // Logging in again must show the same crystals and cash, proving both charges were made on
        // the server and not only locally.
        World.LogIn(name, password, server);
        Assert.Equal(4, PlayerPrefs.GetInt("crystals"));
        Assert.Equal(480, PlayerPrefs.GetInt("cash"));
    }

    [Fact]
    public void MinigamesLoadTheBrickLevelsInTurnAndTheBallScene()
    {
        Host host = World.Player(out _, out string folder);
        host.Do("click MINIGAMES");
        host.Do("click Bricks");
        Assert.Equal("Bricks", SceneManager.GetActiveScene().name);
        // The first Bricks load is expected to leave the level at 2 and the brick count at 3.
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Assert.Equal(3, PlayerPrefs.GetInt("bricks"));

        // Reloading the scene and running one second advances both level and bricks by one, so
        // each load moves to the next level.
        SceneManager.LoadScene("Bricks");
        host.Run(1);
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
        Assert.Equal(4, PlayerPrefs.GetInt("bricks"));

        // A new client on the same folder reuses the saved account, so it can open the minigames
        // without logging in again.
        host = World.Client(folder);
        host.Do("click MINIGAMES");
        host.Do("click Ball");
        Assert.Equal(0, PlayerPrefs.GetInt("GameMode"));
        // Every generated column must lie within x -6..5 and y 1..7.
        foreach (Transform column in GameObject.Find("Columns").transform)
        {
            Assert.InRange(column.position.x, -6f, 5f);
            Assert.InRange(column.position.y, 1f, 7f);
        }
        Assert.NotEqual(Vector3.zero, GameObject.Find("Camera").transform.eulerAngles);
    }

    [Fact]
    public void BusyIndicatorSpinsWhileTheBusyPanelShows()
    {
        Host host = World.Client();
        // TicTac is looked up right after startup, while the busy panel is still shown. It must
        // have rotated after half a second.
        Transform tic = GameObject.Find("TicTac").transform;
        Vector3 before = tic.eulerAngles;
        host.Run(0.5f);
        Assert.NotEqual(before, tic.eulerAngles);
    }

    [Fact]
    public void KillStreaksPlayTheirClipsFromTheSecondKill()
    {
        Host host = InMatch(out _, out _, out _);
        AudioSource speaker = PlayerGUI.Instance.GetComponent<AudioSource>();
        for (int kill = 0; kill < 3; kill++)
        {
            // Each call credits a kill to this player. The first kill plays no clip, and the
            // second and third play the double and triple clips in order.
            PlayerGUI.Instance.gotKill(PhotonNetwork.playerName);
            host.Run(0.1f);
        }
        Assert.Equal(new[] { "doubleKill", "tripleKill" }, speaker.OneShots.Select(c => c.name));
        Assert.Equal(3, PlayerPrefs.GetInt("kills"));
    }
}
