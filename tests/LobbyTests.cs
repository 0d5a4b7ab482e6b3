/*
 * Tests the login flow from a fresh client. A first run offers a generated name and creates an
 * account with 500 cash, later clients in the same folder log in by themselves, and an unreachable
 * server gives a quitting error. Account creation refuses names with spaces, names already taken
 * and, under a Russian locale, a short name with a localized message. Logging in with a wrong
 * password is refused, and the right one loads the saved profile.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void FirstRunShowsLogInWithGeneratedNameAndSavedAccountLogsInByItself()
    {
        string folder = World.Temp();
        Host host = World.Client(folder);
        Assert.True(PhotonNetwork.connected);
        Assert.Equal(InetConnectionState.Connected, PFab.Instance.ConnState);
        Assert.Matches("FirstLogInLogin: input: PL[0-9]+AB[0-9]+C[0-9]+", host.Show());

        string name = World.NewName();
        host.Do("set LogIn.FirstLogInLogin " + name);
        host.Do("click CREATE");
        Assert.Equal(name, PlayerPrefs.GetString("name"));
        Assert.Equal(500, PlayerPrefs.GetInt("cash"));

        // Both later clients reuse the folder, so they log in from the saved account without
        // showing the first-login field.
        World.Client(folder);
        Assert.NotEqual("", PFab.Instance.PlayFabId);
        Assert.Equal(500, PlayerPrefs.GetInt("cash"));
        Assert.DoesNotContain("FirstLogInLogin", World.Client(folder).Show());
    }

    [Fact]
    public void ServerDownShowsCriticalErrorThatQuits()
    {
        // Binding to port 0 obtains a free port, and stopping the listener leaves nothing
        // listening on it. The host therefore gets a refused connection instead of a timeout.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Host host = new Host(World.Temp(), "http://127.0.0.1:" + port);
        host.Run(3);
        Assert.Contains("ErrorText: Internet connection error! Please check connection!", host.Show());
        host.Do("click OK");
        Assert.True(host.Quit);
    }

    [Fact]
    public void CreateAccountRefusesBadCharactersAndTakenNames()
    {
        World.Player(out string name, out _);

        Host host = World.Client();
        host.Do("set LogIn.FirstLogInLogin bad name");
        host.Do("click CREATE");
        Assert.Contains("The login or password can not contain SPACE", host.Show());

        host = World.Client();
        host.Do("set LogIn.FirstLogInLogin " + name);
        host.Do("click CREATE");
        Assert.Contains("ErrorText: Username not available", host.Show());

        // LANG is set to a Russian locale for this block only, and the finally block clears it so
        // later tests run in the default language.
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        try
        {
            host = World.Client();
            host.Do("set LogIn.FirstLogInLogin ab");
            host.Do("click CREATE");
            Assert.Contains("ErrorText: Недопустимое имя. Выберите другое (Допустимы символы только латинского алфавита)", host.Show());
        }
        finally { Environment.SetEnvironmentVariable("LANG", null); }
    }

    [Fact]
    public void LogInWithExistingNameLoadsProfileAndWrongPasswordIsRefused()
    {
        Host first = World.Player(out string name, out _);
        string password = PlayerPrefs.GetString("passw");
        PlayerPrefs.SetInt("xp", 60);
        PFab.Instance.SavePlayerStats();
        // The run gives the asynchronous stats save time to reach the server before other clients
        // log in.
        first.Run(3);

        Host host = World.LogIn(name, "wrongpassword");
        Assert.Contains("ErrorText: Invalid username or password", host.Show());

        host = World.LogIn(name, password);
        Assert.DoesNotContain("[ENTER]", host.Show());
        Assert.Equal(60, PlayerPrefs.GetInt("xp"));
        // 60 xp is expected to load as the Private rank.
        Assert.Equal("Private", Lobby.Instance.curRank.rankName);
        Assert.Equal(500, PlayerPrefs.GetInt("cash"));
    }
}
