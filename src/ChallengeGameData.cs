/*
 * Tracks the daily challenge position, a day and a level within it, in player prefs and in a
 * cached progress object. Init must run first: it loads the level list, reads and clamps the saved
 * day, then loads the cached progress or creates it. OnWin advances the position and regenerates
 * and saves that progress. ChallengeLevelProgressInfo pairs a day and level order with generated
 * level progress.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;


public static class ChallengeGameData {

	public static ChallengeLevelProgressInfo LevelProgressInfo { get; set; }

	private static ChallengeVOList challengeVoList;
	private static int mCurrentDay;
	private static int mCurrentLevel;

	public static int CurrentDay {
		get {
			return mCurrentDay;
		}
	}

	public static int CurrentLevel {
		get {
			return mCurrentLevel;
		}
	}

	public static void Init() {
		challengeVoList = Resources.Load<ChallengeVOList>("Levels/ChallengeLevels");
		//Load Current Progress
		mCurrentDay = CPlayerPrefs.GetInt("challenge_current_day", 1);
		mCurrentLevel = CPlayerPrefs.GetInt("challenge_current_level", 1);

		// A saved day past the list is clamped, so saved day 12 with 10 days becomes 10; the level
		// is not clamped.
		if (mCurrentDay > challengeVoList.NumDays) {
			mCurrentDay = challengeVoList.NumDays;
		}

		LoadProgress();
		TryUpdateProgress();
	}

	public static bool ContinueToPlay() {
		var lastChallengePlayTime = CPlayerPrefs.GetDateTime("last_challenge_time", DateTime.MinValue);
		// Unset play time defaults to DateTime.MinValue, and the result is whether
		// GameData.TimeSpace reports a positive span from then to now.
		return GameData.TimeSpace(DateTime.Now, lastChallengePlayTime) > 0;
	}
	
	public static void OnWin(int day, int level) {
	    // Each day has levels 1 to 3: winning level 2 moves to 3, and winning level 3 of day 4
	    // moves to day 5 level 1. Winning level 3 of the last day returns without regenerating or
	    // saving progress.
	    if (level < 3) {
	        mCurrentLevel = level + 1;
	        CPlayerPrefs.SetInt("challenge_current_level", mCurrentLevel);
	        CPlayerPrefs.Save();
	    } else {
	        if (day + 1 <= challengeVoList.NumDays) {
	            mCurrentLevel = 1;
	            mCurrentDay = day + 1;
	            CPlayerPrefs.SetInt("challenge_current_level", mCurrentLevel);
	            CPlayerPrefs.SetInt("challenge_current_day", mCurrentDay);
	            CPlayerPrefs.Save();
	        } else {
	            return;
	        }
	    }
		LevelProgressInfo = ChallengeLevelProgressInfo.GenerateInfo(mCurrentDay, mCurrentLevel);
		SaveProgress();
	}

	public static LevelVO GetLevelInfoByOrder(int day, int level) {
		var dayVo = challengeVoList.Days.Find(x => x.day == day);
		if (dayVo != null) {
			var levelVo = dayVo.Levels.Find(x => x.Id == level);
			if (levelVo != null) {
				return levelVo;
			}
		}
		return null;
	}

	public static void LoadProgress() {
	    // While this flag reads true, which is its default when unset, the cached file is skipped
	    // and the flag is cleared so later loads read it. LevelProgressInfo then stays as it was,
	    // and when it is null TryUpdateProgress regenerates it.
	    if(CPlayerPrefs.GetBool("is_clear_progress_v3", true)) {
            CPlayerPrefs.SetBool("is_clear_progress_v3", false);
            return;
        }
		LevelProgressInfo = CacheUtil.Load<ChallengeLevelProgressInfo>("cglvlpgr.dat"); 
	}

	public static void SaveProgress() {
		CacheUtil.Save(LevelProgressInfo, "cglvlpgr.dat");
	}

	private static void TryUpdateProgress() {
		if (LevelProgressInfo == null) {
			LevelProgressInfo = ChallengeLevelProgressInfo.GenerateInfo(mCurrentDay, mCurrentLevel);
			SaveProgress();
		}
	}

	public static bool ShouldShowGuide() {
		return CurrentDay == 1 && CurrentLevel == 1;
	}

	public static int GetMinSubmitNum() {
		return 3;
	}
}

[Serializable]
public class ChallengeLevelProgressInfo {
	public int Day;
	public int LevelOrder;
	public LevelProgressInfo LevelProgressInfo;

	public ChallengeLevelProgressInfo(int day, int levelOrder, LevelProgressInfo levelProgressInfo) {
		Day = day;
		LevelOrder = levelOrder;
		LevelProgressInfo = levelProgressInfo;
	}

	public static ChallengeLevelProgressInfo GenerateInfo(int day, int levelOrder) {
		var levelInfo = global::LevelProgressInfo.GenerateChallengeInfo(day, levelOrder);
		return new ChallengeLevelProgressInfo(day, levelOrder, levelInfo);
	}
}
