/*
 * Guide objects attach to a DialogBase under a named sorting layer, then detach; the order
 * defaults to 0.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public interface IGuideObject
{
    void OnAttach(DialogBase dialog, string sortLayerName, int orderInLayer = 0);

    void OnDetach();
}
