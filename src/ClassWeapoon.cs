/// <summary>
/// Infantry is 0, the primary class WeaponShop lists; Secondary goes to SecondaryMeleeShop.
/// </summary>
public enum ClassWeapoon
{
    Infantry,
    Secondary,
}
