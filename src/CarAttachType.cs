/// <summary>
/// The names are parts of PlayerPrefs keys (car prefabName + type).
/// </summary>
public enum CarAttachType
{
    weapon,
    armor,
}
