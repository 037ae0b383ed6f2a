/*
 * Holds the tool and item definitions from the Objects/GameObjects resource and derives the
 * unlocked ones and a tunnel length from the highest passed level. Init loads the list, computes
 * once and subscribes so UpdateData reruns whenever MaxPassedLevelChanged fires; Dispose removes
 * that listener. The previous/next helpers return the first or last list match, which is the
 * nearest unlock only when the lists are ordered by UnlockLevel.
 */
using System.Collections.Generic;
using static Reg;
using UnityEngine;

public static class ObjectManager
{
	public static ObjectListVO ObjectListVo { get; private set; }
	public static float CurrentTunnelLength { get; private set; }
	public static List<ToolVO> CurrentTools { get; private set; }
	public static List<ItemVO> CurrentItems { get; private set; }

	public static float TotalTunnelLength
	{
		get { return ObjectListVo.TotalTunnelLength; }
	}

	public static void Init()
	{
		ObjectListVo = Resources.Load<ObjectListVO>("Objects/GameObjects");
		UpdateData(GameData.MaxPassedLevel);
		// The handler is given by name as a string, so it must match the method below.
		EventDispatcher.AddEventListener(AppEventType.MaxPassedLevelChanged, "OnMaxPassedLevelChanged", typeof(ObjectManager), true);
	}

	public static void Dispose()
	{
		EventDispatcher.RemoveEventListener(AppEventType.MaxPassedLevelChanged, "OnMaxPassedLevelChanged", typeof(ObjectManager), true);
	}

	private static void OnMaxPassedLevelChanged(AppEvent<int> evt)
	{
		UpdateData(evt.Data);
	}

	private static void UpdateData(int level)
	{
		var tools = GetAllActiveTools();
		// Each unlocked tool adds (next tool's unlock level - its own) × its speed, doubled while
		// level ≤ boost_until_day. Example: tools at level 1 (speed 2) and 5 (speed 3),
		// MaxPassedLevel 8, no boost: (5-1)×2 + (8-5)×3 = 17.
		CurrentTunnelLength = 0;
		// The list is replaced only when the unlocked count changes.
		if (CurrentTools == null || CurrentTools.Count != tools.Count)
		{
			CurrentTools = tools;
		}
		var boostUntilDay = CPlayerPrefs.GetInt("boost_until_day", 0);
		for (var i = 1; i < CurrentTools.Count; i++)
		{
			var availableNum = CurrentTools[i].UnlockLevel - CurrentTools[i - 1].UnlockLevel;
			var speed = CurrentTools[i - 1].Speed;
			var boost = level <= boostUntilDay ? 2 : 1;
			CurrentTunnelLength += availableNum * speed * boost;
		}

		if (CurrentTools.Count > 0)
		{
			var lastToolVo = CurrentTools[CurrentTools.Count - 1];

			// The last tool runs up to GameData.MaxPassedLevel, not up to the level argument.
			CurrentTunnelLength += (GameData.MaxPassedLevel - lastToolVo.UnlockLevel) * lastToolVo.Speed * (level <= boostUntilDay ? 2 : 1);
		}

		var items = GetAllActiveItems();
		if (CurrentItems == null || CurrentItems.Count != items.Count)
		{
			CurrentItems = items;
		}
	}

	/// <summary>
	/// Uses GameData.MaxPassedLevel, not the level passed to UpdateData.
	/// </summary>
	private static List<ToolVO> GetAllActiveTools()
	{
		var availableLevel = GameData.MaxPassedLevel;
		return ObjectListVo.Tools.FindAll(x => x.UnlockLevel <= availableLevel);
	}

	public static ToolVO GetToolVoById(int id)
	{
		return ObjectListVo.Tools.Find(x => x.Id == id);
	}

	public static ToolVO GetNextUnLockTool()
	{
		return ObjectListVo.Tools.Find(x => x.UnlockLevel > GameData.MaxPassedLevel);
	}

	private static List<ItemVO> GetAllActiveItems()
	{
		var availableLevel = GameData.MaxPassedLevel;
		return ObjectListVo.Items.FindAll(x => x.UnlockLevel <= availableLevel);
	}

	public static ItemVO GetItemVoById(int id)
	{
		return ObjectListVo.Items.Find(x => x.Id == id);
	}

