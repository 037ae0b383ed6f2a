/*
 * Shows a dialog, through DialogManager with the STACK option, that credits diamonds while a
 * single large diamond flies to a target. The target is the coin display or a position passed by
 * the caller. The context constructor decides which, and Initialize resolves it once. DoOpenAction
 * starts a separate fade-and-scale animation on greatImage and an unscaled-time sequence that
 * moves the diamond, credits the amount at its start, runs the optional callback at 1 s and closes
 * the dialog. As in AddDiamondsAnimate, WillClose credits any amount the sequence did not, and
 * zeroing willAddDiamonds keeps it from being added twice.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first constructor targets the coin display; the second sets an explicit target position.
/// </summary>
public class WrongWordAddDiaAnimContext : DialogContext
{
    public WrongWordAddDiaAnimContext(int diamonds, TweenCallback callback, string sortingLayerName = null,
        MessageTracking from = null) : base(from)
    {
        Diamonds = diamonds;
        Callback = callback;
        SortingLayerName = sortingLayerName;
        IsUseCoinCanvasPosition = true;
    }
    
    public WrongWordAddDiaAnimContext(int diamonds, Vector3 targetPosition , TweenCallback callback, string sortingLayerName = null,
        MessageTracking from = null) : base(from)
    {
        Diamonds = diamonds;
        TargetPosition = targetPosition;
        Callback = callback;
        SortingLayerName = sortingLayerName;
        IsUseCoinCanvasPosition = false;
    }
    
    public int Diamonds { get; protected set; }

    public bool IsUseCoinCanvasPosition { get; protected set; }

    public Vector3 TargetPosition { get; protected set; }
    
    public TweenCallback Callback { get; protected set; }
    
    public string SortingLayerName { get; protected set; }

}

public class WrongWordAddDiaAnim : DialogBase<WrongWordAddDiaAnimContext>
{
    public override DialogType DialogType
    {
        get { return DialogType.WrongWordAddDiamondsDialog; }
    }

    [SerializeField] protected Image diamondImage;
    [SerializeField] protected Text diamondText;
    [SerializeField] protected RectTransform diamondAnimContainer;
    [SerializeField] protected Image greatImage;
    /// <summary>
    /// The serialized values of this and isUseCoinCanvasPosition are replaced from the context in
    /// Initialize.
    /// </summary>
    [SerializeField] protected Vector3 targetPosition;
    
    private TweenCallback dialogContextCallback;
    private int willAddDiamonds;
    private Sequence addDiamondsTweener;
    [SerializeField] protected bool isUseCoinCanvasPosition = true;


    public static void AddDiamonds(int diamonds, TweenCallback callback = null, string sortingLayerName = null,MessageTracking from = null)
    {
        DialogManager.ShowDialog(DialogType.WrongWordAddDiamondsDialog,new WrongWordAddDiaAnimContext(diamonds, callback, sortingLayerName, from), DialogShowOption.STACK);
    } 
    
    public static void AddDiamonds(int diamonds, Vector3 targetPosition, TweenCallback callback = null, string sortingLayerName = null,MessageTracking from = null)
    {
        DialogManager.ShowDialog(DialogType.WrongWordAddDiamondsDialog,new WrongWordAddDiaAnimContext(diamonds, targetPosition, callback, sortingLayerName, from), DialogShowOption.STACK);
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        
        if (!string.IsNullOrEmpty(dialogContext.SortingLayerName))
        {
            sortingLayerName = dialogContext.SortingLayerName;

            var canvas = GetComponent<Canvas>();
            canvas.sortingLayerName = sortingLayerName;
        }

        willAddDiamonds = dialogContext.Diamonds;
        dialogContextCallback = dialogContext.Callback;
        isUseCoinCanvasPosition = dialogContext.IsUseCoinCanvasPosition;
        if (isUseCoinCanvasPosition)
        {
            // The coin position is read once here, so the diamond flies to where the coin display
            // was when the dialog opened.
            targetPosition = CoinCanvas.GetCoinPosition();
        }
        else
        {
            targetPosition = dialogContext.TargetPosition;
        }
            

        // The +N label is filled in but kept hidden in this dialog.
        diamondText.gameObject.SetActive(false);
        diamondText.text = string.Format("+{0}", willAddDiamonds);
    }


    protected override void DoOpenAction()
    {
        PlayGreatJobAnim();
        PlayAddDiamondsAnim();
    }

    void PlayAddDiamondsAnim()
    {
        if (null == diamondImage || null == diamondAnimContainer)
        {
            CloseImmediate();
            return;
        }

        

        addDiamondsTweener = DOTween.Sequence();
        addDiamondsTweener.AppendInterval(0.01f);

        var delayPerAnim = 0.07f;
        var diamondAnimTime = 0.5f;

        var diamondAnimObj = Instantiate(diamondImage);
        diamondAnimObj.transform.SetParent(diamondAnimContainer.transform);
        // The copy starts 280 units above the container's origin, tilted up to 30° either way and
        // nudged up to 10 units at random.
        diamondAnimObj.transform.localPosition = new Vector3(0,280,0);
        diamondAnimObj.transform.localScale = Vector3.zero;
        diamondAnimObj.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-30f, 30f));
        diamondAnimObj.transform.localPosition += (Vector3)UnityEngine.Random.insideUnitCircle * 10f;
        UnityUtil.SetAlpha(diamondAnimObj, 0);
        diamondAnimObj.gameObject.SetActive(true);

        //great animation
        var greatJobTweener = DOTween.Sequence();
        // Fades and grows the great image in over 0.5 s, holds 0.5 s, then fades and shrinks it to
        // 0.2 scale over 0.5 s, 1.5 s in all. It is not part of addDiamondsTweener, so WillClose
        // does not stop it.
        greatJobTweener.Append(greatImage.DOFade(1,0.5f));
        greatJobTweener.Join(greatImage.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
        greatJobTweener.AppendInterval(0.5f);
        greatJobTweener.Append(greatImage.DOFade(0,0.5f));
        greatJobTweener.Join(greatImage.transform.DOScale(Vector3.one * 0.2f, 0.5f).SetEase(Ease.InBack));
        greatJobTweener.OnComplete(() =>
        {
            greatJobTweener.Kill(false);
            greatJobTweener = null;
        });
            
        //diamond animation
        var seq = DOTween.Sequence();

        // The diamond grows to double size while fading in over 0.5 s, then moves to the target
        // for 0.6 s while shrinking back to normal size. With the 0.07 s delay it lands about 1.17
        // s in, after the 1 s callback.
        seq.Join(diamondAnimObj.transform.DOScale(2f, diamondAnimTime));
        seq.Join(diamondAnimObj.DOFade(1, diamondAnimTime));
        seq.Append(diamondAnimObj.transform.DOMove(targetPosition, 0.6f).SetEase(Ease.InOutQuad));
        seq.Join(diamondAnimObj.transform.DOScale(Vector3.one,0.5f));
        seq.OnComplete(() =>
        {
            if (null != diamondAnimObj)
            {
                GameObject.Destroy(diamondAnimObj.gameObject);
            }
        });

        addDiamondsTweener.Join(seq.SetDelay(delayPerAnim));
        

        if (null != dialogContextCallback)
        {
            addDiamondsTweener.InsertCallback(1f, dialogContextCallback);
        }
        
        

        // Diamonds are credited and the collect sound played at the start, before the diamond is
        // seen to arrive.
        addDiamondsTweener.InsertCallback(0f, delegate()
        {
            if (willAddDiamonds > 0)
            {
                CurrencyManager.AddDiamond(willAddDiamonds);
                willAddDiamonds = 0;
                SoundHelper.Collect();
            }
        });
        // A 0.3 s pause after the diamond lands before the dialog closes itself.
        addDiamondsTweener.AppendInterval(0.3f);
        addDiamondsTweener.OnComplete(delegate()
        {
            print("oncomplete");
            CloseImmediate();
        });

        addDiamondsTweener.SetUpdate(true);
    }

    void PlayGreatJobAnim()
    {
        
    }
    protected override void WillClose()
    {
        // Killing the sequence stops its pending callbacks; diamonds not yet credited, as after
        // the early CloseImmediate, are added here.
        addDiamondsTweener.Kill();
        addDiamondsTweener = null;
        dialogContextCallback = null;

        if (willAddDiamonds > 0)
        {
            CurrencyManager.AddDiamond(willAddDiamonds);
            willAddDiamonds = 0;
        }
        
        base.WillClose();
    }
}
