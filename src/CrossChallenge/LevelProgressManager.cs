/*
 * Keeps the cross challenge's current level, its highest passed level and the current level's grid
 * progress in static fields, mirrored to CPlayerPrefs under keys with the crossch_ prefix. Init
 * reads the two level numbers and drops any progress, and LoadProgresses then parses the saved
 * grid JSON. GetProgressInfo compares that progress with CrossGameData's level info and replaces
 * it when it does not match. SaveProgress writes the grid back with one entry per cell that holds
 * a letter.
 */
using SimpleJSON;

namespace CrossChallenge
{
	/// <summary>
	/// 横纵关卡的进度：当前关卡、最大通过关卡、当前关卡的格子显示状态
	/// </summary>
	public static class LevelProgressManager
	{
		static int currentLevel;
		static int maxPassedLevel;
		static LevelProgressInfo progressInfo;

		public static void Init ()
		{
			maxPassedLevel = CPlayerPrefs.GetInt (GetMaxPassedLevelPrefKey (), 0);
			// With no saved current level, play starts at the level after the highest passed one,
			// for example level 1 when nothing has been passed yet (0 + 1).
			currentLevel = CPlayerPrefs.GetInt (GetCurrentLevelPrefKey (), maxPassedLevel + 1);
			progressInfo = null;
		}

		public static void LoadProgresses ()
		{
			var text = CPlayerPrefs.GetString (GetProgressPrefKey ());
			// Until this runs, progressInfo stays null after Init, so GetProgressInfo builds fresh
			// progress. An unusable saved shape also yields null and leads to the same result.
			progressInfo = string.IsNullOrEmpty (text) ? null : ParseProgress (JSON.Parse (text));
		}

		public static int GetMaxPassedLevel ()
		{
			return maxPassedLevel;
		}

		public static void SetMaxPassedLevel (int level, bool save)
		{
			maxPassedLevel = level;
			// The value is always set; the save flag only decides whether CPlayerPrefs.Save
			// flushes it now, so several updates can be written with one flush.
			CPlayerPrefs.SetInt (GetMaxPassedLevelPrefKey (), maxPassedLevel);
			if (save)
			{
				CPlayerPrefs.Save ();
			}
		}

		public static int GetCurrentLevel ()
		{
			return currentLevel;
		}

		public static void SetCurrentLevel (int level)
		{
			SetCurrentLevel (level, true);
		}

		public static void SetCurrentLevel (int level, bool save)
		{
			//关卡从1开始
			currentLevel = level < 1 ? 1 : level;
			CPlayerPrefs.SetInt (GetCurrentLevelPrefKey (), currentLevel);
			if (save)
			{
				CPlayerPrefs.Save ();
			}
		}

		/// <summary>
		/// 进度不是当前关卡的（或与关卡数据不符）时，生成当前关卡的新进度；
		/// 格子已全部显示却没记录通关（通关动画结束前离开）时，本关重新开始
		/// </summary>
		public static void TryUpdateProgress ()
		{
			var levelInfo = CrossGameData.GetLevelInfoByOrder (currentLevel);
			if (progressInfo == null
			    || progressInfo.Order != currentLevel
			    || progressInfo.Letters != levelInfo.Letters
			    || progressInfo.NumX != levelInfo.NumX
			    || progressInfo.NumY != levelInfo.NumY
			    || !progressInfo.CheckValidity ()
			    || progressInfo.IsAllShown ())
			{
				progressInfo = LevelProgressInfo.CreateWith (currentLevel, levelInfo);
				// The fresh progress is written straight away, so a restart loads this grid and
				// not the stale one.
				SaveProgress ();
			}
		}

		public static LevelProgressInfo GetProgressInfo ()
		{
			TryUpdateProgress ();
			return progressInfo;
		}

		public static void SaveProgress ()
		{
			if (progressInfo == null)
			{
				return;
			}
			CPlayerPrefs.SetString (GetProgressPrefKey (), ToJson (progressInfo).ToString ());
			CPlayerPrefs.Save ();
		}

		static JSONNode ToJson (LevelProgressInfo info)
		{
			var json = new JSONObject ();
			json.Add ("order", info.Order);
			json.Add ("letters", info.Letters);
			json.Add ("numX", info.NumX);
			json.Add ("numY", info.NumY);
			var cells = new JSONArray ();
			// Grid slots without a letter are null in LetterInfos and are left out here;
			// ParseProgress leaves them null again.
			foreach (var letterInfo in info.LetterInfos)
			{
				if (letterInfo == null)
				{
					continue;
				}
				var cell = new JSONObject ();
				cell.Add ("x", letterInfo.X);
				cell.Add ("y", letterInfo.Y);
				// The letter is stored as a one-character string, and ParseProgress takes back its
				// first character.
				cell.Add ("letter", letterInfo.Letter.ToString ());
				cell.Add ("shown", letterInfo.IsShown);
				cell.Add ("bonus", (int) letterInfo.BonusType);
				cells.Add (cell);
			}
			json.Add ("cells", cells);
			return json;
		}

		static LevelProgressInfo ParseProgress (JSONNode json)
		{
			if (json == null || json["cells"] == null)
			{
				return null;
			}
			var info = new LevelProgressInfo
			{
				Order = json["order"].AsInt,
				Letters = json["letters"].Value,
				NumX = json["numX"].AsInt,
				NumY = json["numY"].AsInt,
			};
			if (info.NumX < 1 || info.NumY < 1)
			{
				return null;
			}
			// The array is indexed [y, x], so rows follow NumY and columns follow NumX.
			info.LetterInfos = new AnswerLetterInfo[info.NumY, info.NumX];
			foreach (var cell in json["cells"].AsArray)
			{
				int x = cell["x"].AsInt;
				int y = cell["y"].AsInt;
				var letter = cell["letter"].Value;
				if (x < 0 || x >= info.NumX || y < 0 || y >= info.NumY || string.IsNullOrEmpty (letter))
				{
					// A single cell that is out of range or has no letter discards the whole saved
					// progress, and TryUpdateProgress then builds a new one.
					return null;
				}
				info.LetterInfos[y, x] = new AnswerLetterInfo (x, y, letter[0], (BonusType) cell["bonus"].AsInt)
				{
					IsShown = cell["shown"].AsBool
				};
			}
			return info;
		}

		static string GetCurrentLevelPrefKey ()
		{
			return string.Format ("crossch_{0}", "current_level");
		}

		static string GetMaxPassedLevelPrefKey ()
		{
			return string.Format ("crossch_{0}", "max_passed_level");
		}

		static string GetProgressPrefKey ()
		{
			return string.Format ("crossch_{0}", "level_progress");
		}
	}
}
