/*
 * Holds the runtime state of one crossword level as a grid of letter cells with NumY rows and NumX
 * columns, indexed [y, x]. CreateWith builds the grid from level data by walking every answer one
 * cell at a time, and GetAnswer repeats that walk for a single word to return the cells it covers.
 * IsAllShown reports completion by scanning the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CrossChallenge
{
	[Serializable]
	public class LevelProgressInfo
	{
		public int Order;
		public string Letters;
		public int NumX;
		public int NumY;

		/// <summary>
		/// Cells not covered by any answer stay null.
		/// </summary>
		public AnswerLetterInfo[,] LetterInfos;

		public bool CheckValidity()
		{
			return true;
		}
		
		public bool IsAllShown()
		{
			var array = LetterInfos;
			int upperBound = array.GetUpperBound(0);
			int upperBound2 = array.GetUpperBound(1);
			for (int i = array.GetLowerBound(0); i <= upperBound; i++)
			{
				for (int j = array.GetLowerBound(1); j <= upperBound2; j++)
				{
					AnswerLetterInfo info = array[i, j];
					// Null cells are skipped, so only real letters count; a grid without letters
					// counts as all shown.
					if (info != null && !info.IsShown)
						return false;
				}
			}
			return true;
		}
		
		public List<AnswerLetterInfo> GetAnswer(string word)
		{
			var levelVo = CrossGameData.GetLevelInfoByOrder(Order);
			AnswerVO answer = levelVo.AnswerInfos.Find(x => AnswerVO.Equals(x.Word, word));
			// A word that is not an answer of this level yields null, not an empty list.
			if (answer == null)
				return null;

			var infos = new List<AnswerLetterInfo>();
			int dx = 0, dy = 0;
			// Any direction other than Horizontal steps down the rows.
			if (Direction.Horizontal == answer.Direction)
				dx = 1;
			else
				dy = 1;

			for (int i = 0; i < answer.Word.Length; i++)
			{
				// Example: a vertical answer at PosX 2, PosY 1 of length 3 gives cells [1,2],
				// [2,2] and [3,2].
				int x = answer.PosX + i * dx;
				int y = answer.PosY + i * dy;
				infos.Add(LetterInfos[y, x]);
			}
			return infos;
		}

		public static LevelProgressInfo CreateWith(int order, LevelInfo levelVo)
		{
			var info = new LevelProgressInfo
			{
				Order = order,
				Letters = levelVo.Letters,
				NumX = levelVo.NumX,
				NumY = levelVo.NumY,
				LetterInfos = new AnswerLetterInfo[levelVo.NumY, levelVo.NumX]
			};

			foreach (var answer in levelVo.AnswerInfos)
			{
				int dx = 0, dy = 0;
				if (Direction.Horizontal == answer.Direction)
					dx = 1;
				else
					dy = 1;

				char[] chars = answer.Word.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					int x = answer.PosX + i * dx;
					int y = answer.PosY + i * dy;
					// Where answers cross, the first one to reach a cell creates it and later ones
					// reuse it, so both words share one IsShown flag.
					if (info.LetterInfos[y, x] == null)
						info.LetterInfos[y, x] = new AnswerLetterInfo(x, y, chars[i]);
				}
			}
			return info;
		}
	}
	
	[Serializable]
	public class AnswerLetterInfo
	{
		public char LetterChar;
		public char Letter
		{
			get { return LetterChar; }
		}
		public bool IsShown;

		public BonusType BonusType;

		public void SetBonusType(int value)
		{
			// 1 maps to Letter, 2 to Star and any other value to None.
			switch (value)
			{
				case 1:
					BonusType = BonusType.Letter;
					return;
				case 2:
					BonusType = BonusType.Star;
					return;
				default:
					BonusType = BonusType.None;
					return;
			}
		}
		
		public int X;
		public int Y;

		public AnswerLetterInfo(int x, int y, char letter, BonusType type = BonusType.None)
		{
			X = x;
			Y = y;
			LetterChar = letter;
			BonusType = type;
		}
	}
}
