/*
 * Pulses the bomb icon as a hint after enough rejected words in a level. Each ILLEGAL_WORD event
 * counts a try. Once the count reaches the threshold for the current level, a looping
 * scale-and-glow sequence plays, but only if the player can afford a bomb or OperatingZone reports
 * no useless letters. Entering a level resets the count. Using a bomb resets it and blocks hints
 * until the next reset. isIdelState stops a second pulse from starting while one is playing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BombPoint : MonoBehaviour
{
	[SerializeField]
	private Image bombImage;

	[SerializeField]
	private Image lightImage;

	private int tryCount;

	private Sequence sequence;

	private bool isOverPoint;

	private void Awake()
	{
		Reg.EventDispatcher.AddEventListener(AppEventType.ILLEGAL_WORD, "AddTry", this, false);
		Reg.EventDispatcher.AddEventListener(AppEventType.UseBomb, "UseBomb", this, false);
		Reg.EventDispatcher.AddEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
	}

	private void OnDestroy()
	{
		Reg.EventDispatcher.RemoveEventListener(AppEventType.ILLEGAL_WORD, "AddTry", this, false);
		Reg.EventDispatcher.RemoveEventListener(AppEventType.UseBomb, "UseBomb", this, false);
		Reg.EventDispatcher.RemoveEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
		this.sequence.Kill(false);
		this.sequence = null;
	}

	private void OnEnterLevel(AppEvent evt)
	{
		this.ResetTry();
	}

	private void UseBomb(AppEvent evt)
	{
		this.ResetTry();
		this.isOverPoint = true;
	}

	private void AddTry(AppEvent evt)
	{
		// A -1 threshold means hints are off for this level; isOverPoint blocks hints after a bomb
		// was used.
		if (this.ActiveFromTry() == -1 || this.isOverPoint)
		{
			return;
		}
		this.tryCount++;
		// Because the check is >=, every rejected word past the threshold tries again;
		// PlayBombPoint drops those tries while a pulse is running.
		if (this.tryCount >= this.ActiveFromTry())
		{
			if (this.CheckDiamond())
			{
				this.PlayBombPoint();
			}
			else if (null != OperatingZone.Instance && string.IsNullOrEmpty(OperatingZone.Instance.GetAllUselessletter()))
			{
				// This fallback pulses even without diamonds when GetAllUselessletter returns null
				// or empty.
				this.PlayBombPoint();
			}
		}
	}

	private void ResetTry()
	{
		this.tryCount = 0;
		this.isOverPoint = false;
		if (null != this.sequence)
		{
			this.sequence.Kill(false);
			this.bombImage.transform.localScale = Vector3.one;
			this.isIdelState = true;
		}
	}

	private void PlayBombPoint()
	{
		if (!this.isIdelState)
		{
			return;
		}
		// Restores the resting scale and the hidden, transparent glow, so a pulse killed halfway
		// does not leave the icon enlarged.
		if (null != this.sequence)
		{
			this.sequence.Kill(false);
			this.bombImage.transform.localScale = Vector3.one;
			this.lightImage.transform.localScale = Vector2.one * 0.5f;
			this.lightImage.color = new Color(1f, 1f, 1f, 0f);
			this.lightImage.gameObject.SetActive(false);
		}
		this.isIdelState = false;
		this.sequence = DOTween.Sequence();
		// Each loop starts a separate glow sequence. The glow fades in over 0.6 s and then out
		// over 0.2 s, while it scales from 0.5 to 1 over 1 s; after that it is hidden and reset.
		this.sequence.AppendCallback(delegate()
		{
			Sequence seq = DOTween.Sequence();
			seq.AppendCallback(delegate()
			{
				this.lightImage.gameObject.SetActive(true);
			});
			seq.Append(this.lightImage.DOFade(1f, 0.6f).OnComplete(delegate
			{
				this.lightImage.DOFade(0f, 0.2f);
			}));
			seq.Join(this.lightImage.transform.DOScale(1f, 1f).OnComplete(delegate
			{
				this.lightImage.transform.localScale = Vector2.one * 0.5f;
				this.lightImage.gameObject.SetActive(false);
			}));
			seq.AppendCallback(delegate()
			{
				seq.Kill(false);
			});
		});
		// The bomb grows to 1.3 and back in 1 s per loop. Three loops take about 3 s, and only
		// then does OnComplete re-arm the pulse and restart the count, unless a reset kills it sooner.
		this.sequence.Append(this.bombImage.transform.DOScale(1.3f, 0.5f).SetLoops(2, LoopType.Yoyo)).OnComplete(delegate
		{
			this.isIdelState = true;
			this.ResetTry();
		});
		this.sequence.SetLoops(3);
	}

	private bool CheckDiamond()
	{
		// True with at least 60 diamonds or any free bomb; 59 diamonds and no free bomb gives
		// false.
		return CurrencyManager.DiamondCount >= 60 || CurrencyManager.GetFreeBombCount() > 0;
	}

	/// <summary>
	/// Levels 5 to 13 need 5 rejected words and levels 14 to 20 need 7; level 16 gives 7, and level
	/// 3 gives -1.
	/// </summary>
	private int ActiveFromTry()
	{
		int currentLevel = GameData.CurrentLevel;
		int result = -1;
		if (currentLevel >= 5 && currentLevel <= 13)
		{
			result = 5;
		}
		else if (currentLevel >= 14 && currentLevel <= 20)
		{
			result = 7;
		}
		else
		{
			result = -1;
		}
		return result;
	}

	private bool isIdelState = true;
}