	public static ItemVO GetNextUnLockItem()
	{
		// This is the only lookup that checks for a missing list; the others expect Init to have
		// run.
		if (ObjectListVo != null && ObjectListVo.Items != null)
			return ObjectListVo.Items.Find(x => x.UnlockLevel > GameData.MaxPassedLevel);
		return null;
	}

	/// <summary>
	/// Last tool unlocked at or before level, or 0 when there is none.
	/// </summary>
	public static int GetToolId(int level)
	{
		var toolVo = ObjectListVo.Tools.FindLast(x => x.UnlockLevel <= level);
		if (toolVo == null)
		return 0;
		return toolVo.Id;
	}

	public static int GetItemId(int level)
	{
		var itemVo = ObjectListVo.Items.FindLast(x => x.UnlockLevel <= level);
		if (itemVo == null)
		return 0;
		return itemVo.Id;
	}

	/// <summary>
	/// pre is the last tool that unlocks strictly before level, and next is the first one at or
	/// after it; either can be null.
	/// </summary>
	public static void GetRangeToolVos(int level, out ToolVO preToolVo, out ToolVO nextToolVo)
	{
		preToolVo = ObjectListVo.Tools.FindLast(x => x.UnlockLevel < level);
		nextToolVo = ObjectListVo.Tools.Find(x => x.UnlockLevel >= level);
	}

	public static void GetRangeItemVos(int level, out ItemVO preItemVo, out ItemVO nextItemVo)
	{
		preItemVo = ObjectListVo.Items.FindLast(x => x.UnlockLevel < level);
		nextItemVo = ObjectListVo.Items.Find(x => x.UnlockLevel >= level);
	}

	/// <summary>
	/// Chooses the nearer neighbour of item and tool on each side. Example: items at 4 and 9, tools
	/// at 6 and 9, levelOrder 7. pre compares item 4 with tool 6 and takes the tool. next compares
	/// item 9 with tool 9 and, on the tie, also takes the tool.
	/// </summary>
	public static void GetRangeObjects(int levelOrder, out ICollectable preCollectableObject, out ICollectable nextCollectableObject)
	{
		ItemVO preItemVo, nextItemVo;
		GetRangeItemVos(levelOrder, out preItemVo, out nextItemVo);
		ToolVO preToolVO, nextToolVO;
		GetRangeToolVos(levelOrder, out preToolVO, out nextToolVO);

		if (preItemVo != null)
		{
			preCollectableObject = preItemVo;
		}
		else
		{
			preCollectableObject = null;
		}
		if (preCollectableObject == null || (preToolVO != null && preCollectableObject.GetUnlockLevel() < preToolVO.UnlockLevel))
		{
			preCollectableObject = preToolVO;
		}

		if (nextItemVo != null)
		{
			nextCollectableObject = nextItemVo;
		}
		else
		{
			nextCollectableObject = null;
		}
		if (nextCollectableObject == null || (nextToolVO != null && nextCollectableObject.GetUnlockLevel() >= nextToolVO.UnlockLevel))
		{
			nextCollectableObject = nextToolVO;
		}
	}

	public static bool IsUnlockingObjectAtLevel(int level)
	{
		return ObjectListVo.Tools.Exists(x => x.UnlockLevel == level) ||
			ObjectListVo.Items.Exists(x => x.UnlockLevel == level);
	}

	public static bool IsObjectHaveTag(int level)
	{
		// A tool at this level takes precedence, so only its DramaTag is checked even if an item
		// also unlocks here.
		if (ObjectListVo.Tools.Exists(x => x.UnlockLevel == level))
		{
			
				return !string.IsNullOrEmpty(ObjectListVo.Tools.Find(x => x.UnlockLevel == level).DramaTag);
			
		}
		else
		{

			return ObjectListVo.Items.Exists(x => x.UnlockLevel == level) && !string.IsNullOrEmpty(ObjectListVo.Items.Find(x => x.UnlockLevel == level).DramaTag);
		}
	}

	/// <summary>
	/// Adds to the cached length; the next UpdateData recomputes it from zero.
	/// </summary>
	public static void AddTunnelProgress(int num)
	{
		if (num == 0)
		{
			return;
		}
		CurrentTunnelLength += num;
	}
}
