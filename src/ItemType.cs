/// <summary>
/// Numbered as the item preset ids (an item's companion fairy is its id + 6).
/// </summary>
public enum ItemType
{
    FinalMissile = 1, MagicArrow = 2, Rocket = 3, FireSpitter = 4, Lightning = 5, BattleAxe = 6, Boots = 7, Octopus = 8,
    Bomb = 9, Shield = 10, ManEatingFlower = 11
}
