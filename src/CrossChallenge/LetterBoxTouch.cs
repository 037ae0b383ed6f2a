/*
 * Forwards pointer down, enter and up on a letter box to the OperatingZone set by SetTarget,
 * passing that box along. Until SetTarget has been called the events are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CrossChallenge
{
    /// <summary>
    /// 把字母块上的触摸事件交给摆放它的操作区
    /// </summary>
    public class LetterBoxTouch : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler
    {
        private OperatingZone zone;
        private LetterBox letterBox;

        /// <summary>
        /// BuildBoxes calls this each time a pooled box is reused, so the box always reports to the
        /// zone and box it currently belongs to.
        /// </summary>
        public void SetTarget(OperatingZone operatingZone, LetterBox box)
        {
            zone = operatingZone;
            letterBox = box;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (null != zone)
            {
                zone.OnLetterBoxDown(letterBox);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (null != zone)
            {
                zone.OnLetterBoxEnter(letterBox);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (null != zone)
            {
                zone.OnLetterBoxUp(letterBox);
            }
        }
    }
}
