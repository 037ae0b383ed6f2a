/*
 * Shows a dialog, through DialogManager with the STACK option, that credits diamonds to the player
 * while a burst of diamond images flies to the coin display. The static AddDiamonds helpers wrap
 * their arguments in an AddDiamondsAnimateContext. Initialize copies the amount, callback and
 * sorting layer out of that context, and DoOpenAction builds one unscaled-time DOTween sequence.
 * The amount is credited either by that sequence at its start or by WillClose if the dialog closes
 * first; each path zeroes willAddDiamonds after adding, so it is not paid twice.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AddDiamondsAnimateContext : DialogContext
{
    public AddDiamondsAnimateContext(int diamonds, bool isShowText, TweenCallback callback,string sortingLayerName = null,MessageTracking from = null) : base(from)
    {
        Diamonds = diamonds;
        Callback = callback;
        SortingLayerName = sortingLayerName;
        IsShowText = isShowText;
    }
    
    public int Diamonds { get; protected set; }
    
    public TweenCallback Callback { get; protected set; }
    
    public string SortingLayerName { get; protected set; }

    public bool IsShowText { get; protected set; }

    
}

public class AddDiamondsAnimate : DialogBase<AddDiamondsAnimateContext>
{
    public override DialogType DialogType
    {
        get { return DialogType.AddDiamondsAnimate; }
    }

    [SerializeField] protected Image diamondImage;
    [SerializeField] protected Text diamondText;
    [SerializeField] protected RectTransform diamondAnimContainer;
    
    private TweenCallback callback;
    /// <summary>
    /// Diamonds still owed to the player; zero once credited, which keeps the sequence callback and
    /// WillClose from both adding them.
    /// </summary>
    private int willAddDiamonds;
    private Sequence addDiamondsTweener;


    public static void AddDiamonds(int diamonds)
    {
        DialogManager.ShowDialog(DialogType.AddDiamondsAnimate,new AddDiamondsAnimateContext(diamonds,false, null), DialogShowOption.STACK);
    }
    
    public static void AddDiamonds(int diamonds, TweenCallback callback = null, string sortingLayerName = null,MessageTracking from = null)
    {
        DialogManager.ShowDialog(DialogType.AddDiamondsAnimate,new AddDiamondsAnimateContext(diamonds,false, callback,sortingLayerName,from), DialogShowOption.STACK);
    }

    /// <summary>
    /// Only this overload lets the caller show the +N label; the other two always pass false.
    /// </summary>
    public static void AddDiamonds(int diamonds, bool showText = false, TweenCallback callback = null, string sortingLayerName = null, MessageTracking from = null)
    {
        DialogManager.ShowDialog(DialogType.AddDiamondsAnimate, new AddDiamondsAnimateContext(diamonds, showText, callback,sortingLayerName, from), DialogShowOption.STACK);
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        
        // A null or empty name keeps the canvas's current sorting layer; otherwise the name is
        // stored in the base field and applied to the Canvas on this same object.
        if (!string.IsNullOrEmpty(dialogContext.SortingLayerName))
        {
            sortingLayerName = dialogContext.SortingLayerName;

            var canvas = GetComponent<Canvas>();
            canvas.sortingLayerName = sortingLayerName;
        }

        willAddDiamonds = dialogContext.Diamonds;
        callback = dialogContext.Callback;

        // The +N label is always filled in but only shown when the caller asked for text.
        diamondText.gameObject.SetActive(dialogContext.IsShowText);
        diamondText.text = string.Format("+{0}", willAddDiamonds);
    }


    protected override void DoOpenAction()
    {
         PlayAddDiamondsAnim();
    }

    void PlayAddDiamondsAnim()
    {
        // Without the template image or container there is nothing to animate, so the dialog
        // closes at once and WillClose credits the diamonds.
        if (null == diamondImage || null == diamondAnimContainer)
        {
            CloseImmediate();
            return;
        }

        Vector3 coinPositon = CoinCanvas.GetCoinPosition();

        addDiamondsTweener = DOTween.Sequence();
        addDiamondsTweener.AppendInterval(0.01f);

        var animCnt = UserStrategy.CalculateAnimDiamond(willAddDiamonds);

        var delayPerAnim = 0.07f;
        var diamondAnimTime = 0.05f;
        
        for (var i = 1; i < animCnt+1; ++i)
        {
            var diamondAnimObj = Instantiate(diamondImage);
            diamondAnimObj.transform.SetParent(diamondAnimContainer.transform);
            diamondAnimObj.transform.localScale = Vector3.zero;
            diamondAnimObj.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-30f, 30f));
            diamondAnimObj.transform.position += (Vector3)UnityEngine.Random.insideUnitCircle * 0.5f;
            UnityUtil.SetAlpha(diamondAnimObj, 0);
            diamondAnimObj.gameObject.SetActive(true);

            var seq = DOTween.Sequence();

            seq.Append(diamondAnimObj.transform.DOScale(1.1f, diamondAnimTime + 0.05f).SetEase(Ease.OutBack));
            seq.Join(diamondAnimObj.DOFade(1f, diamondAnimTime));

            // Hold time before copy i flies. With animCnt = 3 it is 0.15 + 0.14 + 0.1 = 0.39 s for
            // i = 1 and 0.15 + 0 - 0.1 = 0.05 s for i = 3. With start delays of 0.07 s and 0.21 s
            // and a 0.1 s pop-in, copy 3 leaves at 0.36 s and copy 1 at 0.56 s.
            seq.AppendInterval(diamondAnimTime * animCnt + delayPerAnim * (animCnt - i) + (animCnt - 1-i) *0.1f);

            seq.Append(diamondAnimObj.transform.DOMove(coinPositon, 0.4f).SetEase(Ease.InBounce));
            seq.Join(diamondAnimObj.transform.DOScale(Vector3.one,0.4f));
            // Each copy destroys itself on arrival; the Unity null check skips a copy whose object
            // is already gone.
            seq.OnComplete(() =>
            {
                if (null != diamondAnimObj)
                {
                    GameObject.Destroy(diamondAnimObj.gameObject);
                }
            });

            // Copies are joined so they run side by side, copy i delayed by i × 0.07 s.
            addDiamondsTweener.Join(seq.SetDelay(i *delayPerAnim));
        }

        if (null != callback)
        {
            // The caller's callback fires 1 s into the sequence, however many copies fly.
            addDiamondsTweener.InsertCallback(1f, callback);
        }

        // Credits the diamonds and plays the collect sound at the very start of the sequence,
        // before any copy arrives.
        addDiamondsTweener.InsertCallback(0f, delegate()
        {
            if (willAddDiamonds > 0)
            {
                CurrencyManager.AddDiamond(willAddDiamonds);
                willAddDiamonds = 0;
                SoundHelper.Collect();
            }
        });
        addDiamondsTweener.AppendInterval(0.3f);
        addDiamondsTweener.OnComplete(delegate()
        {
            CloseImmediate();
        });

        // Unscaled time lets the animation run even while Time.timeScale is 0.
        addDiamondsTweener.SetUpdate(true);
    }
    protected override void WillClose()
    {
        // Killing the sequence first stops its pending callbacks; anything not yet credited is
        // then added here, so an early close still pays out.
        addDiamondsTweener.Kill();
        addDiamondsTweener = null;
        callback = null;

        if (willAddDiamonds > 0)
        {
            CurrencyManager.AddDiamond(willAddDiamonds);
            willAddDiamonds = 0;
        }
        
        base.WillClose();
    }
}
