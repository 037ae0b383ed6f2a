/// <summary>
/// Scene identifiers, Home 0 through LevelFinish 6, in declaration order.
/// </summary>
public enum Scences
{
    Home,
    Game,
    Cross,
    Boggle,
    HomeNew,
    MiniGame,
    LevelFinish
}
