/*
 * Drives the lobby menus through Host clients made by World and checks rendered screen text,
 * PlayerPrefs values and opened URLs after scripted clicks and field sets. World.Player registers
 * a new name in a new data folder and returns a second client on that folder, so each test starts
 * as a restarted, logged-in player. World.Client on the same folder restarts that player again,
 * while World.LogIn starts from a fresh folder and logs in by name and password. Values meant to
 * persist are saved with SavePlayerStats, and Run is called before any restart or log-in reads
 * them. Tests that need their own server data start a separate StandIn.Server.
 */
using System;
using System.IO;
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ErrorWindowTextsFollowCodeAndLanguage()
    {
        // The account is registered before LANG changes, and the hosts checked in Russian are
        // created inside the try, after LANG is set.
        World.Player(out _, out string folder);
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        try
        {
            Host host = World.Client(folder);
            // Code 1 with a known PlayFab error code shows a translated text chosen by that code,
            // not the passed English message.
            Lobby.Instance.ShowErrorWindow("Invalid username or password", 1, PlayFabErrorCode.InvalidUsernameOrPassword);
            Assert.Contains("ErrorText: Неправильное имя или пароль", host.Show());
            Lobby.Instance.ShowErrorWindow("User not found", 1, PlayFabErrorCode.AccountNotFound);
            Assert.Contains("ErrorText: Пользователь не найден. Нажмите СОЗДАТЬ", host.Show());
        }
        finally { Environment.SetEnvironmentVariable("LANG", null); }

        // The finally block has cleared LANG, so a new client on the same folder shows English,
        // and a message it doesn't recognise falls back to the generic text.
        Host en = World.Client(folder);
        Lobby.Instance.ShowErrorWindow("Something long and unknown went wrong on the way");
        Assert.Contains("ErrorText: Unrecognized error. Try other Username|Password!", en.Show());
        // With code 1, OK only closes the window, as the next assertion checks; code 2 below makes
        // the same OK quit the client.
        en.Do("click OK");
        Assert.DoesNotContain("ErrorText", en.Show());
        Lobby.Instance.ShowErrorWindow("Fatal", 2);
        en.Do("click OK");
        Assert.True(en.Quit);
    }

    [Fact]
    public void DifferentServerVersionShowsUpdateWindowThatOpensTheStore()
    {
        string data = World.Temp();
        // The private data folder sets the title version to 2.00, which the client treats as a new
        // version, as the update window below shows, and sets both initial deposits to 0.
        File.WriteAllText(Path.Combine(data, "title.json"), "{\"TitleData\":{\"Version\":\"2.00\"},\"InitialDeposit\":{\"US\":0,\"CR\":0}}");
        // A separate server keeps this title data away from the shared World.Server that the other
        // tests use.
        using var server = new StandIn.Server(0, data);
        string folder = World.Temp();
        Host host = World.Client(folder, server);
        host.Do("set LogIn.FirstLogInLogin " + World.NewName());
        host.Do("click CREATE");
        // The update window is checked on a restart on the same folder, after the account exists,
        // not on the client that created it.
        host = World.Client(folder, server);
        Assert.Contains("ErrorText: New version 2.00 is available. Please update!", host.Show());
        host.Do("click OK");
        // OK on the update window opens the store page and, unlike an error with code 2, leaves
        // the client running.
        Assert.Contains("market://details?id=com.example.app", Application.OpenedURLs);
        Assert.False(host.Quit);
    }

    [Fact]
    public void MainMenuButtonsOpenTheirPanelsAndQuit()
    {
        Host host = World.Player(out _, out _);
        // Labels are taken from the bracketed text of each MenuButton(Clone) line in screen order,
        // so the order of the six main buttons is checked as well as their names.
        Assert.Equal(new[] { "PLAY", "SERVER", "STATS", "SHOP", "OPTIONS", "QUIT" },
            host.Show().Split('\n').Where(l => l.StartsWith("MenuButton(Clone)")).Select(l => l.Split('[', ']')[1]));
        host.Do("click SHOP");
        Assert.Contains("ShopText: SHOP", host.Show());
        host.Do("click STATS");
        Assert.Contains("StatsText: Statistics:", host.Show());
        // Opening Stats replaces the Shop panel instead of stacking on top of it.
        Assert.DoesNotContain("ShopText: SHOP", host.Show());
        host.Do("click SERVER");
        Assert.Contains("[CREATE ROOM]", host.Show());
        host.Do("click OPTIONS");
        Assert.Contains("SoundTXT: Sound:", host.Show());
        host.Do("click PLAY");
        Assert.Contains("[QUICK PLAY]", host.Show());
        // From here on, each click is checked by one line unique to the panel it opens.
        host.Do("click CARS");
        Assert.Contains("CarRow(Clone): [JEEP]", host.Show());
        host.Do("click LEADERBOARD");
        Assert.Contains("[MY POSITION]", host.Show());
        host.Do("click AWARDS");
        Assert.Contains("AwardName: First Blood", host.Show());
        host.Do("click ARMOR");
        Assert.Contains("[Choose Helmet]", host.Show());
        host.Do("click SECONDARY");
        Assert.Contains("WeaponRow(Clone): [GLOCK]", host.Show());
        host.Do("click MINIGAMES");
        Assert.Contains("[Bricks]", host.Show());
        host.Do("click CHAT");
        Assert.Contains("StatusText: NotConnected", host.Show());
        host.Do("click QUIT");
        Assert.True(host.Quit);
    }

    [Fact]
    public void PlayerStatsShowProfileExitAccountAndClearStatistics()
    {
        Host host = World.Player(out string name, out string folder);
        // Kills, deaths and xp are set locally and saved to the server, then a restart on the same
        // folder shows them on the Stats panel.
        PlayerPrefs.SetInt("kills", 7);
        PlayerPrefs.SetInt("deaths", 3);
        PlayerPrefs.SetInt("xp", 170);
        string password = PlayerPrefs.GetString("passw");
        PFab.Instance.SavePlayerStats();
        host.Run(3);
        host = World.Client(folder);
        host.Do("click STATS");
        string screen = host.Show();
        Assert.Contains("NameTxt: " + name, screen);
        // At 170 xp the rank is Corporal and the bar's upper bound is 400, the same xp the
        // feedback test saves to make its prompt appear.
        Assert.Contains("RankTxt: Corporal", screen);
        Assert.Contains("RankScoreText: 170 / 400", screen);
        // 500 Credits is the starting balance that the shop tests spend down from.
        Assert.Contains("CreditsText: : 500 Credits", screen);
        Assert.Contains("KillDeathText: Kills: 7/Headshots: 0", screen);

        // Clearing statistics resets kills and deaths to 0 but keeps the 170 xp, which a log-in
        // from a fresh folder confirms.
        host.Do("click Clear Statistic");
        World.LogIn(name, password);
        Assert.Equal(0, PlayerPrefs.GetInt("kills"));
        Assert.Equal(0, PlayerPrefs.GetInt("deaths"));
        Assert.Equal(170, PlayerPrefs.GetInt("xp"));

        host = World.Client(folder);
        host.Do("click STATS");
        host.Do("click Exit Account");
        // Before the player confirms, the exit window shows the stored password, read here from
        // PlayerPrefs.
        Assert.Contains("Password: " + PlayerPrefs.GetString("passw"), host.Show());
        host.Do("click YES");
        // After YES, the name key is gone and the log-in field is prefilled with a generated name
        // of the form PL, digits, AB.
        Assert.Matches("LogInIF: input: PL[0-9]+AB", host.Show());
        Assert.False(PlayerPrefs.HasKey("name"));
    }

    [Fact]
    public void LeaderboardShowsTopTenThePlayersRankInRedAndPagesByTen()
    {
        // The private server holds only the twelve accounts made below, so the asserted ranks
        // don't depend on players left behind by other tests.
        using var server = new StandIn.Server(0, World.Temp());
        string me = null, myFolder = null;
        for (int kills = 1; kills <= 12; kills++)
        {
            string folder = World.Temp();
            Host h = World.Client(folder, server);
            string name = World.NewName();
            h.Do("set LogIn.FirstLogInLogin " + name);
            h.Do("click CREATE");
            // Player k saves k × 10 kills, so the first player, with 10, ranks 12th of twelve and
            // the last player, with 120, ranks first.
            PlayerPrefs.SetInt("kills", kills * 10);
            PFab.Instance.SavePlayerStats();
            h.Run(3);
            if (kills == 1) { me = name; myFolder = folder; }
        }
        Host host = World.Client(myFolder, server);
        host.Do("click LEADERBOARD");
        host.Do("click LEADERBOARD");
        string screen = host.Show();
        // The opening view shows the player's own position, rank 12, with both the rank and the
        // name marked red.
        Assert.Contains("PosText: YOUR RANK: 12", screen);
        Assert.Contains("Rank: 12 (red)", screen);
        Assert.Contains("Name: " + me + " (red)", screen);

        // TOP shows ten per page from rank 1: 120 kills leads, ranks stop at 10, and Prev 10 is
        // disabled on the first page.
        host.Do("click TOP");
        screen = host.Show();
        Assert.Contains("Kills: 120", screen);
        Assert.Contains("Rank: 10", screen);
        Assert.DoesNotContain("Rank: 11", screen);
        Assert.Contains("[Prev 10] (off)", screen);
        host.Do("click Next 10");
        // Next 10 moves on to rank 11 and beyond, and Prev 10 returns to ranks 1 to 10.
        Assert.Contains("Rank: 11", host.Show());
        host.Do("click Prev 10");
        Assert.DoesNotContain("Rank: 11", host.Show());
    }

    [Fact]
    public void OptionsChangePersistAndAreSavedWithTheProfile()
    {
        Host host = World.Player(out string name, out _);
        string password = PlayerPrefs.GetString("passw");
        host.Do("click OPTIONS");
        // Setting Sound to false stores music as 0 and stops the lobby audio source at once;
        // quality 4 is applied to QualitySettings right away.
        host.Do("set OptionsPanel.Sound false");
        host.Do("set OptionsPanel.AudioVol 0.25");
        host.Do("set OptionsPanel.MouseSens 0.8");
        host.Do("set OptionsPanel.GFXQual 4");
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        Assert.False(Lobby.Instance.aS.isPlaying);
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        PFab.Instance.SavePlayerStats();
        host.Run(3);

        // A log-in from a fresh folder brings back all four values, so they travel with the saved
        // profile.
        World.LogIn(name, password);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("vol"));
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("mouse"));
        Assert.Equal(4, PlayerPrefs.GetInt("GFX"));
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
    }

    [Fact]
    public void ProfileComesBackTheSameOnAnotherClient()
    {
        Host host = World.Player(out string name, out _);
        string password = PlayerPrefs.GetString("passw");
        host.Do("click ARMOR");
        host.Do("click Choose Helmet");
        host.Do("click Helmet1");
        host.Do("click Buy");
        host.Do("click SHOP");
        host.Do("click Barrel");
        host.Do("click SILENCER");
        host.Do("click Buy");
        PlayerPrefs.SetString("First Blood", "First Blood");
        PlayerPrefs.SetInt("xp", 77);
        // The cosmetics array is replaced by its first entry plus a new cap item, and the current
        // class's cosm key gets a value, so cosmetic data is part of the round trip.
        cosmeticItem cap = new GameObject("cap").AddComponent<cosmeticItem>();
        cap.prefabName = "cap";
        Lobby.Instance.cosmetics = new[] { Lobby.Instance.cosmetics[0], cap };
        PlayerPrefs.SetString(Lobby.Instance.curClass.name + "cosm", "hat");
        // The profile text built by SetAllPlayerPrefs must not contain the password.
        Assert.DoesNotContain(password, PFab.Instance.SetAllPlayerPrefs());
        PFab.Instance.SavePlayerStats();
        host.Run(3);
        string[] keys = { "Helmet1owns", "InfantryHelmet", "riflesilencer", "riflebarrel", "Infantrywep", "rifleowns", "Infantrycar", "jeepowns", "xp", "cash", "InfantrySkin", Lobby.Instance.curClass.name + "cosm" };
        // Each key contributes both its string and its int reading, so the comparison covers keys
        // stored as text or as numbers; a missing key reads as empty and 0.
        string Snapshot() => string.Join(",", keys.Select(k => PlayerPrefs.GetString(k) + PlayerPrefs.GetInt(k)));
        string before = Snapshot();

        // Another client logs in with the same name and password and must reproduce the snapshot
        // exactly.
        host = World.LogIn(name, password);
        Assert.Equal(before, Snapshot());
        host.Do("click AWARDS");
        string screen = host.Show();
        Assert.Contains("AwardName: First Blood (collected)", screen);
        // The trailing newline checks that Sharpshooter is listed without the collected mark,
        // since only First Blood was set.
        Assert.Contains("AwardName: Sharpshooter\n", screen);
        host.Do("click Close awards");
        Assert.DoesNotContain("AwardName", host.Show());
    }

    [Fact]
    public void FeedbackPromptFromTheFourthRankUntilAnswered()
    {
        Host host = World.Player(out _, out string folder);
        Assert.DoesNotContain("Do you like the game?", host.Show());
        // A new player gets no prompt; once 400 xp is saved and the client restarts, the prompt
        // appears.
        PlayerPrefs.SetInt("xp", 400);
        PFab.Instance.SavePlayerStats();
        host.Run(3);
        host = World.Client(folder);
        Assert.Contains("LikeGameT: Do you like the game?", host.Show());
        host.Do("click Like: yes");
        host.Do("click Store: yes");
        // Answering yes twice sets Feedback to 1 and opens the store page, and the prompt stays
        // away after a save and a restart.
        Assert.Equal(1, PlayerPrefs.GetInt("Feedback"));
        Assert.Contains("market://details?id=com.example.app", Application.OpenedURLs);
        Assert.DoesNotContain("LikeGameT", host.Show());
        PFab.Instance.SavePlayerStats();
        host.Run(3);
        Assert.DoesNotContain("LikeGameT", World.Client(folder).Show());

        // Feedback is reset to 0 and saved so the prompt comes back; the no path then offers the
        // group page and also sets Feedback to 1.
        PlayerPrefs.SetInt("Feedback", 0);
        PFab.Instance.SavePlayerStats();
        host.Run(3);
        host = World.Client(folder);
        host.Do("click Like: no");
        host.Do("click Group: yes");
        Assert.Equal(1, PlayerPrefs.GetInt("Feedback"));
        Assert.Contains("https://www.facebook.com/groups/000000000000000/", Application.OpenedURLs);
    }

    [Fact]
    public void ChatAndAddMoneyPanelsOpenAndClose()
    {
        Host host = World.Player(out _, out _);
        host.Do("click CHAT");
        Assert.Contains("StatusText: NotConnected", host.Show());
        host.Do("click Close chat");
        Assert.DoesNotContain("StatusText", host.Show());
        host.Do("click CASES");
        // At the starting balance, Case X10 opens the add-money panel instead of granting a prize.
        host.Do("click Case X10");
        Assert.Contains("AddMoneyText: Not enough money", host.Show());
        host.Do("click Close add money");
        Assert.DoesNotContain("AddMoneyText", host.Show());
    }
}
