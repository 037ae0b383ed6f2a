/*
 * Counts the diamond total shown on a CoinCanvas up to a target over half a second. SetCoins and
 * DiamondCountChanged events set the target. A decrease or an unanimated set jumps straight to it,
 * while an increase starts a countdown that Update spends frame by frame.
 */
using DG.Tweening;
using UnityEngine;

public class CoinAnim : MonoBehaviour
{
	[SerializeField]
	private CoinCanvas coinCanvas;

	private float animationDuration = 0.5f;

	private float countDownTime;

	private float lastTime;

	private int numCoins;

	private void Awake()
	{
		if (null == this.coinCanvas)
		{
			this.coinCanvas = base.GetComponent<CoinCanvas>();
		}
		Reg.EventDispatcher.AddEventListener(AppEventType.DiamondCountChanged, "OnDiamondCountChanged", this, false);
	}

	private void OnDestroy()
	{
		Reg.EventDispatcher.RemoveEventListener(AppEventType.DiamondCountChanged, "OnDiamondCountChanged", this, false);
	}

	public void SetCoins(int coins, bool animated = true)
	{
		this.numCoins = coins;
		// Resetting lastTime makes the first step measure from this call.
		this.lastTime = Time.realtimeSinceStartup;
		this.UpdateCoinCount(animated);
	}

	private void Start()
	{
		this.SetCoins(CurrencyManager.DiamondCount, false);
	}

	private void OnDiamondCountChanged(AppEvent<int> evt)
	{
		this.numCoins = evt.Data;
		this.UpdateCoinCount(true);
	}

	private void Update()
	{
		if (this.countDownTime > 0f)
		{
			// The step runs in a DOTween sequence callback rather than directly in Update.
			DOTween.Sequence().AppendCallback(delegate()
			{
				float elapsed = Time.realtimeSinceStartup - this.lastTime;
				int value = this.coinCanvas.GetValue();
				// Each step closes a share of the gap equal to elapsed time over remaining time;
				// 0.1 s into 0.5 s with a gap of 100 adds 20.
				int step = (int)(elapsed / this.countDownTime * (float)(this.numCoins - value));
				this.countDownTime -= elapsed;
				if (this.countDownTime <= 0f)
				{
					// When time runs out the exact target is set, so int truncation cannot leave
					// the count short.
					this.coinCanvas.SetValue(this.numCoins, false);
				}
				else
				{
					this.coinCanvas.SetValue(value + step, false);
				}
			});
		}
		this.lastTime = Time.realtimeSinceStartup;
	}

	private void UpdateCoinCount(bool animated)
	{
		if (!animated)
		{
			this.coinCanvas.SetValue(this.numCoins, false);
		}
		else if (this.coinCanvas.GetValue() > this.numCoins)
		{
			this.coinCanvas.SetValue(this.numCoins, false);
		}
		else
		{
			this.countDownTime = this.animationDuration;
		}
	}
}
