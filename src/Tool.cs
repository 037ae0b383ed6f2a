/*
 * Shows a tool icon and resizes the image to the sprite's native pixel size whenever the sprite is
 * set.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class Tool : MonoBehaviour
{
    public int Id;

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private Sprite defaultSprite;

    private void Awake()
    {
        // An assigned defaultSprite wins; otherwise the sprite is looked up by Id, so Id must
        // already be set when Awake runs.
        iconImage.sprite = null != defaultSprite ? defaultSprite : ObjectList.Instance.GetToolSprite(Id);
        iconImage.SetNativeSize();
    }

    public void ChangeSprite(Sprite sprite)
    {
        iconImage.sprite = sprite;
        iconImage.SetNativeSize();
    }
}
