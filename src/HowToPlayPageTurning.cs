/*
 * Pages through a horizontal strip of how-to-play pages by swipe or by the two buttons, keeping
 * CurIndex between 1 and the number of dots. Each page change tweens the content to a fixed x
 * offset, shows only the matching dot and dispatches the zero-based page index so the matching
 * animation can play.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HowToPlayPageTurning : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public enum MoveDirection
    {
        None = 0,
        Left = 1,
        Right = 2
    }

    /// <summary>
    /// One-based page number; CurIndex - 1 indexes lightDots.
    /// </summary>
    int CurIndex = 1;
    [SerializeField] RectTransform content;
    [SerializeField] Image[] lightDots;

    MoveDirection direction;
    float startPointX;
    float endPointX;

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 tStart = Camera.main.WorldToScreenPoint(Input.mousePosition);
        startPointX = tStart.x;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Vector2 tEnd = Camera.main.WorldToScreenPoint(Input.mousePosition);
        endPointX = tEnd.x;
        float deltaX = endPointX - startPointX;
        // Only a horizontal move larger than 20000 after the conversion counts as a swipe;
        // anything smaller sets None, and MoveToNext still re-centres on the current page.
        if (Mathf.Abs(deltaX) > 20000f)
        {
            // A rightward drag goes back a page and a leftward drag goes forward.
            if (deltaX > 0)
            {
                direction = MoveDirection.Right;
            }
            else if (deltaX < 0)
            {
                direction = MoveDirection.Left;
            }
        }
        else
        {
            direction = MoveDirection.None;
        }
        MoveToNext();
    }

    void MoveToNext()
    {
        if (direction == MoveDirection.Left)
        {
            if (CurIndex < lightDots.Length)
            {
                CurIndex++;
            }
        }
        else if (direction == MoveDirection.Right)
        {
            if (CurIndex > 1)
            {
                CurIndex--;
            }
        }

        Debug.Log((CurIndex - 0.5f) * -842.0f);
        // Page n sits at x = (n - 0.5) × -842, e.g. page 1 at -421 and page 2 at -1263.
        content.DOLocalMoveX((CurIndex - 0.5f) * -842.0f, 0.5f);
        foreach (Image Item in lightDots)
        {
            Item.gameObject.SetActive(false);
        }

        lightDots[CurIndex - 1].gameObject.SetActive(true);
        Reg.EventDispatcher.DispatchEvent(AppEventType.WhichHowToPlayAnimToPlay, CurIndex - 1);
    }

    /// <summary>
    /// This button advances a page and stops at lightDots.Length; OnRightButtonClicked goes back
    /// and stops at 1.
    /// </summary>
    public void OnLeftButtonClicked()
    {
        if (CurIndex < lightDots.Length)
        {
            CurIndex++;
        }

        content.DOLocalMoveX((CurIndex - 0.5f) * -842.0f, 0.5f);
        foreach (Image Item in lightDots)
        {
            Item.gameObject.SetActive(false);
        }

        lightDots[CurIndex - 1].gameObject.SetActive(true);
        Reg.EventDispatcher.DispatchEvent(AppEventType.WhichHowToPlayAnimToPlay, CurIndex - 1);
    }

    public void OnRightButtonClicked()
    {
        if (CurIndex > 1)
        {
            CurIndex--;
        }

        content.DOLocalMoveX((CurIndex - 0.5f) * -842.0f, 0.5f);
        foreach (Image Item in lightDots)
        {
            Item.gameObject.SetActive(false);
        }

        lightDots[CurIndex - 1].gameObject.SetActive(true);
        Reg.EventDispatcher.DispatchEvent(AppEventType.WhichHowToPlayAnimToPlay, CurIndex - 1);
    }
}
