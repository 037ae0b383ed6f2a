/*
 * Holds an answer as a list of letter slots in which null marks an empty slot, with NumLetters
 * adjusted as slots fill or empty and Value joining only the non-null letters. Append fills the
 * first gap, Insert and Swap pad the list with nulls as needed, and BackSpace truncates.
 */
using System.Text;
using System.Collections.Generic;

public class AnswerInfo {
	public List<LetterInfo> Letters {get; protected set;}
	public bool IsCorrect {get; protected set;}
	public int NumLetters {get; protected set;}

	public string Value {
		get {
			if(null == Letters) {
				return null;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			Letters.ForEach(x => {
					if (null != x) {
						sb.Append(x.Letter);
					}
				});
			return sb.ToString();
		}
	}

	public AnswerInfo(bool isCorrect = false, params LetterInfo[] letters) {
		IsCorrect = isCorrect;
		Letters = new List<LetterInfo>(letters);
		NumLetters = Letters.Count;
	}

	/// <summary>
	/// Reuses the first null slot before growing the list, so appending B to [A, null, C] gives [A,
	/// B, C] rather than four slots.
	/// </summary>
	public void Append(LetterInfo info) {
		for (int i = 0; i < Letters.Count; i++) {
			if (Letters[i] == null) {
				Letters[i] = info;
				NumLetters++;
				return;
			}
		}
		Letters.Add(info);
		NumLetters++;
	}

	public void Swap(int from, int to) {
		// Only the list is padded out to index to, so from must already lie within the list.
		while (Letters.Count <= to) {
			Letters.Add(null);
		}

		LetterInfo temp = Letters[from];
		Letters[from] = Letters[to];
		Letters[to] = temp;
	}

	public void Insert(int slot, LetterInfo letterInfo) {
		while (Letters.Count <= slot) {
			Letters.Add(null);
		}
		if (Letters[slot] == null) {
			NumLetters++;
		}
		Letters[slot] = letterInfo;
	}

	public void Clear() {
		Letters.Clear();
		NumLetters = 0;
		IsCorrect = false;
	}

	/// <summary>
	/// Drops every slot from index to the end, decrementing NumLetters for each non-null one, and
	/// returns false when index is at or past the end.
	/// </summary>
	public bool BackSpace(int index) {
		int numToBeRemoved = 0;
		for (int i = index; i < Letters.Count; i++) {
			if (Letters[i] != null) {
				NumLetters--;
			}
			numToBeRemoved++;
		}
		if (numToBeRemoved > 0) {
			Letters.RemoveRange(index, numToBeRemoved);
			return true;
		}
		return false;
	}
}
