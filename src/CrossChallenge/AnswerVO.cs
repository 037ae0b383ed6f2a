/*
 * Parses one crossword answer from JSON: its word, its starting grid cell and its direction.
 */
using SimpleJSON;

namespace CrossChallenge {
    public class AnswerVO {
		/// <summary>
		/// Trims, then upper-cases with the current culture; a null string throws.
		/// </summary>
		public static string Transfer(string letters)
		{
			return letters.Trim().ToUpper();
		}

		/// <summary>
		/// Hides object.Equals(object, object) and compares case-insensitively with the invariant
		/// culture, so two nulls count as equal.
		/// </summary>
		public static bool Equals(string x, string y)
		{
			return string.Compare(x, y, System.StringComparison.InvariantCultureIgnoreCase) == 0;
		}

		public static AnswerVO CreateWithJson(JSONNode answerJson)
		{
            // Any dir value other than H or V maps to Direction.None.
            return new AnswerVO()
            {
                PosX = answerJson["posX"],
                PosY = answerJson["posY"],
                Word = Transfer(answerJson["word"]),
                Direction = answerJson["dir"] == "H" ? Direction.Horizontal : answerJson["dir"] == "V" ? Direction.Vertical : Direction.None
            };
		}

		public string Word { get; private set; }
		public int PosX { get; private set; }
		public int PosY { get; private set; }
		public Direction Direction { get; private set; }

	}
}
