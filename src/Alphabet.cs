using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Alphabet is a list of A-Z letters for displaying alphabetical content.
/// </summary>
public class Alphabet : MonoBehaviour
{
    [SerializeField] Sprite[] alphabet;

    [SerializeField] Sprite[] LettrBg;

    [SerializeField] Sprite[] Guide;

    public static Alphabet Instance { get; private set; }

    // Awake is called when the script instance is being loaded.
    private void Awake()
    {
        Instance = this;
    }

    // OnDestroy is called when the MonoBehaviour will be destroyed.
    private void OnDestroy()
    {
        Instance = null;
    }

    public Sprite GetLetterSprite(char letter)
    {
        int index = Mathf.Clamp(letter - 'A', 0, alphabet.Length - 1);
        return alphabet[index];
    }
}
