/*
 * A shared sprite lookup for escape objects and tunnel holes. Tool and item ids become VO records
 * through ObjectManager, and the sprite whose name equals the record's asset name is then picked
 * from a serialized array. Each id method returns null when ObjectManager has no record for the
 * id. The hole sprite is chosen from the highest passed level instead of an id.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectList : MonoSingleton<ObjectList>
{
    [SerializeField]
    private Sprite[] escapeToolSprites;
    [SerializeField]
    private Sprite[] escapeItemSprites;
    [SerializeField]
    private Sprite[] escapeDropItemSprites;
    [SerializeField]
    private Sprite[] holeSprites;

    public Sprite GetToolSprite(int toolId)
    {
        ToolVO tool = ObjectManager.GetToolVoById(toolId);
        if (tool != null)
        {
            // The match uses the Unity sprite's name, so sprite names must equal the VO's
            // AssetName exactly.
            return CollectionHelper.Find(escapeToolSprites, x => x.name == tool.AssetName);
        }
        return null;
    }

    public Sprite GetItemSprite(int itemId)
    {
        ItemVO item = ObjectManager.GetItemVoById(itemId);
        if (item != null)
        {
            return CollectionHelper.Find(escapeItemSprites, x => x.name == item.AssetName);
        }
        return null;
    }

    public Sprite GetItemDropSprite(int itemId)
    {
        ItemVO item = ObjectManager.GetItemVoById(itemId);
        if (item != null)
        {
            return CollectionHelper.Find(escapeDropItemSprites, x => x.name == item.DropAssetName);
        }
        return null;
    }

    public Sprite GetDropObjectSprite(ICollectable collectable)
    {
        // Tools use their usual sprite, while items use their separate drop sprite.
        return collectable.IsTool ? GetToolSprite(collectable.GetId()) : GetItemDropSprite(collectable.GetId());
    }

    /// <summary>
    /// Spreads holeSprites across 51 levels of progress. With 3 sprites, levelsPerSprite is 17:
    /// MaxPassedLevel 20 gives index 1 and sprite 0, 40 gives index 2 and sprite 1, and 100 gives
    /// index 5, clamped to 3, so sprite 2. The last line keeps any index of 0 at sprite 0.
    /// </summary>
    public Sprite GetHoleSprite()
    {
        // Returns no sprite while there is no tunnel.
        if (ObjectManager.CurrentTunnelLength == 0) return null;
        float levelsPerSprite = 51f / holeSprites.Length;
        int index = (int)(GameData.MaxPassedLevel / levelsPerSprite);
        if (index > holeSprites.Length) index = holeSprites.Length;
        return holeSprites[index - 1 < 0 ? 0 : index - 1];
    }
}
