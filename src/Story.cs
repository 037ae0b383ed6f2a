/// <summary>
/// Story kinds; stickman is 0 and the default, nothing is 4.
/// </summary>
public enum Story
{
    stickman,
    uniform,
    challenge,
    cross,
    nothing,
}
