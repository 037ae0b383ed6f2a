/*
 * Runs a lucky-spin wheel dialog. While in Ready, the wheel and a particle image rotate each
 * physics step. The first tap rolls a weighted result, picks a matching stop angle and switches to
 * Stopping, where the wheel slows down onto that angle. When the wheel lands with a diamond result
 * and the lucky-spin ad is loaded, the prize goes to an ad reward dialog; otherwise the dialog
 * shows the prize with a tween and waits for a Claim tap. Claiming adds diamonds, grants a free
 * hint, or starts a video whose events, arriving through the event dispatcher, close the dialog
 * and may grant the hint.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LuckySpinDialog : DialogBase<DialogContext>
{
    public override DialogType DialogType { get { return DialogType.LuckySpinDialog; } }

    /// <summary>
    /// Degrees per second for the free spin; SpinToTarget scales it down near the target.
    /// </summary>
    private const float SPIN_SPEED = 270;

    /// <summary>
    /// Prefabs indexed by the integer value of LuckySpinResult; OnSpinStopped skips creating one
    /// when the result's value is past the end of this array.
    /// </summary>
    [SerializeField] GameObject[] resultObjs;
    [SerializeField] RectTransform resultContainer;
    [SerializeField] CanvasGroup resultCanvasGroup;

    [SerializeField] Button closeButton;
    [SerializeField] Button tapButton;
    [SerializeField] Image spinImage;
    [SerializeField] Button spinButton;
    [SerializeField] Text spinButtonText;

    [SerializeField] Image resultMaskImage;
    [SerializeField] Image resultLightImage;

    [SerializeField] Image resultLightImageLeft;

    [SerializeField] Text packAText;
    [SerializeField] Text packBText;
    [SerializeField] Text packCText;
    [SerializeField] Text packDText;

    [SerializeField]
    ParticleSystem particleSystemGlint;

    [SerializeField]
    Image particleSystemImage;
    [SerializeField]
    ParticleSystem[] particleSystemLuckys;

    /// <summary>
    /// Drives FixedUpdate and OnSpinClicked: Ready spins freely, Stopping slows down, Claim waits
    /// for a tap, and Closed (or any other value) stops both motion and tap handling.
    /// </summary>
    private LuckySpinState state;
    private LuckySpinResult result;
    /// <summary>
    /// Wheel z rotation in degrees, in [0, 360), chosen by CalculateTargetAngle when the player
    /// taps to stop.
    /// </summary>
    private float targetAngle;

    /// <summary>
    /// Set by the rewarded event and consumed by the closed event, so a hint is granted only when a
    /// reward came before the close.
    /// </summary>
    private bool isRewarded;

    private bool shouldLaunchLuckySpin;

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        state = LuckySpinState.Ready;

        packAText.text = string.Format("{0}", GetDiamonds(LuckySpinResult.DiamondPackA));
        packBText.text = string.Format("{0}", GetDiamonds(LuckySpinResult.DiamondPackB));
        packCText.text = string.Format("{0}", GetDiamonds(LuckySpinResult.DiamondPackC));
        packDText.text = string.Format("{0}", GetDiamonds(LuckySpinResult.DiamondPackD));

        // The button reads this during Ready; OnSpinStopped replaces it with CLAIM.
        spinButtonText.text = "TAP TO STOP";
        // The result overlay starts fully transparent and fades in only in OnSpinStopped.
        UnityUtil.SetAlpha(resultMaskImage, 0);
        UnityUtil.SetAlpha(resultLightImage, 0);
        UnityUtil.SetAlpha(resultLightImageLeft, 0);
        resultCanvasGroup.alpha = 0;

        // The full-screen tap button and the spin button both route to OnSpinClicked, which acts
        // on the current state.
        tapButton.onClick.AddListener(OnSpinClicked);
        spinButton.onClick.AddListener(OnSpinClicked);
        closeButton.onClick.AddListener(OnCloseClicked);

        // Listeners are registered by method name, so these strings must match the private
        // handlers below; WillClose removes the same pair.
        Reg.EventDispatcher.AddEventListener(AppEventType.LuckySpinRewarded, "OnLuckySpinRewarded", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.LuckySpinClosed, "OnLuckySpinClosed", this);

        Reg.PlatformAPI.ReportEvent("lucky_spin_panel", "show", "");
    }

    protected override void WillClose()
    {
        tapButton.onClick.RemoveAllListeners();
        spinButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LuckySpinRewarded, "OnLuckySpinRewarded", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LuckySpinClosed, "OnLuckySpinClosed", this);

        base.WillClose();
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so each step's rotation works
    /// out to degrees per second.
    /// </summary>
    void FixedUpdate()
    {
        switch (state)
        {
            case LuckySpinState.Ready:
                // spin constantly
                SpinUpdate(SPIN_SPEED);
                ParticleSystemUpdate(SPIN_SPEED);
                break;
            case LuckySpinState.Stopping:
                // spin to target
                SpinToTarget(targetAngle);
                break;
            default:
                break;
        }
    }

 
    /// <summary>
    /// Rotates the particle image by speed times the step time and returns the degrees applied; it
    /// runs at full speed in Ready and while Stopping.
    /// </summary>
    float ParticleSystemUpdate(float speed)
    {
        Vector3 eulerAngle = particleSystemImage.transform.rotation.eulerAngles;
        float delta = speed * Time.deltaTime;
        eulerAngle.z += delta;

        if (eulerAngle.z > 360)
        {
           eulerAngle.z -= 360;
        } else if (eulerAngle.z < 360)
			{
            eulerAngle.z += 360;
			}
        particleSystemImage.transform.eulerAngles = eulerAngle;
        return delta;
    }
    
    /// <summary>
    /// Advances the wheel's z rotation by speed * Time.deltaTime degrees; SpinToTarget passes a
    /// reduced speed here to slow the wheel.
    /// </summary>
    float SpinUpdate(float speed)
    {
        Vector3 eulerAngle = spinImage.transform.rotation.eulerAngles;
        float delta = speed * Time.deltaTime;
        eulerAngle.z += delta;

        if (eulerAngle.z > 360)
        {
            eulerAngle.z -= 360;
        } else if (eulerAngle.z < 360)
        {
            eulerAngle.z += 360;
        }
        spinImage.transform.eulerAngles = eulerAngle;
        return delta;
    }

    /// <summary>
    /// Slows the wheel toward targetRotation based on how far it still has to travel in the
    /// direction of increasing z, and finishes the spin once it is close enough.
    /// </summary>
    void SpinToTarget(float targetRotation)
    {
        float deltaMax = 100.0f;
        float deltaMin = 1;
        Vector3 eulerAngle = spinImage.transform.rotation.eulerAngles;



        // Distance left in the spin direction, wrapped to be non-negative: a target of 185 with
        // the wheel at 200 gives -15 + 360 = 345, so the wheel keeps turning almost a full circle
        // instead of reversing.
        float diff = targetRotation - eulerAngle.z;
        if (diff < 0)
        {
            diff += 360;
        }

        // Beyond 100 degrees the wheel spins at full speed; below that the speed is proportional
        // to the distance, so 50 degrees left gives a factor of 0.5, or 135 degrees per second.
        // Within 1 degree it snaps to the target.
        if (diff > deltaMin)
        {
            if(diff > deltaMax)
            {
                diff = 1;
            }
            else
            {
                diff /= deltaMax;
            }
            SpinUpdate(SPIN_SPEED * diff);
            ParticleSystemUpdate(SPIN_SPEED);
        }
        else
        {
            // Snapping makes the final angle exactly the target. OnSpinStopped then moves state
            // out of Stopping, so this branch runs once per spin.
            eulerAngle.z = targetRotation;
            spinImage.transform.eulerAngles = eulerAngle;
            for (int i = 0; i < particleSystemLuckys.Length; i++)
            {
                particleSystemLuckys[i].Stop();
            }

            OnSpinStopped();
        }
    }

    void OnSpinStopped()
    {
        // With the ad loaded, diamond results skip the claim screen: the dialog closes and the ad
        // reward dialog opens with multiplier 6 for pack A, 3 for B and 2 for C and D. Hint
        // results fall through to the claim screen.
        if (IsLuckySpinAdLoaded())
        {
            switch (result)
            {
                case LuckySpinResult.DiamondPackA:
                    state = LuckySpinState.Closed;
                    Close ();
                    AddDiamondsWithAds (GetDiamonds (result), 6, result);
                    return;
                case LuckySpinResult.DiamondPackB:
                    state = LuckySpinState.Closed;
                    Close ();
                    AddDiamondsWithAds (GetDiamonds (result), 3, result);
                    return;
                case LuckySpinResult.DiamondPackC:
                    state = LuckySpinState.Closed;
                    Close ();
                    AddDiamondsWithAds (GetDiamonds (result), 2, result);
                    return;
                case LuckySpinResult.DiamondPackD:
                    state = LuckySpinState.Closed;
                    Close ();
                    AddDiamondsWithAds (GetDiamonds (result), 2, result);
                    return;
            }
        }

		// Claim makes the next tap on either button call Claim; re-enabling the spin button undoes
		// the disable from the Ready tap.
		state = LuckySpinState.Claim;
		spinButton.interactable = true;
		spinButtonText.text = "CLAIM";

		// Fades the overlay in over 0.25 s, then scales the prize container to 1.5, back to 1 and
		// to 1.2 before starting the glint; SetUpdate(true) runs the sequence on unscaled time.
		Sequence seq = DOTween.Sequence();
		seq.Insert(0f, resultMaskImage.DOFade(1f, 0.25f));
		seq.Insert(0f, resultLightImage.DOFade(0.5f, 0.25f));
		seq.Insert(0f, resultLightImageLeft.DOFade(0.5f, 0.25f));
		seq.Insert(0f, resultCanvasGroup.DOFade(1f, 0.25f));
		seq.Append(resultContainer.DOScale(1.5f, 0.25f));
		seq.Append(resultContainer.DOScale(1f, 0.35f));
		seq.Append(resultContainer.DOScale(1.2f, 0.25f));
		seq.AppendCallback(() =>
		{
			particleSystemGlint.Play();
		});
		seq.SetUpdate(true);

		// A result with no prefab slot still gets the claim screen, just without a prize object.
		if ((int) result >= resultObjs.Length)
		{
			return;
		}

		// init result
		GameObject resultObject = Instantiate(resultObjs[(int) result]);
		resultObject.transform.SetParent(resultContainer, false);
		switch (result)
		{
		case LuckySpinResult.DiamondPackA:
		case LuckySpinResult.DiamondPackB:
		case LuckySpinResult.DiamondPackC:
		case LuckySpinResult.DiamondPackD:
			// Diamond prizes show their amount in the prefab's first child Text.
			resultObject.GetComponentInChildren<Text>().text = string.Format("{0}", GetDiamonds(result));
			break;
		}
    }

    void OnSpinClicked()
    {
        SoundHelper.Button();
        // Taps in Stopping or Closed match no case and only play the button sound.
        switch (this.state)
        {
            case LuckySpinState.Ready:
                {
                    this.state = LuckySpinState.Stopping;
                    // Only the spin button is disabled; taps on the tap button during Stopping are
                    // ignored by the state switch.
                    this.spinButton.interactable = false;
                    // GenerateResult must run first because CalculateTargetAngle and ReportResult
                    // both read the result field.
                    GenerateResult();
                    this.targetAngle = CalculateTargetAngle(this.result);
                    ReportResult();

                    UserBehaviorUtil.TrackUserBehavior("lucky_spin", "tap_to_stop", true);
                    FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_taptostop");
                    break;
                }
            case LuckySpinState.Claim:
                {
                    Claim();
                    UserBehaviorUtil.TrackUserBehavior("lucky_spin", "claim", true);
                    break;
                }
        }
    }

    /// <summary>
    /// Sends the result to the platform event report: the diamond amount for packs, hint or adhint
    /// otherwise.
    /// </summary>
    void ReportResult()
    {
        switch (this.result)
        {
            case LuckySpinResult.DiamondPackA:
            case LuckySpinResult.DiamondPackB:
            case LuckySpinResult.DiamondPackC:
            case LuckySpinResult.DiamondPackD:
                Reg.PlatformAPI.ReportEvent("lucky_spin_panel", "result", string.Format("{0}", GetDiamonds(result)));
                break;
            case LuckySpinResult.UseHint:
                Reg.PlatformAPI.ReportEvent("lucky_spin_panel", "result", "hint");
                break;
            case LuckySpinResult.WatchAdToHint:
                Reg.PlatformAPI.ReportEvent("lucky_spin_panel", "result", "adhint");
                break;
        }
    }

    void OnCloseClicked()
    {
        Reg.PlatformAPI.ReportEvent("lucky_spin_panel", "close", "");
        Close();
        UserBehaviorUtil.TrackUserBehavior("lucky_spin", "close", true);
        FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_close");
    }

    bool IsLuckySpinAdLoaded()
    {
        return AppHintRewardAd.LuckySpin.IsLoadedWhenShow();
    }

    /// <summary>
    /// The very first spin always yields a free hint. Later rolls run from 0 to 99. With the ad
    /// loaded: 0–34 is the ad hint (35%), 35–64 pack A (30%), 65–84 B (20%), 85–89 C, 90–94 D and
    /// 95–99 a free hint (5% each). Without the ad, 0–34 also falls to pack A, raising it to 65%.
    /// </summary>
    void GenerateResult()
    {
        if (UserStrategy.IsFirstLuckySpin())
        {
            result = LuckySpinResult.UseHint;
            UserStrategy.MarkSpinned();
            return;
        }

        int roll = Random.Range(0, 100);
        if (roll < 35 && IsLuckySpinAdLoaded())
        {
            result = LuckySpinResult.WatchAdToHint;
        }
        else if (roll < 65)
        {
            result = LuckySpinResult.DiamondPackA;
        }
        else if (roll < 85)
        {
            result = LuckySpinResult.DiamondPackB;
        }
        else if (roll < 90)
        {
            result = LuckySpinResult.DiamondPackC;
        }
        else if (roll < 95)
        {
            result = LuckySpinResult.DiamondPackD;
        }
        else
        {
            result = LuckySpinResult.UseHint;
        }

        UserStrategy.MarkSpinned();
    }

    /// <summary>
    /// Each result owns a 60-degree slot centered on its index times 60. The random offset keeps
    /// the stop at least 3 degrees inside both edges of the slot.
    /// </summary>
    float CalculateTargetAngle(LuckySpinResult spinResult)
    {
        float targetAngle = 0;
        float gridAngle = 60;

        switch (spinResult)
        {
            case LuckySpinResult.WatchAdToHint:
                targetAngle = 0 * gridAngle;
                break;
            case LuckySpinResult.DiamondPackB:
                targetAngle = 1 * gridAngle;
                break;
            case LuckySpinResult.DiamondPackC:
                targetAngle = 2 * gridAngle;
                break;
            case LuckySpinResult.DiamondPackA:
                targetAngle = 3 * gridAngle;
                break;
            case LuckySpinResult.UseHint:
                targetAngle = 4 * gridAngle;
                break;
            case LuckySpinResult.DiamondPackD:
                targetAngle = 5 * gridAngle;
                break;
        }

        // range = 60 / 2 - 3 = 27, so the float Random.Range shifts the target by up to 27 degrees
        // either way.
        float range = gridAngle / 2 - 3;
        targetAngle += Random.Range(-range, range);
        // Only slot 0 can go negative, for example -10 becomes 350; the highest slot, 300 + 27,
        // stays below 360, so the target is always in [0, 360).
        if (targetAngle < 0)
        {
            targetAngle += 360;
        }

        return targetAngle;
    }

    /// <summary>
    /// State becomes Closed first so later taps do nothing. The ad-hint branch leaves the dialog
    /// open; OnLuckySpinClosed closes it when the video ends and grants the hint if a reward event
    /// was received.
    /// </summary>
    void Claim()
    {
        this.state = LuckySpinState.Closed;
        switch (this.result)
        {
            case LuckySpinResult.DiamondPackA:
            case LuckySpinResult.DiamondPackB:
            case LuckySpinResult.DiamondPackC:
            case LuckySpinResult.DiamondPackD:
                this.Close();
                AddDiamonds(GetDiamonds(result));
                break;
            case LuckySpinResult.UseHint:
                this.Close();
                Reg.EventDispatcher.DispatchEvent(AppEventType.UseHintFree);
                FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_hint_claim");
                break;
            case LuckySpinResult.WatchAdToHint:
                VideoController.Instance.TryLookVideo("lucky_spin");
                UserBehaviorUtil.TrackUserBehavior("lucky_spin", "watch_video", true);
                FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_adhint_claim");
                break;
            default:
                this.Close();
                break;
        }
    }

    /// <summary>
    /// The multiplier defaults to 1, and Claim passes only the base amount.
    /// </summary>
    void AddDiamonds(int diamonds, int multiplier = 1)
    {
        AddDiamondsDialog.AddDiamonds(diamonds * multiplier);
    }

    /// <summary>
    /// Passes the base amount, multiplier and result to the ad reward dialog, stacked over the
    /// current dialogs and tagged with the lucky_spin_panel tracking name.
    /// </summary>
    void AddDiamondsWithAds(int diamonds, int multiplier, LuckySpinResult spinResult)
    {
        MessageTracking tracking = new MessageTracking();
        tracking.Name = "lucky_spin_panel";
        AdRewardDialogContext context = new AdRewardDialogContext(diamonds, multiplier, spinResult, tracking);
        context.ShouldLaunchLuckySpin = this.shouldLaunchLuckySpin;
        DialogManager.ShowDialog(DialogType.AdRewardDialog, context, DialogShowOption.STACK);
    }

    /// <summary>
    /// Prize amounts are A 10, B 20, C 40 and D 60; hint results give 0.
    /// </summary>
    int GetDiamonds(LuckySpinResult value)
    {
        switch (value)
        {
            case LuckySpinResult.DiamondPackA:
				return 10;
            case LuckySpinResult.DiamondPackB:
				return 20;
            case LuckySpinResult.DiamondPackC:
				return 40;
            case LuckySpinResult.DiamondPackD:
				return 60;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only records the reward; the hint is granted when the close event arrives.
    /// </summary>
    private void OnLuckySpinRewarded(AppEvent evt)
    {
        this.isRewarded = true;
    }

    /// <summary>
    /// Always closes, but dispatches the free hint only if a reward arrived first and the result is
    /// WatchAdToHint. Clearing the flag stops one reward from granting twice.
    /// </summary>
    private void OnLuckySpinClosed(AppEvent evt)
    {
        Close();

        if (!this.isRewarded)
        {
            return;
        }

        this.isRewarded = false;
        switch (this.result)
        {
            case LuckySpinResult.WatchAdToHint:
                Reg.EventDispatcher.DispatchEvent(AppEventType.UseHintFree);
                break;
        }
    }

    private void OnLuckySpinNotifyVideoRewarded(AppEvent evt)
    {
        this.isRewarded = true;
    }

    private void OnLuckySpinNotifyVideoClosed(AppEvent evt)
    {
        Close();

        if (!this.isRewarded)
        {
            return;
        }

        this.isRewarded = false;
        switch (this.result)
        {
            case LuckySpinResult.WatchAdToHint:
                Reg.EventDispatcher.DispatchEvent(AppEventType.UseHintFree);
                break;
        }
    }
}
