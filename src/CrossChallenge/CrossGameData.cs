/*
 * Loads the level map from Resources, turns a level order into level data, and answers progress
 * and preference queries for the cross challenge. Init must run first: it initializes the progress
 * manager, builds the chapter table, then loads saved progress. Orders past the last level wrap
 * round the chapter table. Each chapter's level file is parsed only when one of its levels is
 * first requested, and the result is then cached by order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using SimpleJSON;
using Core.Extensions;

namespace CrossChallenge
{
	public static class CrossGameData
	{

        public class GameWordDict
        {
            public List<ChapterInfo> ChapterInfos { get; private set; }
            public int LevelCount { get; private set; }

            /// <summary>
            /// Chapters are numbered from 1 and laid back to back. For example, chapters of 10 and
            /// 15 levels cover orders 1–10 and 11–25, giving LevelCount 25.
            /// </summary>
            public GameWordDict()
            {
                ChapterInfos = new List<ChapterInfo>();

                var txtJson = Resources.Load<TextAsset>("CrossLevels/level_map").text;
                var json = JSON.Parse(txtJson);

                int index = 1;
                int startLevelOrder = 1;
                foreach (var chapterJson in json["chapters"].AsArray)
                {
                    var vo = ChapterInfo.CreateWithJson(chapterJson, index++, startLevelOrder);
                    ChapterInfos.Add(vo);
                    startLevelOrder = vo.EndLevel + 1;
                }
                
                LevelCount = startLevelOrder - 1;
            }

            /// <summary>
            /// Keyed by the requested order, not the wrapped one, so each lap past the end fills
            /// its own entries.
            /// </summary>
            Dictionary<int, LevelInfo> LevelDict = new Dictionary<int, LevelInfo>();

            private ChapterInfo GetChapter (int level) {
                return ChapterInfos.Find (x => x.StartLevel <= level && level <= x.EndLevel);
            }

            /// <summary>
            /// With LevelCount 25, level 32 gives loop 1 and mapLevel 7. Chapter 1's file is parsed
            /// and its levels are stored under orders 26–35, so 32 is then found. If the file holds
            /// fewer levels than the chapter claims, the final lookup throws.
            /// </summary>
            public LevelInfo GetLevel (int level)
            {
                int mapLevel = level;
                int loop = (level - 1) / LevelCount;
                if (loop > 0)
                {
                    mapLevel = ((level - 1) % LevelCount) + 1;
                }
                if (!LevelDict.ContainsKey(level))
                {
                    ChapterInfo chapter = GetChapter(mapLevel);
                    var txtJson = Resources.Load<TextAsset>(string.Format("CrossLevels/{0}", chapter.RefTag)).text;
                    var json = JSON.Parse(txtJson);
                    int order = chapter.StartLevel + LevelCount * loop;
                    foreach (var levelJson in json["levels"].AsArray)
                    {
                        // Entries beyond the chapter's level count are ignored.
                        if (order <= chapter.EndLevel + LevelCount * loop)
                        {
                            var vo = LevelInfo.CreateWithJson(levelJson, order);
                            LevelDict[order] = vo;
                            order++;
                        }
                    }
                }
                return LevelDict[level];
            }
        }

		/// <summary>
		/// Null until Init runs, so level lookups before then fail.
		/// </summary>
		static GameWordDict gameWordDict;
		public static void Init ()
		{
            LevelProgressManager.Init ();
            gameWordDict = new GameWordDict();
            LevelProgressManager.LoadProgresses();
        }

		/// <summary>
		/// Int Random.Range excludes the upper bound, so every index is valid; an empty list makes
		/// the indexing throw.
		/// </summary>
		public static string GetGreatWord()
		{
            int size = GameData.SupplyLetters.Count;
            int index = UnityEngine.Random.Range(0, size);
			return GameData.SupplyLetters[index].letter;
		}

		/// <summary>
		/// Only the word list whose key equals the word's length is searched, and the search stops
		/// at the first hit.
		/// </summary>
		public static bool CheckIsExtra (string checkWord)
		{
			var result = false;
			foreach (var pair in GameData.wordListDict)
			{
				var wordList = pair.Value;
				if (pair.Key != checkWord.Length || !wordList.Words.Contains (checkWord))
				{
					continue;
				}
				result = true;
				break;
			}
			return result;
		}

		/// <summary>
		/// Raises the saved maximum only when this level is higher, but always moves the current
		/// level to the next order.
		/// </summary>
		public static void Win (int levelOrder)
		{
			var prevRealMaxPassedLevel = LevelProgressManager.GetMaxPassedLevel();
			if (levelOrder > prevRealMaxPassedLevel)
			{
				prevRealMaxPassedLevel = levelOrder;
				LevelProgressManager.SetMaxPassedLevel (prevRealMaxPassedLevel, false);
			}
			LevelProgressManager.SetCurrentLevel (levelOrder + 1, true);
			LevelProgressManager.TryUpdateProgress ();
		}

        public static LevelInfo GetLevelInfoByOrder(int level)
        {
            return gameWordDict.GetLevel(level);
        }

        public static string GetLevelName(int order)
        {
            var levelInfo = GetLevelInfoByOrder(order);
            // D4 pads to four digits: order 7 with level id 123 gives C0007_0123.
            return string.Format("C{0:D4}_{1:D4}", order, levelInfo == null ? 0 : levelInfo.Id);
        }

        public static int GetLevelsCount()
        {
            return gameWordDict.LevelCount;
        }

        public static bool IsLastLevel()
        {
            return IsLastLevel(LevelProgressManager.GetCurrentLevel());
        }

        /// <summary>
        /// Any order at or beyond the total counts as last, wrapped orders included.
        /// </summary>
        public static bool IsLastLevel(int order)
        {
            return order >= GetLevelsCount();
        }

        public static bool IsGuideLevel (int order) {
            return false;
        }

        /// <summary>
        /// Stored under current_brilliance, defaulting to 0.
        /// </summary>
        public static int GetCurrentBrilliance () {
            return CPlayerPrefs.GetInt("current_brilliance", 0);
        }

        public static void SetBrilliance (int value) {
            CPlayerPrefs.SetInt("current_brilliance", value);
            CPlayerPrefs.Save ();
        }

        public static Color GetColorByLevel (int level) {
            return Color.white;
        }

		/// <summary>
		/// Compares local calendar days. The result is true when the saved time falls on an earlier
		/// day or year, and false for a later year or a later day in the same year. With nothing
		/// saved, the MinValue default makes it true.
		/// </summary>
		public static bool CountinueToPlay()
		{
			var lastCrossChallengeTime = CPlayerPrefs.GetDateTime("last_cross_challenge_time", DateTime.MinValue);
			var timeNow = DateTime.Now;
			if (lastCrossChallengeTime.Year > timeNow.Year)
			{
			    return false;
			}
			if (lastCrossChallengeTime.Year < timeNow.Year)
			{
			    return true;
			}
			return (timeNow.DayOfYear - lastCrossChallengeTime.DayOfYear) >= 1;
		}
	}
}
