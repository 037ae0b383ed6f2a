/*
 * Displays one spin reward item and its selection effects. SetItemValue resets the overlays, picks
 * a sprite and label by item type, then shows the image only when there is a sprite and the text
 * only when there is a label. SetHilightShowing toggles the highlight and pointers and swaps the
 * background. SetSelected starts an endless pointer-and-background loop that Reset kills.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpinRewardItem : MonoBehaviour
{
    [SerializeField]
    private Image itemBg;

    [SerializeField]
    private Image itemImage;

    [SerializeField]
    private Text itemText;

    [SerializeField]
    private Image highlightImage;

    [SerializeField]
    private Image topPointer;

    [SerializeField]
    private Image bottomPointer;

    [SerializeField]
    private Sprite defaultBg;

    [SerializeField]
    private Sprite selectedBg;

    [SerializeField]
    private Sprite emptyBg;

    [SerializeField]
    private Sprite coinIcon;

    [SerializeField]
	private Image boostFlag;

	[SerializeField]
	private Image questinoMarkImage;

    /// <summary>
    /// The looping selection animation; held only so that Reset can kill it.
    /// </summary>
    Sequence selectedAnim;

    public void SetItemValue(SpinRewardItemValue itemValue) {
        Sprite sprite = null;
        string displayText = null;

        itemBg.gameObject.SetActive(true);
        
        questinoMarkImage.gameObject.SetActive(false);
        boostFlag.gameObject.SetActive(false);
        // Restores full opacity in case an earlier Empty value faded the background to 0.
        itemBg.DOFade(1f, 0f);
        switch (itemValue.itemType)
        {
            case SpinRewardItemType.CoinPack:
                // An item value of 50 shows "+50" next to the coin sprite.
                displayText = string.Format("+{0}", itemValue.itemValue);
				sprite = coinIcon;
				itemImage.gameObject.SetActive(true);
				questinoMarkImage.gameObject.SetActive(false);
                break;
            case SpinRewardItemType.RemoveAds:
                sprite = Resources.Load<Sprite>("Images/ic_small_no_ad");
                displayText = "5min";
				questinoMarkImage.gameObject.SetActive(false);
                break;
            case SpinRewardItemType.EscapeObject:
				// The sprite comes from Resources by the boost object's name with "spin_" in
				// front; the image is recentred and sized to the sprite.
				BoostObject boostObject = GiftManager.Instance.GetboostObjectbyId(itemValue.itemValue);
                sprite = Resources.Load<Sprite>("Images/spin_"+boostObject.name);
				displayText = null;
				// The checks after the switch override these hides: the loaded sprite shows
				// itemImage again, and the null text keeps itemText hidden.
				itemImage.gameObject.SetActive(false);
				itemText.gameObject.SetActive(false);
				boostFlag.gameObject.SetActive(true);
				itemImage.rectTransform.anchoredPosition = new Vector2(0, 0);
				itemImage.sprite = sprite;
				itemImage.SetNativeSize();
                break;
            case SpinRewardItemType.Random:
                sprite = null;
                displayText = null;
				questinoMarkImage.gameObject.SetActive(true);
                break;
            case SpinRewardItemType.Empty:
                sprite = null;
                displayText = null;
				questinoMarkImage.gameObject.SetActive(false);

                highlightImage.gameObject.SetActive(false);
                itemText.gameObject.SetActive(false);
                topPointer.gameObject.SetActive(false);
                bottomPointer.gameObject.SetActive(false);
              	questinoMarkImage.gameObject.SetActive(false);
                // Empty hides every overlay and fades the background to 0 at once, leaving nothing
                // visible.
                itemBg.DOFade(0f, 0f);
                break;
            default:
                break;
        }


        // These checks run for every type, so the sprite and text chosen above decide visibility.
        if (null != sprite)
        {
            itemImage.gameObject.SetActive(true);
            itemImage.sprite = sprite;
        }
        else
        {
            itemImage.gameObject.SetActive(false);
        }

        if (string.IsNullOrEmpty(displayText))
        {
            itemText.gameObject.SetActive(false);
        }
        else
        {
            itemText.text = displayText;
            itemText.gameObject.SetActive(true);
        }


    }

    public void SetHilightShowing(bool isShowing)
    {
        highlightImage.gameObject.SetActive(isShowing);

        topPointer.gameObject.SetActive(isShowing);
        bottomPointer.gameObject.SetActive(isShowing);

        if (isShowing)
        {
            itemBg.sprite = selectedBg;
        }
        else
        {
            itemBg.sprite = defaultBg;
        }
    }

    /// <summary>
    /// Every 0.8s, the top pointer rises 0.1 world units and the bottom one drops 0.1 over 0.4s,
    /// then both return. The background shows selectedBg at 0.4s and defaultBg again at 0.8s.
    /// </summary>
    public void SetSelected()
    {
        float duration = 0.4f;
        selectedAnim = DOTween.Sequence();
        
        Sequence seqTopPointer = DOTween.Sequence();
        float originTopPointerY  = topPointer.transform.position.y;
        seqTopPointer.Append(topPointer.transform.DOMoveY(originTopPointerY+0.1f, duration));
        seqTopPointer.Append(topPointer.transform.DOMoveY(originTopPointerY, duration));

        Sequence seqBottomPointer = DOTween.Sequence();
        float originBottomPointerY   = bottomPointer.transform.position.y;
        seqBottomPointer.Append(bottomPointer.transform.DOMoveY(originBottomPointerY-0.1f, duration));
        seqBottomPointer.Append(bottomPointer.transform.DOMoveY(originBottomPointerY, duration));

        Sequence seqChangeBg = DOTween.Sequence();
        seqChangeBg.AppendInterval(duration);
        seqChangeBg.AppendCallback(()=>{
            this.itemBg.sprite = this.selectedBg;
        });
        seqChangeBg.AppendInterval(duration);
        seqChangeBg.AppendCallback(()=>{
            this.itemBg.sprite = this.defaultBg;
        });

        selectedAnim.Insert(0f, seqTopPointer);
        selectedAnim.Insert(0f, seqBottomPointer);
        selectedAnim.Insert(0f, seqChangeBg);
        // -1 loops forever, so the loop runs until Reset kills it.
        selectedAnim.SetLoops(-1);
        // Runs on unscaled time, so it keeps moving while Time.timeScale is 0.
        selectedAnim.SetUpdate(true);
    }

	/// <summary>
	/// Kills the selection loop; the pointers and background stay wherever the loop left them.
	/// </summary>
	public void Reset(){
		if (null != selectedAnim) {
			selectedAnim.Kill ();
			selectedAnim = null;
		}
	}
}
