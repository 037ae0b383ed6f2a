/// <summary>
/// None is 0 and the other colors count up from it, ending with HINT at 4.
/// </summary>
public enum ColorState
{
	None,
	GRAY,
	BLUE,
	YELLOW,
	HINT
}
