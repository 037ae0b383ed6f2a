/// <summary>
/// A level that plays a next-level animation (Configs/next_animation).
/// </summary>
public class NextAnimationVO
{
    public int Level;
}
