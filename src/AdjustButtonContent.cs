/*
 * Lowers a button's visual content by a fixed offset while the pointer is pressed, and raises it
 * again on release or when the pointer leaves. Each move is a 0.1-second DOTween local Y move. The
 * movedDown flag makes every up move follow a matching down move, so repeated events don't shift
 * the content further.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class AdjustButtonContent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public GameObject content;
	public GameObject[] contents;
	public float contentMoveOffset = 6f;

	/// <summary>
	/// True from a down move until its matching up move.
	/// </summary>
	private bool movedDown;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!movedDown)
		{
			MoveDown();
			movedDown = true;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (movedDown)
		{
			MoveUp();
			movedDown = false;
		}
	}
	public void OnPointerExit(PointerEventData eventData)
	{
		if (movedDown)
		{
			// Leaving while pressed restores the content here, so the later pointer-up finds the
			// flag false and does not move it again.
			MoveUp();
			movedDown = false;
		}
	}

	private void MoveDown()
	{
		if (content != null)
		{
			// DOKill(true) completes any running tween first, so the new target starts from the
			// settled position rather than a half-moved one.
			content.transform.DOKill(true);
			content.transform.DOLocalMoveY(content.transform.localPosition.y - contentMoveOffset, 0.1f);
		}
		if (contents != null)
		{
			foreach (var item in contents)
			{
				if (item != null)
				{
					item.transform.DOKill(true);
					item.transform.DOLocalMoveY(item.transform.localPosition.y - contentMoveOffset, 0.1f);
				}
			}
		}
	}

	private void MoveUp()
	{
		if (content != null)
		{
			content.transform.DOKill(true);
			content.transform.DOLocalMoveY(content.transform.localPosition.y + contentMoveOffset, 0.1f);
		}
		if (contents != null)
		{
			foreach (var item in contents)
			{
				if (item != null)
				{
					item.transform.DOKill(true);
					item.transform.DOLocalMoveY(item.transform.localPosition.y + contentMoveOffset, 0.1f);
				}
			}
		}
	}
}
