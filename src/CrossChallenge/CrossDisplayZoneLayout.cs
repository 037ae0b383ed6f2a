/*
 * Lays out a crossword-style grid of pooled letter cells inside a parent RectTransform, records
 * which cells each answer word covers, animates the cells in and out with DOTween sequences, and
 * picks cells to reveal as hints. SetParent must run before BuildAnswers, which sizes the cells,
 * fills the grid and builds the word-to-cells map. SetLayout then positions the cells and scales
 * them in, and PlayDisappearAnim moves them out. Both animations share one sequence field that is
 * killed before each new one starts. Recycle returns the cells to the pool and clears the grid.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace CrossChallenge
{
	public class CrossDisplayZoneLayout
	{
		protected class CellInfo
		{
			public List<LetterCell> Cells;
			public int X;
			/// <summary>
			/// 横竖方向
			/// </summary>
			public Direction Direction;
			public int Y;

			/// <summary>
			/// True when the other word's starting column lies within this horizontal word's
			/// columns and this row lies within the other word's rows (rows and columns swap for
			/// vertical). Example: this at X=2,Y=3, length 4 (columns 2–5), other at X=4,Y=1,
			/// length 3 (rows 1–3): 4 is in [2,6) and 3 is in [1,4), so the result is true.
			/// </summary>
			public bool Cross(CellInfo other)
			{
				if (Direction == Direction.Horizontal)
				{
					return other.X >= X && other.X < X + Cells.Count && (Y >= other.Y && Y < other.Y + other.Cells.Count);
				}

				return other.Y >= Y && other.Y < Y + Cells.Count && (X >= other.X && X < other.X + other.Cells.Count);
			}
		}

		public const float MAX_CELL_SIZE = 266f;
		public const float CELL_GAP = 0.06f;
		protected LevelProgressInfo levelprogressInfo;
		protected RectTransform parentTransform;
		private float cellSize;
		private float startFromX;
		private float startFromY;

		private LetterCell[,] wordCells;
		private Dictionary<string, CellInfo> answerCells;
		private Sequence _sequence;

	    private int cellsCount;

		public CrossDisplayZoneLayout(LevelProgressInfo info)
		{
			levelprogressInfo = info;
			wordCells = new LetterCell[levelprogressInfo.NumY, levelprogressInfo.NumX];
			answerCells = new Dictionary<string, CellInfo>();
		}

		public void SetParent(RectTransform transform)
		{
			parentTransform = transform;
		}

		public void BuildAnswers()
		{
		    cellsCount = 0;
			// Fits NumX cells plus NumX-1 gaps of CELL_GAP·cellSize into the width, for example
			// 1000/(5+4·0.06)≈190.8. The height-based size is capped at MAX_CELL_SIZE, and the
			// smaller of the two sizes wins.
			cellSize = parentTransform.rect.width / (levelprogressInfo.NumX + (levelprogressInfo.NumX - 1) * CELL_GAP);
			var height = Mathf.Min(parentTransform.rect.height / (levelprogressInfo.NumY + (levelprogressInfo.NumY - 1) * CELL_GAP), MAX_CELL_SIZE);
			if (height < cellSize)
			{
				cellSize = height;
			}

			// Centres the span of cell centres horizontally. Rows start at startFromY and go
			// downward, because SetLayout subtracts from it.
			startFromX = (parentTransform.rect.width - (1 + CELL_GAP) * cellSize * (levelprogressInfo.NumX - 1)) * 0.5f;
			startFromY = ((1 + CELL_GAP) * cellSize * (levelprogressInfo.NumY - 1) - parentTransform.rect.height) * 0.5f;
			foreach (var letterInfo in levelprogressInfo.LetterInfos)
			{
				if (letterInfo != null)
				{
					// A position listed twice keeps its first cell, so cellsCount counts distinct
					// cells only.
					var cell = wordCells[letterInfo.Y, letterInfo.X];
					if (null == cell)
					{
						cell = MonoUtil.instance.cellPooler.Get();
						cell.SetInfo(letterInfo);
						cell.myRectTransform.SetParent(parentTransform, false);
						var size = new Vector2(cellSize, cellSize);
						cell.SetSize(size);
						cell.canvasGroup.alpha = 1;
						wordCells[letterInfo.Y, letterInfo.X] = cell;
					    cellsCount++;
					}
				}
			}

			// Each answer collects grid cells along its direction, so an entry is null where no
			// letter was placed. Only the first answer for a repeated word is kept.
			foreach (var answer in CrossGameData.GetLevelInfoByOrder(levelprogressInfo.Order).AnswerInfos)
			{
				var cellInfo = new CellInfo
				{
					X = answer.PosX,
					Y = answer.PosY,
					Direction = answer.Direction,
					Cells = new List<LetterCell>()
				};
				int incX = 0, incY = 0;
				if (Direction.Horizontal == answer.Direction)
				{
					incX = 1;
				}
				else
				{
					incY = 1;
				}

				var len = answer.Word.Length;
				for (var j = 0; j < len; ++j)
				{
					var x = cellInfo.X + j * incX;
					var y = cellInfo.Y + j * incY;
					cellInfo.Cells.Add(wordCells[y, x]);
				}

				if (!answerCells.ContainsKey(answer.Word))
				{
					answerCells.Add(answer.Word, cellInfo);
				}
			}
		}

		public void SetLayout()
		{
			KillAnim();
            // Spreads start delays over about 0.5s as a diagonal wave. With 10 cells the step is
            // 0.05, so the cell at (2,3) starts at 0.25s. Scaling to Vector3.forward makes x and y
            // zero, so each cell grows to full size in 0.15s.
            var step = 0.5f / cellsCount;
			_sequence = DOTween.Sequence();
			var size = 1.06f * cellSize;
			for (int i = 0; i < levelprogressInfo.NumX; ++i)
			{
				for (int j = 0; j < levelprogressInfo.NumY; ++j)
				{
					var wordCell = wordCells[j, i];
					if (null != wordCell)
					{
						wordCell.myRectTransform.anchoredPosition = new Vector2(startFromX + i * size,
							startFromY - j * size);
						wordCell.myRectTransform.localScale = Vector3.forward;
						_sequence.Insert((i + j) * step, wordCell.transform.DOScale(1, 0.15f));
					}
				}
			}
		}

		public void PlayDisappearAnim(bool isWin = true)
		{
			KillAnim();
			int posYMax = levelprogressInfo.NumY - 1;
			int posXMax = levelprogressInfo.NumX - 1;
			// Delays count from the bottom-right corner, so the wave runs in the opposite
			// direction to SetLayout. Each cell drops by 300 and fades out over 0.5s.
			var step = 0.5f / cellsCount;
			_sequence = DOTween.Sequence();
			for (var i = posXMax; i >= 0; i--)
			{
				for (var j = posYMax; j >= 0; j--)
				{
					var wordCell = wordCells[j, i];
					if (null != wordCell)
					{
						var anchoredY = wordCell.myRectTransform.anchoredPosition.y;
						_sequence.Insert((posXMax + posYMax - i - j) * step, wordCell.transform.DOLocalMoveY(anchoredY - 300, 0.5f));
						_sequence.Insert((posXMax + posYMax - j - i) * step, wordCell.canvasGroup.DOFade(0, 0.5f));
					}
				}
			}
		}

		private void KillAnim()
		{
			// Stops the running sequence so a new one does not run alongside it.
			_sequence.Kill();
			_sequence = null;
		}

		public void Recycle()
		{
			for (var i = 0; i < levelprogressInfo.NumX; ++i)
			{
				for (var j = 0; j < levelprogressInfo.NumY; ++j)
				{
					if (null != wordCells[j, i])
					{
						MonoUtil.instance.cellPooler.Put(wordCells[j, i]);
						wordCells[j, i] = null;
					}
				}
			}
		}

		public bool IsAnswerAllShown(string answer)
		{
			var cells = GetCellsByAnswer(answer);
			// False for an unknown answer or one with no cells.
			return !CollectionHelper.IsNullOrEmpty(cells) && cells.TrueForAll(x => x.IsShown);
		}

		/// <summary>
		/// Lists answers that still have at least one unshown cell. Null grid gaps are skipped.
		/// </summary>
		public List<string> GetHintableAnswers()
		{
			var result = new List<string>();
			foreach (var pair in answerCells)
			{
				if (pair.Value.Cells.Exists(x => null != x && !x.IsShown))
				{
					result.Add(pair.Key);
				}
			}

			return result;
		}

		public void ShowHint(string answer)
		{
			// Throws when the answer is not in the map.
			var cellInfo = answerCells[answer];

			var cellCount2Show = 0;
			LetterCell targetCell = null;
			foreach (var letterCell in wordCells)
			{
				if (null != letterCell && !letterCell.IsShown)
				{
					targetCell = letterCell;
					cellCount2Show++;
				}
			}

			// When exactly one unshown cell is left in the whole grid, that cell plays the final
			// hint and then starts the disappear animation.
			if (1 == cellCount2Show)
			{
				//键盘提示只有一个空的格子
				targetCell.ShowHintChapterLast(cellInfo.Cells, () => { PlayDisappearAnim(); });
				return;
			}

			var hintList = cellInfo.Cells.FindAll(x => !x.IsShown);
			targetCell = hintList[0];
			// With two or more hidden letters a plain hint is shown. For the word's last hidden
			// letter, the hint also receives the word's cells.
			if (hintList.Count >= 2)
			{
				targetCell.ShowHint();
			}
			else
			{
				targetCell.ShowHintLast(cellInfo.Cells, true);
			}

			//以下操作要和之前的交互提示联动，即关联的字母格子同时加红色动效，只有1个空格子时也同时开始淡出
			foreach (var pair in CollectionHelper.FindAll(answerCells,
				x => x != cellInfo && cellInfo.Cross(x) && x.Cells.Exists(y => y == targetCell && !y.IsShown)))
			{
				// Applies the same hint for each crossing word whose still-hidden cell is the
				// target cell. In the last-letter case it passes the crossing word's own cells.
				if (hintList.Count >= 2)
				{
					hintList[0].ShowHint();
				}
				else
				{
					hintList[0].ShowHintLast(pair.Value.Cells, true);
				}
			}
		}

		public LevelProgressInfo GetLevelInfo()
		{
			return levelprogressInfo;
		}

		public List<LetterCell> GetCellsByAnswer(string answer)
		{
			return answerCells.ContainsKey(answer) ? answerCells[answer].Cells : null;
		}

		public List<LetterCell> GetCellsByLetters(List<AnswerLetterInfo> infos)
		{
			var result = new List<LetterCell>();
			foreach (var info in infos)
			{
				// Looks cells up by coordinates, so positions without a letter add null.
				result.Add(wordCells[info.Y, info.X]);
			}
			return result;
		}
	}
}
