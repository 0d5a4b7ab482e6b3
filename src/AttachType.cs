/// <summary>
/// The names are parts of PlayerPrefs keys (weapon prefabName + type), so they must not change.
/// </summary>
public enum AttachType
{
    barrel,
    sight,
    gear,
    magazine,
    skin,
}
