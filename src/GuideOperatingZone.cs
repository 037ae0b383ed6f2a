/*
 * Runs an in-level tutorial overlay: a panel dims the board, only the letter box for the current
 * step stays clickable, and a hand image pulses over it in a looping DOTween sequence. Steps
 * advance through the MoveNextGuideLetter and MoveNextGuide events, which Initialize registers and
 * Dispose removes. A single Sequence field holds the running animation, so each new animation
 * first stops the previous one. SetInfo must be called before a step runs, because step bounds
 * come from the level's answer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GuideOperatingZone : MonoBehaviour {

	public CanvasGroup panel;
	public Image guideHand;
	public Image guideHand2;
	public Text guideTipText;

	protected LevelProgressInfo progressInfo;
	public List<LetterBox> letterBoxes;

	/// <summary>
	/// Index into progressInfo.Letters; -1 means no step is shown yet, so the first advance lands
	/// on 0 (or on 1 in the custom order).
	/// </summary>
	private int guideStep = -1;
	/// <summary>
	/// Set by MoveToNextGuide step 1 and not reset in this class; once true, letter steps follow
	/// the fixed order 1, 0, 2, 3 instead of counting up.
	/// </summary>
	private bool isCustomHandSequence;

	private Sequence tweener;

	#region Class functions

	public virtual void Initialize() {
		Reg.EventDispatcher.AddEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this, false);
		Reg.EventDispatcher.AddEventListener(AppEventType.MoveNextGuide, "MoveToNextGuide", this, false);
	}

	public virtual void Dispose() {

		Reg.EventDispatcher.RemoveEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this, false);
		Reg.EventDispatcher.RemoveEventListener(AppEventType.MoveNextGuide, "MoveToNextGuide", this, false);
	}

	public void Clear() {
		tweener.Kill(false);
		tweener = null;
	}

	public void SetInfo(LevelProgressInfo info) {
		progressInfo = info;
	}

	/// <summary>
	/// Finishes any running sequence and resets the step to -1. With isStart the first letter guide
	/// shows at once; otherwise both hands stay hidden until an event arrives.
	/// </summary>
	public void StartGuide(List<LetterBox> boxs, bool isStart) {
		if (tweener != null) {
			tweener.Complete();
			tweener = null;
		}
		letterBoxes = boxs;
		guideStep = -1;
		if (isStart) {
			guideHand.gameObject.SetActive(true);
			guideHand2.gameObject.SetActive(false);

			MoveToNextGuideLetter(null);
		} else {
			guideHand.gameObject.SetActive(false);
			guideHand2.gameObject.SetActive(false);
		}
	}

	public void StartColorClickGuide() {
		if (tweener != null) {
			tweener.Complete();
			tweener = null;
		}
		panel.gameObject.SetActive(true);
		panel.alpha = 1f;

		guideHand.gameObject.SetActive(false);
		StartClickHand(guideHand2);
		UserStrategy.DoneColorClickGuide();
	}

	#endregion

	private static Action gb;
	#region AppEvent

	public void MoveToNextGuide(AppEvent<int> eve) {
		// A null event counts as step 0, which does nothing here.
		int step = eve != null ? eve.Data : 0;
		if (step == 1) {
			panel.gameObject.SetActive(true);
			panel.alpha = 1f;

			guideStep = -1;

			StarTipText("Two yellow squares with wrong place, so swap them.");
			isCustomHandSequence = true;
			MoveToNextGuideLetter(null);
			guideHand2.gameObject.SetActive(false);
		} else if (step == 2) {
			HideGuide();
		}
	}

	public void MoveToNextGuideLetter(AppEvent<int> eve) {
		if (panel == null || guideHand2 == null || guideHand == null) return;
		// Data 1 hides the second hand and the panel without advancing. Data 0 (also used for a
		// null event) advances, except on level 3 before the custom sequence has begun.
		int actionType = eve != null ? eve.Data : 0;

		if (actionType == 1) {
			guideHand2.gameObject.SetActive(false);
			panel.gameObject.SetActive(false);

			return;
		}
		if (actionType == 0) {
			if (GameData.CurrentLevel == 3 && !isCustomHandSequence) {
				return;
			}
		}

		// From -1, four advances give 1, 0, 2, 3, and reaching 3 records the clue-area guide as
		// done. Later calls match no branch, so the step stays at 3.
		if (isCustomHandSequence) {
			if (guideStep == -1) {
				guideStep = 1;
			} else if (guideStep == 1) {
				guideStep = 0;
			} else if (guideStep == 0) {
				guideStep = 2;
			} else if (guideStep == 2) {
				guideStep++;
				UserStrategy.DoneCluesAreaGuide();
			}
		} else {
			guideStep++;
		}

		// Once the step reaches the answer length, the guide fades out. For example, with a
		// 3-letter answer, step 3 hides it.
		if (guideStep < progressInfo.Answer.Length) {
			panel.gameObject.SetActive(true);
			panel.alpha = 1f;

			// Every box is locked first, then boxes whose letter equals Letters[guideStep] are
			// unlocked. The hand goes to the box at index guideStep.
			foreach (var item in letterBoxes) {
				item.SetClickable(false);
				if (item.LetterInfo.Letter == progressInfo.Letters[guideStep]) {
					item.SetClickable(true);
					SetHandPosition(guideHand, guideStep);
					StartClickHand(guideHand);
				}
			}
		} else {
			HideGuide();
		}
	}

	#endregion

	//------------------------------------------------------------------------
	#region Private Methods

	private void HideGuide() {
		// Fades only a fully visible panel, so calls made during a fade, when alpha is below 1, do
		// nothing. When the fade ends, every box is unlocked.
		if (panel.gameObject.activeSelf && panel.alpha == 1f) {
			tweener.Kill(false);
			tweener = null;
			tweener = DOTween.Sequence();
			tweener.Append(panel.DOFade(0f, 0.1f)).OnComplete(() => { 
				foreach (var item in letterBoxes) {
					item.SetClickable(true);
				}
				panel.gameObject.SetActive(false); 
			});
		}
	}

	private void StarTipText(string msg) {
		guideTipText.gameObject.SetActive(true);
		TextUpdateAnimation textAnimation = guideTipText.GetComponent<TextUpdateAnimation>();
		textAnimation.StartEffect(msg, () => {
		});
	}

	private void SetHandPosition(Image hand, int index) {
		RectTransform target = letterBoxes[index].myRectTransform;
		// Offsets the hand one unit right and one unit down from the box's world position.
		hand.rectTransform.position = target.position + new Vector3(1, -1);
	}

	private void StartClickHand(Image hand) {
		tweener.Kill(false);
		tweener = null;

		hand.gameObject.SetActive(true);
		hand.transform.SetAsLastSibling();
		hand.transform.localScale = Vector3.one;

		tweener = DOTween.Sequence();
		// Each loop shrinks the hand to 0.8 over 0.5s, holds for 0.2s, then grows it back over
		// 0.5s, 1.2s in all. SetLoops(-1) repeats this until the sequence is killed.
		tweener.Append(hand.rectTransform.DOScale(0.8f, 0.5f));
		tweener.AppendInterval(0.2f);
		tweener.Append(hand.rectTransform.DOScale(1f, 0.5f));
		tweener.SetLoops(-1);
	}


	#endregion
}
