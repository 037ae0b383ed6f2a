/// <summary>
/// Numbering starts at 1, so Google is 2, Guest is 3, and 0 has no name.
/// </summary>
public enum AuthType
{
	Facebook = 1,
	Google,
	Guest
}
