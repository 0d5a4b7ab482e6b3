/*
 * Declares enums for three IRC connection states, two currencies and eight game modes.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public enum IRCStatus
{
    NotConnected,
    JustConnected,
    Connected,
}

public enum Currency
{
    Gold,
    Crystals,
}

public enum GameModes
{
    Armageddon,
    Masher,
    Deathmatch,
    Surrival,
    Boss,
    PvP,
    Sniper,
    Random,
}
