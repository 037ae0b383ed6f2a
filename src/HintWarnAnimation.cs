/*
 * Plays an attention wobble on this object every ten seconds. Update adds up elapsed time, and
 * once waitTime is reached it resets the count and builds a new sequence. In that sequence a
 * damped rotation, a 10-unit up-and-down bob and a fade pulse of lightImage start together, each
 * lasting one second.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// warn / hint 動畫播放
/// </summary>
public class HintWarnAnimation : MonoBehaviour {

	Sequence tweener;
	Sequence tweenerDoRotate;
	Sequence tweenerDoYMove;
	Sequence lightTweener;

	[SerializeField]
	Image lightImage;

	/// <summary>
	/// 等待時間
	/// </summary>
	float waitTime = 10;
	float currentTime;

	/// <summary>
	/// The previous sequence is killed first, so a new wobble does not run on top of an unfinished
	/// one.
	/// </summary>
	void DoHintAnim () {
		tweener.Kill ();
		tweener = null;
		tweener = DOTween.Sequence ();

		tweenerDoRotate = DOTween.Sequence ();
		tweenerDoRotate.Append (transform.DOLocalRotate (new Vector3 (0, 0, 15), 0.2f));
		tweenerDoRotate.Append (transform.DOLocalRotate (new Vector3 (0, 0, -12), 0.2f));
		tweenerDoRotate.Append (transform.DOLocalRotate (new Vector3 (0, 0, 9), 0.2f));
		tweenerDoRotate.Append (transform.DOLocalRotate (new Vector3 (0, 0, -6), 0.2f));
		tweenerDoRotate.Append (transform.DOLocalRotate (new Vector3 (0, 0, 0), 0.2f));

		tweener.Append (tweenerDoRotate);

		tweenerDoYMove = DOTween.Sequence ();
		// The return target is the y read when the sequence is built, so the object ends where it
		// started.
		tweenerDoYMove.Append (transform.DOLocalMoveY (transform.localPosition.y + 10.0f, 0.5f));
		tweenerDoYMove.Append (transform.DOLocalMoveY (transform.localPosition.y, 0.5f));

		tweener.Join (tweenerDoYMove);

		lightTweener = DOTween.Sequence ();
		lightTweener.Append (lightImage.DOFade (1, 0.2f));
		lightTweener.Append (lightImage.DOFade (0.5f, 0.2f));
		lightTweener.Append (lightImage.DOFade (1, 0.2f));
		lightTweener.Append (lightImage.DOFade (0.5f, 0.2f));
		lightTweener.Append (lightImage.DOFade (0, 0.2f));

		tweener.Join (lightTweener);
	}

	void OnDestroy () {
		tweener.Kill ();
		tweener = null;
	}

	/// <summary>
	/// Restarting the count pushes the next wobble a full waitTime away.
	/// </summary>
	public void ResetCurrentTime () {
		currentTime = 0;
	}

	private void Update () {
		if (currentTime < waitTime) {
			currentTime += Time.deltaTime;
		} else {
			currentTime = 0;
			DoHintAnim ();
		}
	}

}
