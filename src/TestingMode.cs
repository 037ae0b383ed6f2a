/// <summary>
/// Test modes: None is 0, then B through H take 1 to 7, with no A.
/// </summary>
public enum TestingMode
{
    None,
    B,
    C,
    D,
    E,
	F,
	G,
	H,
}
