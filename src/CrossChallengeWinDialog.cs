/*
 * Win screen for the cross challenge that pops in a crown and title, then its Continue button
 * closes it and opens the reward dialog with the reward flag set, so that dialog pays today's
 * diamonds. Escape is disabled, so the button is the only way forward.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CrossChallengeWinDialog : DialogBase<DialogContext>
{
	[SerializeField]
	private Image crownImage;

	[SerializeField]
	private Image titleImage;

	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Button continueButton;

	public override DialogType DialogType => DialogType.CrossChallengeWinDialog;

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		ShowAni();
		continueButton.onClick.AddListener(OnContinueClicked);
	}

	protected override void WillClose()
	{
		continueButton.onClick.RemoveAllListeners();
	}

	public override bool ShouldCloseOnEscape()
	{
		return false;
	}

	private void OnContinueClicked()
	{
		SoundHelper.Button();
		Close();
		// isReward true lets the reward dialog grant today's streak diamonds.
		DialogManager.ShowDialog(DialogType.CrossChallengeRewardDialog, new CrossChallengeRewardContext(isReward: true, "CrossChallenge"), DialogShowOption.STACK);
	}

	private void ShowAni()
	{
		// The crown scales at once; the title image and text join with a 0.3 s delay.
		Sequence sequence = DOTween.Sequence();
		sequence.Append(DoScale(crownImage.rectTransform, 0f));
		sequence.Join(DoScale(titleImage.rectTransform, 0.3f));
		sequence.Join(DoScale(titleText.rectTransform, 0.3f));
	}

	private Tweener DoScale(RectTransform rectTransform, float delay)
	{
		// Grows to 1.2x over 0.3 s, then settles back to 1x over 0.2 s with an overshoot ease.
		return rectTransform.DOScale(Vector3.one*1.2f, 0.3f).OnComplete(delegate
		{
			rectTransform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
		}).SetDelay(delay);
	}
}
