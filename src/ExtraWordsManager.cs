/*
 * Records the extra words the player finds on each level in extwordpgr.dat through CacheUtil and
 * pays them out in batches. Init loads or creates the record set, and AddExtraWord appends a
 * record and saves. ReceiveExtraWords marks a batch rewarded and raises rewardedCount, which grows
 * both the batch size and the bonus.
 */
using System;
using System.Collections.Generic;

public class ExtraWordsManager
{
	public static ExtraWordsProgressInfo extraWordProgressInfo;

	public static void Init()
	{
        ExtraWordsManager.extraWordProgressInfo = CacheUtil.Load<ExtraWordsProgressInfo>("extwordpgr.dat");
        if (ExtraWordsManager.extraWordProgressInfo == null)
        {
            ExtraWordsManager.extraWordProgressInfo = new ExtraWordsProgressInfo();
			if (ExtraWordsManager.extraWordProgressInfo.extraWordRecords == null)
			{
				ExtraWordsManager.extraWordProgressInfo.extraWordRecords = new List<ExtraWordRecord>();
			}
        }
	}

	public static List<string> GetUnleashedExtraWords(int level)
	{
        return ExtraWordsManager.extraWordProgressInfo.extraWordRecords.FindAll((ExtraWordRecord x) => x.level == level).ConvertAll<string>((ExtraWordRecord x) => x.word);
	}

	public static void AddExtraWord(string word, int level)
	{
        // Duplicates are judged per level with exact, case-sensitive equality, while
        // IsAlreadyFound ignores both level and case.
        if (ExtraWordsManager.extraWordProgressInfo.extraWordRecords.Exists((ExtraWordRecord x) => x.level == level && object.Equals(x.word, word)))
        {
            return;
        }
        ExtraWordRecord extraWordRecord = new ExtraWordRecord();
        extraWordRecord.level = level;
        extraWordRecord.word = word;
        extraWordRecord.rewarded = false;
        ExtraWordsManager.extraWordProgressInfo.extraWordRecords.Add(extraWordRecord);
        ExtraWordsManager.SaveExtraWords();
	}

	public static bool IsAlreadyFound(string word)
	{
		return ExtraWordsManager.extraWordProgressInfo.extraWordRecords.Exists((ExtraWordRecord x) => StringUtil.IsEqualToIgnoreCase(x.word, word));
	}

	public static bool ReceiveExtraWords(int count)
	{
		List<ExtraWordRecord> unrewardedRecords = ExtraWordsManager.extraWordProgressInfo.extraWordRecords.FindAll((ExtraWordRecord x) => !x.rewarded);

		if (unrewardedRecords.Count >= count)
		{
			// Marks the earliest unrewarded records in list order. rewardedCount rises by one per
			// claim, not per word.
			for (int i = 0; i < count; i++)
			{
				unrewardedRecords[i].rewarded = true;
			}
			ExtraWordsManager.extraWordProgressInfo.rewardedCount++;
			ExtraWordsManager.SaveExtraWords();
			return true;
		}
		return false;
	}

	private static void SaveExtraWords()
	{
		// A save exception is discarded, so the in-memory records stay changed even when the file
		// is not written.
		try
		{
            CacheUtil.Save<ExtraWordsProgressInfo>(ExtraWordsManager.extraWordProgressInfo, "extwordpgr.dat");
		}
		catch (Exception)
		{
		}
	}

	public static int GetAllUnRewardedExtraWordsCount()
	{
		return ExtraWordsManager.extraWordProgressInfo.extraWordRecords.FindAll((ExtraWordRecord x) => !x.rewarded).Count;
	}

	public static int GetCanRewardCount()
	{
		// After two claims, a batch needs 10 + 5·2 = 20 words and pays 25 + 10·2 = 45.
		return 10 + 5 * ExtraWordsManager.extraWordProgressInfo.rewardedCount;
	}

	public static int GetExtraWordBonus()
	{
		return 25 + 10 * ExtraWordsManager.extraWordProgressInfo.rewardedCount;
	}
}
