/// <summary>
/// What a bonus item does when used; the order matches Bonus_Item's sprites and bonuses.
/// </summary>
public enum Bonus_Type { checker, wave, slow }
