/// <summary>
/// Pairs a level number with a times count as two public integers.
/// </summary>
public struct AdMultipleInfo
{
	public int level;

	public int times;
}
