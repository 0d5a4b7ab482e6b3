/// <summary>
/// The names are parts of PlayerPrefs keys ("Infantry" + class).
/// </summary>
public enum ArmorClass
{
    Helmet,
    Neurostimulants,
    ArmorBody,
}
