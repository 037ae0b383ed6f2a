/*
 * Gives a Button press feedback by scaling it. Pointer down tweens it to 90% of its resting scale,
 * or to 150% with isZoomIn, which also brings it to the front; pointer up tweens it back.
 * isDownButton lets leaving the button while held return it to rest, and re-entering restore the
 * pressed scale. Nothing happens while the Button is not interactable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonDownEffectEx : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
	private bool isDownButton;

	private Tweener tweener;

	public bool isPlayPressSound;

	public bool isZoomIn;

	private Vector3 originalScale;

	private void Awake()
	{
		// Captured once, so every press returns to the same rest scale and not to a mid-tween one.
		this.originalScale = base.transform.localScale;
	}

	private void OnDestroy()
	{
		this.tweener.Kill(false);
		this.tweener = null;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Needs a Button on this object; it is looked up again on each event.
		if (base.transform.GetComponent<Button>().interactable)
		{
			// Killing the running tween first stops two scale tweens from fighting over the
			// transform.
			this.tweener.Kill(false);
			this.tweener = null;
			this.isDownButton = true;
			this.tweener = base.transform.DOScale(this.originalScale * ((!this.isZoomIn) ? 0.9f : 1.5f), 0.1f);
			if (this.isZoomIn)
			{
				// Drawing the enlarged button last keeps it above its siblings.
				base.transform.SetAsLastSibling();
			}
			if (this.isPlayPressSound)
			{
				SoundHelper.PressLetter();
			}
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (base.transform.GetComponent<Button>().interactable)
		{
			this.tweener.Kill(false);
			this.tweener = null;
			this.isDownButton = false;
			this.tweener = base.transform.DOScale(this.originalScale, 0.1f);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// isDownButton stays true here, so re-entering while still held brings back the pressed
		// scale.
		if (base.transform.GetComponent<Button>().interactable && this.isDownButton)
		{
			this.tweener.Kill(false);
			this.tweener = null;
			this.tweener = base.transform.DOScale(this.originalScale, 0.1f);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (base.transform.GetComponent<Button>().interactable && this.isDownButton)
		{
			this.tweener.Kill(false);
			this.tweener = null;
			this.tweener = base.transform.DOScale(this.originalScale * ((!this.isZoomIn) ? 0.9f : 1.5f), 0.1f);
			if (this.isZoomIn)
			{
				base.transform.SetAsLastSibling();
			}
		}
	}
}
