/*
 * Holds one escape item's data, serialized in the objects asset, and exposes it through
 * ICollectable getters that each return a field unchanged.
 */
using System;

/// <summary>
/// An escape item, unlocked at a level, with its own sprite and its dropped sprite.
/// </summary>
[Serializable]
public class ItemVO : ICollectable
{
    public int Id;
    public string Name;
    /// <summary>
    /// The level that unlocks the item, read back by GetUnlockLevel.
    /// </summary>
    public int UnlockLevel;
    public string AssetName;
    /// <summary>
    /// Asset name of the dropped sprite.
    /// </summary>
    public string DropAssetName;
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

    public string GetDropAssetName()
    {
        return DropAssetName;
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
    /// An item never counts as a tool, whatever its fields hold.
    /// </summary>
    public bool IsTool
    {
        get { return false; }
    }
}
