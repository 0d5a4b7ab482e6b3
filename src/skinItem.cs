using UnityEngine;

/// <summary>
/// A weapon skin (type skin): the material skinMan puts on the weapon.
/// </summary>
public class skinItem : attachItem
{
    public Material material;
}
