/*
 * Looks up letter sprites from a serialized alphabet array through a static instance.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CrossTool : MonoBehaviour
{
	public static CrossTool Instance;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		Instance = null;
	}

	[SerializeField]
	private Sprite[] alphabet;

	public Sprite GetLetterSprite(char letter)
	{
		// 'c' becomes 'C' (67) and gives index 2; characters outside A–Z clamp to the first or
		// last sprite.
		var index = Mathf.Clamp((char.ToUpper(letter) - 65), 0, alphabet.Length - 1);
		return alphabet[index];
	}
}
