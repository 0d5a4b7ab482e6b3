// Stand-in for the touch-controls plug-in: zones by number that the host presses.
using System.Collections.Generic;
using UnityEngine;

public class TouchableControl
{
    public bool enabled = true, visible = true;
    internal bool pressed;
    public void Enable() { enabled = true; visible = true; }
    public void Disable() { enabled = false; visible = false; pressed = false; }
    public void DisableGUI() { visible = false; }
}

public class TouchZone : TouchableControl
{
    public int Number;
    /// <summary>True once after the host pressed this zone.</summary>
    public bool JustUniPressed()
    {
        bool p = pressed && enabled;
        pressed = false;
        return p;
    }
}

public class TouchController : MonoBehaviour
{
    public static TouchController Instance { get; private set; }
    public bool controllerEnabled = true;
    readonly Dictionary<int, TouchZone> zones = new Dictionary<int, TouchZone>();

    void Awake() => Instance = this;

    public TouchZone GetZone(int number)
    {
        if (!zones.TryGetValue(number, out TouchZone z)) zones[number] = z = new TouchZone { Number = number };
        return z;
    }

    /// <summary>The user touches zone number (the host's press command).</summary>
    public bool Press(int number)
    {
        TouchZone z = GetZone(number);
        if (!z.enabled) return false;
        z.pressed = true;
        return true;
    }

    public void EnableController() => controllerEnabled = true;
    public void DisableController() => controllerEnabled = false;
}
