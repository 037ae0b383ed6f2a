/*
 * Sets the text shown in a single extra word box.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtraWordBox : MonoBehaviour
{
    [SerializeField]
    private Text text;
    public void UpdateStr(string str)
    {
        text.text = str;
    }
}
