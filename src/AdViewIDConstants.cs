/// <summary>
/// Integer ids for ad views: the ids 1 to 7 form one run, and LuckySpinNotify and WelBack sit apart
/// at 100 and 101.
/// </summary>
public static class AdViewIDConstants
{
	public const int LevelClear = 1;

	public const int Interstitial = 2;

	public const int ChapterClear = 3;

	public const int FreeHint = 4;

	public const int LuckySpin = 5;

	public const int ShopAd = 6;

	public const int ObjectUpgrade = 7;

	public const int LuckySpinNotify = 100;

	public const int WelBack = 101;
}
