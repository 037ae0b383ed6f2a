/*
 * Holds the game's static level state: the level, chapter and word assets, the current and highest
 * passed level kept in CPlayerPrefs, and the LevelProgressInfo for the level in play. Init must
 * run first, and its order matters. LoadChapters ends in TryUpdateProgress, which needs the level
 * lists, the supply letters and the loaded progress already in place. Winning raises
 * MaxPassedLevel, moves CurrentLevel forward, then regenerates and saves progress; side-story
 * levels follow a parallel path with their own cache file. Chapter ranges map a level order to a
 * level id, which is then looked up in the normal or hard level list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameData
{

	public static LevelProgressInfo LevelProgressInfo { get; set; }
	public static LevelProgressInfo SideStoryLevelProgressInfo { get; set; }
	public static int ESAPE_LEVEL = 1100;

	/// <summary>
	/// Key is the length of the words, value is the word list.
	/// </summary>
	public static Dictionary<int, WordListVO> wordListDict = new Dictionary<int, WordListVO>();

	private static GameVO gameVO;

	private static GameLevelVOList levelVoList;

	private static GameLevelVOList hardLevelVoList;

	public static List<ChapterInfo> ChapterInfos = new List<ChapterInfo>();


	private static int mCurrentLevel;
	private static int mSideStoryCurrentLevel;

	/// <summary>
	/// Level that user reached.
	/// </summary>
	private static int mMaxPassedLevel;

	public static List<SupplyLetter> SupplyLetters = new List<SupplyLetter>();

	#region Data

	public static int CurrentLevel
	{
		get { return mCurrentLevel; }
		set { mCurrentLevel = value; }
	}

	public static int MaxPassedLevel
	{
		get { return mMaxPassedLevel; }
		set { mMaxPassedLevel = value; }
	}

	public static int SideStoryCurrentLevel
	{
		get { return mSideStoryCurrentLevel; }
		set { mSideStoryCurrentLevel = value; }
	}
	
	public static bool IsEscaped
	{
		get { return CPlayerPrefs.GetBool("pref_key_escaped", false); }
	}
	#endregion

	public static void Init()
	{
		levelVoList = Resources.Load<GameLevelVOList>("Levels/GameLevels");
		hardLevelVoList = Resources.Load<GameLevelVOList>("Levels/HardGameLevels");
		mMaxPassedLevel = CPlayerPrefs.GetInt("max_passed_level", 0);
		// A missing current level defaults to the one after the highest passed level; for example,
		// a maximum of 12 gives 13.
		mCurrentLevel = CPlayerPrefs.GetInt("current_level", mMaxPassedLevel + 1);
		mSideStoryCurrentLevel = CPlayerPrefs.GetInt("side_story_current_level", 1);
		LoadWordDictionary();
		LoadSupplyLetter();
		LoadProgress();
		CrossChallenge.CrossGameData.Init();
		LoadChapters();
		IapStrategy.ArrivalDoor();
	}

	private static void TryUpdateProgress()
	{
		// Progress is regenerated when none exists, when it belongs to another level, when its
		// letters can no longer spell the answer, or when the answer is already among the user's
		// words. Otherwise the saved board is kept.
		if (LevelProgressInfo == null
			|| mCurrentLevel != LevelProgressInfo.LevelOrder
			|| !LevelProgressInfo.LettersContainAnswer()
			|| LevelProgressInfo.IncludeCorrectAnswer())
		{
			LevelProgressInfo = LevelProgressInfo.GenerateInfo(mCurrentLevel);
			SaveProgress();
		}
	}

	private static void LoadChapters()
	{
		gameVO = Resources.Load<GameVO>("Levels/GameChapters");
		ChapterInfos.Clear();
		var chapters = gameVO.Chapters;
		if (chapters != null)
		{
			foreach (var chapter in chapters)
			{
				ChapterInfos.Add(new ChapterInfo(chapter));
			}
		}
		// This runs after ChapterInfos is filled, because generating a board maps the level order
		// through the chapters.
		TryUpdateProgress();
	}

	private static void LoadWordDictionary()
	{
		for (int i = 3; i <= 10; i++)
		{
			WordListVO wordListVO = Resources.Load<WordListVO>(string.Format("Levels/words_{0}", i));
			if (null != wordListVO)
			{
				wordListDict[i] = wordListVO;
			}
		}
	}

	/// <summary>
	/// The list is looked up by the word's length, so lengths outside 3 to 10, or lengths without
	/// an asset, give false.
	/// </summary>
	public static bool ContainsWord(string word)
	{
		int wordLen = word.Length;
		return wordListDict.ContainsKey(wordLen) && wordListDict[wordLen].Words.Contains(word);
	}

	public static void Win(int level)
	{
		// MaxPassedLevel only grows. Replaying an earlier level still advances CurrentLevel
		// through GotoNext but leaves the maximum and its event alone.
		if (level > MaxPassedLevel)
		{
			MaxPassedLevel = level;
			CPlayerPrefs.SetInt("max_passed_level", MaxPassedLevel);
			Reg.EventDispatcher.DispatchEvent(AppEventType.MaxPassedLevelChanged, MaxPassedLevel);
		}
		Debug.Log(MaxPassedLevel);
		Reg.expConsumedDiamon = false;
		GotoNext();
	}

	public static void SetCurrentLevel(int level)
	{
		mCurrentLevel = level;
		// Unlike Win, this always sets the maximum to level - 1, so it can lower it; for example,
		// SetCurrentLevel(5) makes MaxPassedLevel 4.
		mMaxPassedLevel = mCurrentLevel - 1;
		CPlayerPrefs.SetInt("max_passed_level", MaxPassedLevel);
		CPlayerPrefs.SetInt("current_level", mCurrentLevel);
		CPlayerPrefs.Save();
	}

	public static void SetSideStoryLevel(int level)
	{
		mSideStoryCurrentLevel = level;
		CPlayerPrefs.SetInt("side_story_current_level", level);
		CPlayerPrefs.Save();
	}

	private static void GotoNext()
	{
		int levelOrder = CurrentLevel + 1;
		// On the last level CurrentLevel stays put, but progress is still regenerated, giving a
		// fresh board for the same level.
		if (levelOrder <= gameVO.NumberOfLevels)
		{
			CurrentLevel = levelOrder;
			CPlayerPrefs.SetInt("current_level", levelOrder);
			CPlayerPrefs.Save();
		}
		LevelProgressInfo = LevelProgressInfo.GenerateInfo(mCurrentLevel);
		SaveProgress();
	}

	public static void SaveProgress()
	{
		CacheUtil.Save(LevelProgressInfo, "lvlpgr.dat");
	}

	public static void LoadProgress()
	{
		// The flag defaults to true, so on the first run it is set to false and no file is loaded.
		// LevelProgressInfo then stays null, and TryUpdateProgress later generates a new one.
		if (CPlayerPrefs.GetBool("is_clear_progress_v3", true))
		{
			CPlayerPrefs.SetBool("is_clear_progress_v3", false);
			return;
		}
		LevelProgressInfo = CacheUtil.Load<LevelProgressInfo>("lvlpgr.dat");
	}

	public static LevelVO GetLevelInfoByOrder(int levelOrder)
	{
		ChapterInfo currentChapterInfo = GetChapterByLevel(levelOrder);
		if (currentChapterInfo != null)
		{
			// Chapters list level ids by position; for example, a chapter starting at 21 maps
			// order 23 to levels[2].
			return GameData.GetLevelInfoById(currentChapterInfo.levels[levelOrder - currentChapterInfo.startLevel]);
		}

		return null;
	}

	public static LevelVO GetLevelInfoById(int levelId)
	{
		// Ids below 103 come from the hard list while TestHelper.IsHardLevel() is true; all other
		// lookups use the normal list.
		if (TestHelper.IsHardLevel() && levelId < 103)
		{
			return hardLevelVoList.Levels.Find(delegate (LevelVO x)
			{
				return x.Id == levelId;
			});
		}
		return levelVoList.Levels.Find(delegate (LevelVO x)
		{
			return x.Id == levelId;
		});
	}

	public static ChapterInfo GetChapterByLevel(int levelOrder)
	{
		foreach (ChapterInfo chapterInfo in ChapterInfos)
		{
			// Ranges are inclusive and the first matching chapter wins; if nothing matches, the
			// result is null.
			if (levelOrder >= chapterInfo.startLevel && levelOrder <= chapterInfo.endLevel)
			{
				return chapterInfo;
			}
		}

		return null;
	}

	private static void LoadSupplyLetter()
	{
		SupplyLetters.Clear();
		// Each element of the config's data array becomes one SupplyLetter, in file order.
		string supplyText = Resources.Load<TextAsset>("Configs/letters_appear").text;
		var json = SimpleJSON.JSON.Parse(supplyText);
		var dataArray = json["data"].AsArray;
		foreach (SimpleJSON.JSONNode jsonNode in dataArray)
		{
			SupplyLetter supplyLetter = SupplyLetter.ParseInfo(jsonNode);
			if (supplyLetter != null)
			{
				SupplyLetters.Add(supplyLetter);
			}
		}
	}

	/// <summary>
	/// Get the supply letter follow the chance filed from the config file.
	/// </summary>
	public static string GetSupplyLetter(string except)
	{
		// This is a weighted pick. Letters whose upper-case form appears in except are dropped,
		// and the rest share totalChance. Example: B with weight 3 and C with weight 1 give a
		// total of 4; a roll of 3.5 passes B (3.5 - 3 = 0.5) and lands on C. If every letter is
		// excluded, the result is an empty string.
		float totalChance = 0f;
		List<SupplyLetter> supplyLetters = new List<SupplyLetter>();
		foreach (SupplyLetter supplyLetter in SupplyLetters)
		{
			if (!except.Contains(supplyLetter.letter.ToUpper()))
			{
				totalChance += supplyLetter.chance;
				supplyLetters.Add(supplyLetter);
			}
		}

		var letter = string.Empty;
		var point = UnityEngine.Random.Range(0f, totalChance);
		foreach (SupplyLetter supplyLetter in supplyLetters)
		{
			if (point < supplyLetter.chance)
			{
				letter = supplyLetter.letter.ToUpper();
				break;
			}
			point -= supplyLetter.chance;
		}

		return letter;
	}

	public static string GetLevelName(int order)
	{
		var vo = GetLevelInfoByOrder(order);

		// Example: order 23 whose level id is 105 gives L0023_0105; an unknown order uses id 0.
		return string.Format("L{0:D4}_{1:D4}", order, vo == null ? 0 : vo.Id);
	}

	public static bool TryGotoLevel(int levelOrder)
	{
		// Players can go at most one level past their highest passed level and never past the
		// last; for example, a MaxPassedLevel of 10 allows 11.
		int maxLevel = Mathf.Min(gameVO.NumberOfLevels, MaxPassedLevel + 1);
		if (levelOrder > maxLevel) return false;
		CurrentLevel = levelOrder;
		CPlayerPrefs.SetInt("current_level", CurrentLevel);
		TryUpdateProgress();
		return true;
	}

	public static int GetLevelsCount()
	{
		return gameVO.NumberOfLevels;
	}

	public static bool IsLastLevel(int order)
	{
		return order >= gameVO.NumberOfLevels;
	}

	public static void InitSdeStory()
	{
		// Side-story levels use their own cache file, and a new board is generated only when none
		// is loaded.
		SideStoryLevelProgressInfo = CacheUtil.Load<LevelProgressInfo>("sidelvlpgr.dat");
		if (SideStoryLevelProgressInfo == null)
		{
			TryUpdateSideStoryProgress();
		}
	}

	private static void TryUpdateSideStoryProgress()
	{
		// Side-story boards are looked up directly by level id rather than through chapters.
		SideStoryLevelProgressInfo = LevelProgressInfo.GenerateSideStoryInfo(mSideStoryCurrentLevel + 20000);
		SaveSideProgress();
	}

	public static void SaveSideProgress()
	{
		CacheUtil.Save(SideStoryLevelProgressInfo, "sidelvlpgr.dat");
	}

	public static void SideStoryWin(int levelOrder)
	{
		int nextOrder = levelOrder + 1;
		// The side-story level stops advancing after 6, so winning the last one regenerates the
		// same level.
		if (nextOrder <= 6)
		{
			SideStoryCurrentLevel = nextOrder;
			CPlayerPrefs.SetInt("side_story_current_level", nextOrder);
			CPlayerPrefs.Save();
		}
		SideStoryLevelProgressInfo = LevelProgressInfo.GenerateSideStoryInfo(SideStoryCurrentLevel + 20000);
		SaveSideProgress();
	}


	public static int GetLandCount(DateTime currentDateTime, DateTime lastDateTime)
	{
		// A span of 1 returns the stored count (default 1). A longer gap returns 1 without saving
		// it, and 0 or less returns 0.
		var landCount = CPlayerPrefs.GetInt("landing_reward_count", 1);
		var span = TimeSpace(currentDateTime, lastDateTime);
		if (span == 1)
		{
			return landCount;
		}
		else if (span > 1)
		{
			landCount = 1;
			return landCount;

		}
		else
		{
			return 0;
		}
	}

	public static long TimeSpace(DateTime currentTime, DateTime lastTime)
	{
		return TimeUtil.CalculateDays(currentTime,lastTime);
	}

	public static ChapterInfo GetChapterByIndex(int index)
	{
		// Out-of-range indices give null instead of throwing.
		int count = ChapterInfos.Count;
		if (index < 0 || index >= count)
		{
			return null;
		}
		return ChapterInfos[index];
	}

	public static int GetChapterCount()
	{
		return ChapterInfos.Count;
	}

}
