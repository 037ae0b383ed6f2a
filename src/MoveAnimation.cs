/*
 * Slides a UI panel in from one screen edge and back out again. Awake records the panel's resting
 * coordinate on the chosen axis as originValue and moves the panel length units past that edge.
 * Show and Dismiss then tween between that hidden spot and originValue. Each call kills the
 * running sequence before building a new one, so a Dismiss that interrupts a Show starts from
 * wherever the panel is.
 */
using UnityEngine;
using DG.Tweening;

public class MoveAnimation : MonoBehaviour {

	/// <summary>
	/// length is the hidden offset, distance is the overshoot past the rest position, and delayTime
	/// is the total duration of both Show and Dismiss.
	/// </summary>
	public float length = 190f;
	public float distance = 30f;
	public float delayTime = 0.4f;

	[SerializeField]
	RectTransform myTransform;

	public enum Direction {
		Left = 0,
		Right = 1,
		Bottom = 2,
		Top = 3,
	}

	public Direction direction;
	/// <summary>
	/// Set only once in Awake, so direction must be set before Awake runs. Changing it later would
	/// apply an x value on the y axis or the reverse.
	/// </summary>
	float originValue;

	Sequence sequence;

	/// <summary>
	/// Falls back to this object's RectTransform when nothing is assigned in the Inspector.
	/// </summary>
	void Awake () {
		if (null == myTransform) {
			myTransform = GetComponent<RectTransform> ();
		}

		switch (direction) {
		case Direction.Left:
			originValue = myTransform.anchoredPosition.x;
			myTransform.anchoredPosition = new Vector2 (originValue - length, myTransform.anchoredPosition.y);
			break;
		case Direction.Right:
			originValue = myTransform.anchoredPosition.x;
			myTransform.anchoredPosition = new Vector2 (originValue + length, myTransform.anchoredPosition.y);
			break;
		case Direction.Bottom:
			originValue = myTransform.anchoredPosition.y;
			myTransform.anchoredPosition = new Vector2 (myTransform.anchoredPosition.x, originValue - length);
			break;
		case Direction.Top:
			originValue = myTransform.anchoredPosition.y;
			myTransform.anchoredPosition = new Vector2 (myTransform.anchoredPosition.x, originValue + length);
			break;
		default:
			break;
		}
	}

	void OnDestroy (){
		sequence.Kill ();
		sequence = null;
	}

	/// <summary>
	/// Snaps to the hidden spot, then overshoots inward, bounces back by a third of distance and
	/// settles. The three timed steps take half, a quarter and a quarter of delayTime. Example for
	/// Left with origin 0 and the default values: jump to -190, move to 30 in 0.2 s, to -10 in 0.1
	/// s, then to 0 in 0.1 s.
	/// </summary>
	public void Show () {
		sequence.Kill ();
		sequence = null;
		sequence = DOTween.Sequence ();

		switch (direction) {
		case Direction.Left:
			// The zero-duration first step resets the start point, so Show replays the full slide
			// even when the panel is already in view.
			sequence.Append (myTransform.DOAnchorPosX (originValue - length, 0, false));
			sequence.Append (myTransform.DOAnchorPosX (originValue + distance, delayTime / 4.0f * 2.0f, false).SetEase (Ease.OutQuart));
			sequence.Append (myTransform.DOAnchorPosX (originValue - (distance / 3.0f), delayTime / 4.0f, false).SetEase (Ease.InOutCubic));
			sequence.Append (myTransform.DOAnchorPosX (originValue, delayTime / 4.0f, false).SetEase (Ease.InQuad));

			break;
		case Direction.Right:
			sequence.Append (myTransform.DOAnchorPosX (originValue + length, 0, false));
			sequence.Append (myTransform.DOAnchorPosX (originValue - distance, delayTime / 4.0f * 2.0f, false).SetEase (Ease.OutQuart));
			sequence.Append (myTransform.DOAnchorPosX (originValue + (distance / 3.0f), delayTime / 4.0f, false).SetEase (Ease.InOutCubic));
			sequence.Append (myTransform.DOAnchorPosX (originValue, delayTime / 4.0f, false).SetEase (Ease.InQuad));
			break;
		case Direction.Bottom:
			sequence.Append (myTransform.DOAnchorPosY (originValue - length, 0, false));
			sequence.Append (myTransform.DOAnchorPosY (originValue + distance, delayTime / 4.0f * 2.0f, false).SetEase (Ease.OutQuart));
			sequence.Append (myTransform.DOAnchorPosY (originValue - (distance / 3.0f), delayTime / 4.0f, false).SetEase (Ease.InOutCubic));
			sequence.Append (myTransform.DOAnchorPosY (originValue, delayTime / 4.0f, false).SetEase (Ease.InQuad));
			break;
		case Direction.Top:
			sequence.Append (myTransform.DOAnchorPosY (originValue + length, 0, false));
			sequence.Append (myTransform.DOAnchorPosY (originValue - distance, delayTime / 4.0f * 2.0f, false).SetEase (Ease.OutQuart));
			sequence.Append (myTransform.DOAnchorPosY (originValue + (distance / 3.0f), delayTime / 4.0f, false).SetEase (Ease.InOutCubic));
			sequence.Append (myTransform.DOAnchorPosY (originValue, delayTime / 4.0f, false).SetEase (Ease.InQuad));
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Slides straight back to the hidden spot over delayTime with no bounce. The callback, if
	/// given, runs when that tween completes, not when the sequence is killed first by another Show
	/// or Dismiss.
	/// </summary>
	public void Dismiss (TweenCallback callback = null) {
		sequence.Kill ();
		sequence = null;
		sequence = DOTween.Sequence ();
		switch (direction) {
		case Direction.Left:
			sequence.Append (myTransform.DOAnchorPosX (originValue - length, delayTime, false));
			break;
		case Direction.Right:
			sequence.Append (myTransform.DOAnchorPosX (originValue + length, delayTime, false));
			break;
		case Direction.Bottom:
			sequence.Append (myTransform.DOAnchorPosY (originValue - length, delayTime, false));
			break;
		case Direction.Top:
			sequence.Append (myTransform.DOAnchorPosY (originValue + length, delayTime, false));
			break;
		}
		if (null != callback) {
			sequence.OnComplete (callback);
		}
	}
}
