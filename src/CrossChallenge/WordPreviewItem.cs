/*
 * Shows one word preview: its letters, with each occurrence of the unknown character turned into
 * "?" when hiding is requested, and its background sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossChallenge
{
    public class WordPreviewItem : MonoBehaviour
    {
        private const string HIDDEN_CHAR = "?";

        [SerializeField] public Text lettersText;
        [SerializeField] public Image backgroundImage;

        public void SetLetters(string letters, string unknowChar, bool isHideChar)
        {
            // A null word shows as empty text instead of failing.
            if (letters == null)
            {
                letters = string.Empty;
            }
            //隐藏的字母显示为问号
            if (isHideChar && !string.IsNullOrEmpty(unknowChar))
            {
                // Replace masks every occurrence, so "APPLE" with unknown "P" becomes "A??LE".
                letters = letters.Replace(unknowChar, HIDDEN_CHAR);
            }
            if (null != lettersText)
            {
                lettersText.text = letters;
            }
        }

        public void UpdateBackground(Sprite sprite)
        {
            if (null != backgroundImage)
            {
                backgroundImage.sprite = sprite;
            }
        }
    }
}
