/*
 * Holds bundle and sale name strings written with spaces and capitals, unlike the snake_case keys
 * elsewhere.
 */
using UnityEngine;

public static class ShopPackageMode
{
    /// <summary>
    /// The apostrophe in Beginner's Bundle is part of the value, so it must be matched character
    /// for character.
    /// </summary>
    public const string Beginner_Bundle = "Beginner's Bundle";
    public const string Big_Bundle = "Big Bundle";
    public const string Super_Bundle = "Super Bundle";
    public const string Mega_Bundle = "Mega Bundle";
    public const string Giant_Bundle = "Giant Bundle";
    public const string VIP_Bundle = "VIP Bundle";
    public const string SPECIAL_SALE = "Special Sale";
    public const string LUCKY_SALE = "Lucky Sale";
    public const string BIG_SALE = "Big Sale";
    public const string SUPER_LARGE_SALE = "Super Large Sale";
}
