/*
 * Keeps the diamond balance and the free bomb count in CPlayerPrefs. The static constructor loads
 * the balance before first use and converts an old coin balance into diamonds once per install.
 * AddDiamond saves each change and broadcasts DiamondCountChanged with the new total.
 */
using UnityEngine;

public class CurrencyManager
{
    public static string KEY_HADLE_DEPRECATED_COIN;

    private static int diamondCount;
    public static int DiamondCount
    {
        get
        {
            return CurrencyManager.diamondCount;
        }
        private set
        {
            CurrencyManager.diamondCount = value;
        }
    }

    static CurrencyManager()
    {
        CurrencyManager.KEY_HADLE_DEPRECATED_COIN = "handled_deprecated_coin";
        CurrencyManager.DiamondCount = CPlayerPrefs.GetInt("user_diamond_count", 60);
        if (CPlayerPrefs.GetBool(CurrencyManager.KEY_HADLE_DEPRECATED_COIN, false))
         return;
        // Coins above the 200 baseline convert in 2000-coin tiers, with tier n paying 20·n
        // diamonds, and the leftover pays the next tier's number of diamonds per 100 coins. Stored
        // 4700 gives 4500: two full tiers pay 20 + 40, and 500 is left at tier 3, so the total is
        // 60 + 5·3 = 75.
        int oldCoins = CPlayerPrefs.GetInt("user_coin_count", 200) - 200;
        int tierDiamonds = 0;
        int tier = 1;
        while (oldCoins > 2000)
        {
            oldCoins -= 2000;
            tierDiamonds += tier * 20;
            ++tier;
        }
        int convertedDiamonds = tierDiamonds + oldCoins / 100 * tier;
        CurrencyManager.DiamondCount = CurrencyManager.DiamondCount + convertedDiamonds;
        CPlayerPrefs.SetInt("user_diamond_count", CurrencyManager.DiamondCount);
        // The flag makes the conversion run once; later launches only load the balance.
        CPlayerPrefs.SetBool(CurrencyManager.KEY_HADLE_DEPRECATED_COIN, true);
        CPlayerPrefs.Save();
    }

    public static void AddDiamond(int amount)
    {
        // A zero amount returns early, with no save and no event.
        if (amount == 0)
            return;
        CurrencyManager.DiamondCount = CurrencyManager.DiamondCount + amount;
        CPlayerPrefs.SetInt("user_diamond_count", CurrencyManager.DiamondCount);
        CPlayerPrefs.Save();
        Reg.EventDispatcher.DispatchEvent<int>(AppEventType.DiamondCountChanged, CurrencyManager.DiamondCount);
    }

    public static void SubDiamond(int amount)
    {
        CurrencyManager.AddDiamond(-amount);
    }

    public static int GetFreeBombCount()
    {
        return CurrencyManager.GetFreeCount();
    }

    public static void SubFreeBomb()
    {
        int freeCount = CurrencyManager.GetFreeCount();
        CPlayerPrefs.SetInt("user_free_bomb_count", freeCount - 1);
        CPlayerPrefs.Save();
    }

    public static void SetFreeBombCount()
    {
        // This stores 2, while GetFreeCount falls back to 3 when nothing is stored.
        CPlayerPrefs.SetInt("user_free_bomb_count", 2);
        CPlayerPrefs.Save();
    }

    public static void AddFreeBomb(int count = 1)
    {
        int freeCount = CurrencyManager.GetFreeCount();
        CPlayerPrefs.SetInt("user_free_bomb_count", freeCount + count);
        CPlayerPrefs.Save();
    }

    public static void ClearFreeBomb()
    {
        CPlayerPrefs.SetInt("user_free_bomb_count", 0);
        CPlayerPrefs.Save();
    }

    public static int GetFreeCount()
    {
        return CPlayerPrefs.GetInt("user_free_bomb_count", 3);
    }
}
