/// <summary>
/// Formats coins as plain digits, or "Unlimited" when infinite.
/// </summary>
public static class Formatter
{
	public static string FormatCoins(int coins, bool isInfinite = false)
	{
		if (!isInfinite)
		{
			return string.Format ("{0}", coins);
		}
		return "Unlimited";
	}
}
