using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The stand-in server, started once in this process, and players that use it.</summary>
static class World
{
    static StandIn.Server server;
    public static StandIn.Server Server => server ??= new StandIn.Server(0, Temp());

    public static string Temp() => Directory.CreateTempSubdirectory("game").FullName;

    public static Host Client(string folder = null, StandIn.Server on = null) => new Host(folder ?? Temp(), (on ?? Server).Url);

    public static string NewName() => "u" + Guid.NewGuid().ToString("N").Substring(0, 12);

    /// <summary>Another client (a fresh data folder) opens the name and password window and logs in.</summary>
    public static Host LogIn(string name, string password, StandIn.Server on = null)
    {
        Host host = Client(null, on);
        host.Do("click STATS");
        host.Do("click Exit Account");
        host.Do("click YES");
        host.Do("set LogIn.LogInIF " + name);
        host.Do("set LogIn.PasswIF " + password);
        host.Do("click ENTER");
        return host;
    }

    /// <summary>A registered player restarted, so the saved account logs in and loads its balance.</summary>
    public static Host Player(out string name, out string folder, StandIn.Server on = null)
    {
        name = NewName();
        folder = Temp();
        Host host = Client(folder, on);
        host.Do("set LogIn.FirstLogInLogin " + name);
        host.Do("click CREATE");
        return Client(folder, on);
    }
}
