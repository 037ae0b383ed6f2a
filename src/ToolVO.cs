/*
 * Serializable data record for one tool, implementing ICollectable through getters that return the
 * stored fields unchanged.
 */
using System;

/// <summary>
/// A digging tool, unlocked at a level; it digs Speed tunnel length a level.
/// </summary>
[Serializable]
public class ToolVO : ICollectable
{
    public int Id;
    public string Name;
    public int UnlockLevel;
    public float Speed;
    public string AssetName;
    public string DramaTag;
    public string Desc;
    public string UpgradeDesc;

    public int GetId()
    {
        return Id;
    }

    public string GetName()
    {
        return Name;
    }

    public int GetUnlockLevel()
    {
        return UnlockLevel;
    }

    public string GetAssetName()
    {
        return AssetName;
    }

    /// <summary>
    /// Returns the same AssetName as GetAssetName, so a tool's drop asset and normal asset always
    /// share one name.
    /// </summary>
    public string GetDropAssetName()
    {
        return AssetName;
    }

    public string GetDramaTag()
    {
        return DramaTag;
    }

    public string GetDesc()
    {
        return Desc;
    }

    public string GetUpgradeDesc()
    {
        return UpgradeDesc;
    }

    /// <summary>
    /// Fixed true for every ToolVO instance, whatever its fields hold.
    /// </summary>
    public bool IsTool
    {
        get { return true; }
    }
}
