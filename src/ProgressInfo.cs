/*
 * Serializable per-level play state for the word puzzle: the letters on offer, the answer, hints,
 * reward letters, and each word the player has entered with per-character colour states.
 * LevelProgressInfo is built by its Generate methods from a LevelVO, padding the answer with
 * weighted supply letters when the level gives no fixed letter set. GameData checks it with
 * LettersContainAnswer and IncludeCorrectAnswer to decide whether a saved board is still usable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;

[Serializable]
public class LetterInfo
{
	public char Letter;
	public int Index;
	public ColorState state;

	public static LetterInfo Create(char letter, int index, ColorState state = ColorState.None)
	{
		return new LetterInfo
		{ Letter = letter, Index = index, state = state };
	}
}

[Serializable]
public class LevelProgressInfo
{
	public int LevelOrder;
	public string Letters;
	public string Answer;
	public string HintLetter;
	public int FrozenPlies;
	public string RewardLetters;
	public List<UserAnswerState> UserAnswerStates;
	public int useBombCount;
	public string exp;

	public bool KeepLetterOrder
	{
		get;
		private set;
	}

	public int NumLetters
	{
		get
		{
			if (!string.IsNullOrEmpty(Letters))
			{
				return Letters.Length;
			}
			return 0;
		}
	}

	public int LengthOfAnswer
	{
		get
		{
			if (!string.IsNullOrEmpty(Answer))
			{
				return Answer.Length;
			}
			return 0;
		}
	}

	public int NumberOfUserAnswers
	{
		get
		{
			// UserAnswerStates must not be null here; an empty list gives 0.
			if (UserAnswerStates.Count <= 0)
			{
				return 0;
			}
			return UserAnswerStates.Count;
		}
	}

	public LevelProgressInfo(int order, string answer, string letters, string hintLetter, bool keepOrder, string rewardLetters, string exp)
	{
		LevelOrder = order;
		Answer = answer;
		Letters = letters;
		HintLetter = hintLetter;
		KeepLetterOrder = keepOrder;
		this.exp = exp;
		// Four specific level orders start with two frozen plies; every other level starts with
		// one.
		if (LevelOrder == 39 || LevelOrder == 35 || LevelOrder == 30 || LevelOrder == 26)
		{
			FrozenPlies = 2;
		} else
		{
			FrozenPlies = 1;
		}
		RewardLetters = rewardLetters;
		useBombCount = 0;
		UserAnswerStates = new List<UserAnswerState>();
	}

	public UserAnswerState GetUserAnswer(int index)
	{
		if (index >= UserAnswerStates.Count)
		{
			return null;
		}
		return UserAnswerStates[index];
	}

	public void AddUserAnswer(UserAnswerState answerState)
	{
		UserAnswerStates.Add(answerState);
	}

	public void AppendHintLetters(params char[] letters)
	{
		// An empty call leaves HintLetter as is. Otherwise a null HintLetter starts the builder
		// empty, and the letters are appended in order.
		if (letters.Length == 0)
		{
			return;
		}
		StringBuilder builder = new StringBuilder(HintLetter);
		foreach (char letter in letters)
		{
			builder.Append(letter);
		}
		HintLetter = builder.ToString();
	}

	public bool IncludeCorrectAnswer()
	{
		// A null or empty answer list gives false; the match against Answer is exact and
		// case-sensitive.
		if (UserAnswerStates.IsNullOrEmpty())
		{
			return false;
		}
		return UserAnswerStates.Exists(delegate (UserAnswerState x)
		{
			return Answer.Equals(x.Word);
		});
	}

	public bool Contains(string word)
	{
		if (UserAnswerStates.IsNullOrEmpty())
		{
			return false;
		}
		return UserAnswerStates.Exists(delegate (UserAnswerState x)
		{
			return word.Equals(x.Word);
		});
	}

	/// <summary>
	/// whether picked out all useful letters to consist correct answer
	/// </summary>
	public bool LettersContainAnswer()
	{
		// The answer is checked as a multiset of Letters: each answer character uses up one
		// matching letter. Example: Letters TACB with Answer CAT gives true, while Answer TAT
		// fails on the second T.
		var sourceLetters = Letters;
		var letters = Answer;
		for (int i = 0; i < letters.Length; i++)
		{
			char c = letters[i];
			int index = sourceLetters.IndexOf(c);
			if (index >= 0)
			{
				sourceLetters = sourceLetters.Remove(index, 1);
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	public static LevelProgressInfo GenerateInfo(int levelOrder)
	{
		LevelVO levelVO = GameData.GetLevelInfoByOrder(levelOrder);
		// With no GiveLetters, the answer itself is padded up to LettersNum with supply letters,
		// and each pick excludes every letter already present. Example: answer CAT with LettersNum
		// 5 adds two letters other than C, A and T, the second also unlike the first. An empty
		// pick leaves the string shorter.
		if (string.IsNullOrEmpty(levelVO.GiveLetters))
		{
			var letters = levelVO.Answer;
			var extraLettersCount = levelVO.LettersNum - letters.Length;
			for (var i = 0; i < extraLettersCount; i++)
			{
				letters = letters + GameData.GetSupplyLetter(letters);
			}
			return new LevelProgressInfo(levelOrder, levelVO.Answer, letters,
				levelVO.Hint, levelVO.KeepLetters, levelVO.RewardLetters, levelVO.Exp);
		}
		// Given letters are used as they stand.
		return new LevelProgressInfo(levelOrder, levelVO.Answer, levelVO.GiveLetters,
			levelVO.Hint, levelVO.KeepLetters, levelVO.RewardLetters, levelVO.Exp);
	}


	public static LevelProgressInfo GenerateSideStoryInfo(int levelOrder)
	{
		// Same as GenerateInfo, but the LevelVO is found by id, so levelOrder here is a level id
		// and is stored as LevelOrder.
		LevelVO levelVO = GameData.GetLevelInfoById(levelOrder);
		if (string.IsNullOrEmpty(levelVO.GiveLetters))
		{
			var letters = levelVO.Answer;
			var extraLettersCount = levelVO.LettersNum - letters.Length;
			for (var i = 0; i < extraLettersCount; i++)
			{
				letters = letters + GameData.GetSupplyLetter(letters);
			}
			return new LevelProgressInfo(levelOrder, levelVO.Answer, letters,
				levelVO.Hint, levelVO.KeepLetters, levelVO.RewardLetters, levelVO.Exp);
		}
		return new LevelProgressInfo(levelOrder, levelVO.Answer, levelVO.GiveLetters,
			levelVO.Hint, levelVO.KeepLetters, levelVO.RewardLetters, levelVO.Exp);
	}

	public static LevelProgressInfo GenerateChallengeInfo(int day,int levelOrder)
	{
		// Uses the challenge level data for the given day; LevelOrder is stored as passed, without
		// the day.
		LevelVO levelVO = ChallengeGameData.GetLevelInfoByOrder(day,levelOrder);
		if (string.IsNullOrEmpty(levelVO.GiveLetters))
		{
			var letters = levelVO.Answer;
			var extraLettersCount = levelVO.LettersNum - letters.Length;
			for (var i = 0; i < extraLettersCount; i++)
			{
				letters = letters + GameData.GetSupplyLetter(letters);
			}
			return new LevelProgressInfo(levelOrder, levelVO.Answer, letters,
				levelVO.Hint, levelVO.KeepLetters, levelVO.RewardLetters, levelVO.Exp);
		}
		return new LevelProgressInfo(levelOrder, levelVO.Answer, levelVO.GiveLetters,
			levelVO.Hint, levelVO.KeepLetters, levelVO.RewardLetters, levelVO.Exp);
    }
}

[Serializable]
public class UserAnswerState
{
	public string Word;

	public WordState WordState;

	/// <summary>
	/// Maps a character position in Word to its colour state.
	/// </summary>
	public Dictionary<int, ColorState> CharStateDict;

	public int NumOfWords
	{
		get
		{
			if (!string.IsNullOrEmpty(Word))
			{
				return Word.Length;
			}
			return 0;
		}
	}

	public UserAnswerState()
	{
		CharStateDict = new Dictionary<int, ColorState>();
	}

	public void PutCharState(int index, ColorState colorState)
	{
		// Dictionary.Add throws if the index already has a state; ChangeCharState is the way to
		// update one.
		CharStateDict.Add(index, colorState);
	}

	public void ChangeCharState(int index, ColorState colorState)
	{
		// Unknown indices are ignored rather than added.
		if (CharStateDict.ContainsKey(index))
		{
			CharStateDict[index] = colorState;
		}
	}

	public ColorState GetColorState(int index)
	{
		var state = ColorState.None;
		// Positions past the word length, or with no stored state, read as ColorState.None.
		if (index < NumOfWords && CharStateDict.ContainsKey(index))
		{
			state = CharStateDict[index];
		}
		return state;
	}
}
