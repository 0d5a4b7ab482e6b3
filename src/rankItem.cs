using System;
using UnityEngine;

/// <summary>
/// A rank reached at xp experience points.
/// </summary>
[Serializable]
public class rankItem
{
    public string rankName;
    public string abbreviation;
    public Texture icon;
    public int xp;
}
