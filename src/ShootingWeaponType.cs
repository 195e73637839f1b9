/// <summary>
/// Secondary weapons, numbered as the menu browses them.
/// </summary>
public enum ShootingWeaponType
{
    Gun = 0,
    Minigun = 1,
    Sniper = 2
}
