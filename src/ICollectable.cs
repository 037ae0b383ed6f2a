/// <summary>
/// 可收集物接口。
/// </summary>
public interface ICollectable
{
    int GetId();

    string GetName();

    int GetUnlockLevel();

    string GetAssetName();

    /// <summary>
    /// GetAssetName and GetDropAssetName are separate members, so one item can supply two different
    /// asset names.
    /// </summary>
    string GetDropAssetName();

    string GetDramaTag();

    string GetDesc();

    string GetUpgradeDesc();

    bool IsTool { get; }
}
