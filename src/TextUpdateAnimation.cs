/*
 * Types a message into the Text on the same object one letter at a time. StartEffect clears the
 * text, adds a letter every letterInterval seconds, keeps the whole message on screen for
 * holdTime seconds, then calls onComplete. Starting again cancels the message being typed, and
 * its callback is not called.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextUpdateAnimation : MonoBehaviour
{
    [SerializeField]
    private float letterInterval = 0.05f;

    [SerializeField]
    private float holdTime = 1f;

    private Text text;
    private Coroutine effect;

    public void StartEffect(string message, Action onComplete)
    {
        if (null == text)
        {
            text = GetComponent<Text>();
        }
        if (effect != null)
        {
            StopCoroutine(effect);
        }
        effect = StartCoroutine(TypeText(message ?? string.Empty, onComplete));
    }

    private IEnumerator TypeText(string message, Action onComplete)
    {
        text.text = string.Empty;
        for (int i = 1; i <= message.Length; i++)
        {
            yield return new WaitForSeconds(letterInterval);
            text.text = message.Substring(0, i);
        }
        yield return new WaitForSeconds(holdTime);
        effect = null;
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
