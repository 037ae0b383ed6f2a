/*
 * Shows one crossword letter as a sprite image and can pop it in with a combined scale and fade
 * tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CrossChallenge
{
	public class Alphabet : MonoBehaviour
	{
		[SerializeField]
		protected Image letterImage;
		protected char letter;
		protected char currentChar;

		protected virtual void Awake()
		{
			if (null == letterImage)
				letterImage = GetComponentInChildren<Image>();
		}

		public void SetLetter(char? value, bool isHidden = false)
		{
			// A null value is stored as the character '0', which is treated as an empty cell and
			// hides the image instead of loading a sprite.
			this.letter = value ?? '0';
			if ('0' != letter)
			{
				currentChar = letter;

				letterImage.sprite = CrossTool.Instance.GetLetterSprite(letter);
				letterImage.gameObject.SetActive(true);
			}
			else
			{
				letterImage.gameObject.SetActive(false);
			}
		}
		
		public void LetterScaleAnim()
		{
			letterImage.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			// Alpha is zeroed instantly so the joined tween fades it back to full while the scale
			// shrinks from 1.2 to 1, both over 0.3 seconds.
			letterImage.DOFade(0, 0);
			var sequence = DOTween.Sequence();
			sequence.Append(letterImage.rectTransform.DOScale(1, .3f));
			sequence.Join(letterImage.DOFade(1, 0.3f));
		}
		
	}
}
