/*
 * Tracks tutorial progress for each guide group. Init loads the group definitions from the
 * Guide/Guide resource and builds one record per group from PlayerPrefs, then works out whether
 * all Normal and all Challenge groups are finished. Scene guide objects register under a group
 * key, and TriggerGuide starts at most one of them. SaveGuideRecord stores a record, recomputes
 * both flags and broadcasts them. Init must run before GetGroup, GetGuideRecord or
 * SaveGuideRecord, because they use the loaded list.
 */
using System;
using System.Collections.Generic;
using static Reg;
using UnityEngine;
using Core.Events;
using DG.Tweening;
using System.Linq;


public static class GuideManager
{
	private static GuideListVO guideListVO;
	private static Dictionary<string, GuideObject> guideDict = new Dictionary<string, GuideObject>();
	private static Dictionary<string, GuideRecord> allGuideRecords = new Dictionary<string, GuideRecord>();
	public static readonly CrossEventDispatcher EventBus = new CrossEventDispatcher();

	public static bool IsAllGuidesCompleted { get; private set; }
	public static bool IsAllChallengeGuidesCompleted { get; private set; }
	public static bool IsInGuideBoost = false;

	public static void Init()
	{
		// A launch that is not the first and has no stored flag treats all guides as done.
		if (UserStrategy.IsFirstLaunch())
		{
			IsAllGuidesCompleted = false;
			IsAllChallengeGuidesCompleted = false;
		}
		else
		{
			if (CPlayerPrefs.HasKey("all_guides_completed_v10"))
			{
				IsAllGuidesCompleted = CPlayerPrefs.GetBool("all_guides_completed_v10");
				IsAllChallengeGuidesCompleted = CPlayerPrefs.GetBool("all_challenge_guides_completed");
			}
			else
			{
				IsAllGuidesCompleted = true;
				IsAllChallengeGuidesCompleted = true;
			}
		}

		guideListVO = Resources.Load<GuideListVO>("Guide/Guide");
		foreach (var group in guideListVO.Groups)
		{
			var record = LoadGuideRecord(group.Key);
			// Groups of a completed type are moved to their end step, so the records agree with
			// the flag.
			if (IsAllGuidesCompleted && StringUtil.IsEqualToIgnoreCase(group.Type, "Normal"))
			{
				record.StepId = group.EndStepId;
			}
			if (IsAllChallengeGuidesCompleted && StringUtil.IsEqualToIgnoreCase(group.Type, "Challenge"))
			{
				record.StepId = group.EndStepId;
			}
			allGuideRecords[group.Key] = record;
		}
		// false suppresses the events during startup, but the flags are still written to prefs.
		CheckAllGuidesCompleted(false);
	}

	private static void CheckAllGuidesCompleted(bool broadcast = true)
	{
		IsAllGuidesCompleted = allGuideRecords.All(x =>
		{
			var group = GetGroup(x.Value.GroupKey);
			// A group passes when its step has reached EndStepId or when it is not the type being
			// checked.
			return x.Value.StepId >= group.EndStepId || group.Type.ToLower() != "normal";
		});

		CPlayerPrefs.SetBool("all_guides_completed_v10", IsAllGuidesCompleted);

		IsAllChallengeGuidesCompleted = allGuideRecords.All(x =>
		{
			var group = GetGroup(x.Value.GroupKey);
			return x.Value.StepId >= group.EndStepId || group.Type.ToLower() != "challenge";
		});

		CPlayerPrefs.SetBool("all_challenge_guides_completed", IsAllChallengeGuidesCompleted);

		if (broadcast)
		{
			EventDispatcher.DispatchEvent(AppEventType.AllGuidesCompleted, IsAllGuidesCompleted);
			EventDispatcher.DispatchEvent(AppEventType.AllChallengeGuidesCompleted, IsAllChallengeGuidesCompleted);
		}
	}

	/// <summary>
	/// Registering the same key again replaces the earlier object.
	/// </summary>
	public static void Resigter(string groupKey, GuideObject guideObject)
	{
		guideDict[groupKey] = guideObject;
	}

	public static GuideObject Get(string groupKey)
	{
		if (!guideDict.ContainsKey(groupKey))
		{
			return null;
		}

		return guideDict[groupKey];
	}

	public static void Clear()
	{
		guideDict.Clear();
	}

	/// <summary>
	/// Guides are tried in dictionary order, and the loop stops at the first one that triggers.
	/// </summary>
	public static void TriggerGuide()
	{
		foreach (var item in guideDict)
		{
			if (null != item.Value && item.Value.TryTriggerSelf())
			{
				return;
			}
		}
	}

	public static GuideGroupVO GetGroup(string groupKey)
	{
		// Linear search; returns null when no group has this key.
		return guideListVO.Groups.Find(x => x.Key == groupKey);
	}

	public static GuideRecord GetGuideRecord(string groupKey)
	{
		if (!allGuideRecords.ContainsKey(groupKey))
		{
			return null;
		}
		return allGuideRecords[groupKey];
	}

	private static GuideRecord LoadGuideRecord(string groupKey)
	{
		var recordJsonString = CPlayerPrefs.GetString("guide_" + groupKey);
		var record = JsonUtility.FromJson<GuideRecord>(recordJsonString);
		var groupVo = GetGroup(groupKey);
		// With no saved record, progress starts at the group's first step, so every group needs at
		// least one step.
		if (record == null)
		{
			record = new GuideRecord
			{
				GroupKey = groupKey,
					StepId = groupVo.Steps[0].Id
			};
		}
		else
		{
			// A saved record resumes at its step's ResetId, capped at EndStepId. Example: ResetId
			// 3 with EndStepId 10 resumes at 3, and ResetId 12 resumes at 10.
			var stepVo = groupVo.GetStep(record.StepId);
			if (stepVo.ResetId > groupVo.EndStepId)
			{
				record.StepId = groupVo.EndStepId;
			}
			else
			{
				record.StepId = stepVo.ResetId;
			}
		}
		return record;
	}

	/// <summary>
	/// With autoSave false, the record and the recomputed flags are written but not flushed until a
	/// later CPlayerPrefs.Save.
	/// </summary>
	public static void SaveGuideRecord(string groupKey, GuideRecord record, bool autoSave = true)
	{
		var jsonStr = JsonUtility.ToJson(record);
		CPlayerPrefs.SetString("guide_" + groupKey, jsonStr);
		// The flags are recomputed from the cached records, so they reflect this change only if
		// record is the instance held in allGuideRecords.
		CheckAllGuidesCompleted();
		if (autoSave)
		{
			CPlayerPrefs.Save();
		}
	}
}

/// <summary>
/// Stored as JSON under "guide_" plus GroupKey.
/// </summary>
[Serializable]
public class GuideRecord
{
	public string GroupKey;
	public int StepId;
}
