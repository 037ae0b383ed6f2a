/*
 * Base component for one tutorial guide group whose progress is the StepId in a saved GuideRecord.
 * Awake looks up the group definition and saved record by GroupKey and registers the instance with
 * GuideManager. MoveNext, MoveToStep and MoveToEnd change the step and save the record. MoveNext
 * and MoveToStep then call DoAction, which subclasses override to show that step's UI. When the
 * group ends, TriggerNext passes control to the next group. The Show overloads open a stacked
 * tutorial dialog, and OnAttach and OnDetach move the objects chosen with SetElements onto their
 * own sorting canvas and back.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public abstract class GuideObject : MonoBehaviour, IGuideObject
{
    /// <summary>
    /// Mask scale handed to the tutorial dialog when a caller gives none.
    /// </summary>
    private const float DefaultMaskScaleValue = 3f;

    [HideInInspector]
    public GuideGroupVO GroupVo;
    /// <summary>
    /// In the checks below, a StepId of 0 or less means the group has not started, and a value at
    /// or past GroupVo.EndStepId means it is completed.
    /// </summary>
    protected GuideRecord guideRecord;
    /// <summary>
    /// Set by OnAttach; DoAction closes it so the previous step's overlay does not stay open.
    /// </summary>
    protected DialogBase dialog;
    protected List<GameObject> elements = new List<GameObject>();
    public abstract string GroupKey { get; }

    /// <summary>
    /// Registering here lets GuideManager.Get find this instance when an earlier group finishes and
    /// calls TriggerNext.
    /// </summary>
    protected virtual void Awake()
    {
        GroupVo = GuideManager.GetGroup(GroupKey);
        guideRecord = GuideManager.GetGuideRecord(GroupKey);
        GuideManager.Resigter(GroupKey, this);        
    }

    protected virtual void OnDestroy()
    {        
    }

    /// <summary>
    /// The base version only closes the current dialog and returns false, meaning nothing was
    /// triggered; subclasses override it to start their first step.
    /// </summary>
    public virtual bool TryTriggerSelf()
    {
        DoAction();
        return false;
    }    

    /// <summary>
    /// If the next group has a live instance, it is advanced with its own MoveNext, which also
    /// shows its step. Otherwise only its saved record is moved to its first step, so the group
    /// starts there once it is loaded. Both branches act only while the next group has not started.
    /// </summary>
    private void TriggerNext()
    {  
        GuideObject next = GuideManager.Get(GroupVo.NextKey);
        if (null != next)
        {
            if (next.guideRecord.StepId <= 0 && !next.IsCompleted())
            {
                next.MoveNext();
            }
        }
        else if (!string.IsNullOrEmpty(GroupVo.NextKey))
        {
            GuideRecord nextRecord = GuideManager.GetGuideRecord(GroupVo.NextKey);
            if (nextRecord != null)
            {
                GuideGroupVO nextGroup = GuideManager.GetGroup(GroupVo.NextKey);
                // For example, with StepId 0 and EndStepId 3 the test holds, and the record jumps
                // to whatever GetNextStep(0) returns.
                if (nextRecord.StepId <= 0 && nextRecord.StepId < nextGroup.EndStepId)
                {
                    GuideStepVO nextStep = nextGroup.GetNextStep(nextRecord.StepId);
                    nextRecord.StepId = nextStep.Id;
                    GuideManager.SaveGuideRecord(GroupVo.NextKey, nextRecord, true);
                }
            }
        }     
    }

    /// <summary>
    /// A StepId larger than EndStepId also counts as done.
    /// </summary>
    protected bool IsCompleted()
    {
        return guideRecord.StepId >= GroupVo.EndStepId;
    }

    /// <summary>
    /// Skips straight to the end without calling DoAction, so no step UI appears, but it still
    /// chains to the next group.
    /// </summary>
    protected void MoveToEnd()
    {
        if (!IsCompleted())
        {
            guideRecord.StepId = GroupVo.EndStepId;
            GuideManager.SaveGuideRecord(GroupKey, guideRecord, true);
            if (GroupVo.HasNext())
            {
                TriggerNext();
            }
        }
    }

    /// <summary>
    /// The save happens before DoAction so that an override reads the new StepId. Chaining happens
    /// only when the reached step is the group's end step.
    /// </summary>
    protected void MoveNext()
    {
        if (!IsCompleted())
        {
            GuideStepVO step = GroupVo.GetNextStep(guideRecord.StepId);
            guideRecord.StepId = step.Id;
            GuideManager.SaveGuideRecord(GroupKey, guideRecord, true);
            DoAction();
            if (step.IsEnd)
            {
                if (GroupVo.HasNext())
                {
                    TriggerNext();
                }
            }
        }
    }

    /// <summary>
    /// Works like MoveNext, but with a step id chosen by the caller; IsEnd is read from the step
    /// found by GetStep after the save.
    /// </summary>
    protected void MoveToStep(int stepId)
    {
        if (!IsCompleted())
        {            
            guideRecord.StepId = stepId;
            GuideManager.SaveGuideRecord(GroupKey, guideRecord, true);
            DoAction();
            GuideStepVO step = GroupVo.GetStep(guideRecord.StepId);
            if (step.IsEnd)
            {
                if (GroupVo.HasNext())
                {
                    TriggerNext();
                }
            }
        }        
    }

    protected virtual void DoAction()
    {
        // The field is cleared before OnClose so that no reference to the closing dialog remains.
        DialogBase prev = dialog;
        dialog = null;
        if (null != prev)
        {
            prev.OnClose();
            prev = null;
        }
    }

    /// <summary>
    /// This overload and the next three wrap the from name in a MessageTracking and forward to the
    /// full Show, always with a required click.
    /// </summary>
    public void Show(Vector3 maskPosition, string tip = "", float maskScaleValue = DefaultMaskScaleValue, string from = null)
    {
        MessageTracking tracking = new MessageTracking(null, null);
        tracking.Name = from;
        Show(maskPosition, null, null, tip, maskScaleValue, tracking);
    }

    public void Show(Vector3 maskPosition, float maskScaleValue = DefaultMaskScaleValue, string from = null)
    {
        MessageTracking tracking = new MessageTracking(null, null);
        tracking.Name = from;
        Show(maskPosition, null, null, "", maskScaleValue, tracking);
    }

    public void ShowWithTarget(Vector3 maskPosition, Vector3? target, float maskScaleValue = DefaultMaskScaleValue, string from = null)
    {
        MessageTracking tracking = new MessageTracking(null, null);
        tracking.Name = from;
        Show(maskPosition, target, null, "", maskScaleValue, tracking);
    }

    public void ShowWithHandPostion(Vector3 maskPosition, Vector3? handPosition, float maskScaleValue = DefaultMaskScaleValue, string from = null)
    {
        MessageTracking tracking = new MessageTracking(null, null);
        tracking.Name = from;
        Show(maskPosition, null, handPosition, "", maskScaleValue, tracking);
    }  

    /// <summary>
    /// A context that takes this object lets the dialog call back into it.
    /// </summary>
    public void Show(Vector3 maskPosition, Vector3? target, Vector3? handPosition, string tip = "", float maskScaleValue = DefaultMaskScaleValue, MessageTracking from = null)
    {
        GuideTutorialDialogContext context = new GuideTutorialDialogContext(this, maskPosition, handPosition, target, true, tip, maskScaleValue, from);
        DialogManager.ShowDialog(DialogType.GuideTutorialDialog, context, DialogShowOption.STACK);
    }

    /// <summary>
    /// Only this overload lets the caller make the click optional, and it passes no tracking.
    /// </summary>
    public void Show(Vector3 maskPosition, string tip = "", bool isMustClicked = true, float maskScaleValue = DefaultMaskScaleValue)
    {
        GuideTutorialDialogContext context = new GuideTutorialDialogContext(this, maskPosition, null, null, isMustClicked, tip, maskScaleValue, null);
        DialogManager.ShowDialog(DialogType.GuideTutorialDialog, context, DialogShowOption.STACK);
    }

    /// <summary>
    /// Replaces the current list rather than adding to it.
    /// </summary>
    public void SetElements(params GameObject[] value)
    {
        elements.Clear();
        elements.AddRange(value);
    }

    /// <summary>
    /// Keeps the dialog so the next DoAction can close it, then lifts the elements above it.
    /// </summary>
    public void OnAttach(DialogBase value, string sortLayerName, int orderInLayer = 0)
    {
        dialog = value;
        AttachAllElements(sortLayerName, orderInLayer);
    }

    public void OnDetach()
    {     
        DetachAllElements();
    }

    /// <summary>
    /// Null checks skip entries whose objects were destroyed, since such Unity objects compare
    /// equal to null.
    /// </summary>
    private void AttachAllElements(string sortLayerName, int orderInLayer)
    {
        foreach (var element in elements)
        {
            if (null != element)
            {
                AttachElement(element, sortLayerName, orderInLayer);
            }
        }      
    }

    private void DetachAllElements()
    {
        foreach (var element in elements)
        {
            if (null != element)
            {
                DetachElement(element);                
            }
        }
        elements.Clear();
    }

    /// <summary>
    /// A Canvas with overrideSorting draws the element in the given layer and order regardless of
    /// its parent, and the GraphicRaycaster lets it take clicks. An existing Canvas keeps its own
    /// settings. SetVisible is sent to any component that has it, and no error is raised if none
    /// does.
    /// </summary>
    public static void AttachElement(GameObject target, string sortLayerName, int orderInLayer)
    {
        var canvas = target.GetComponent<Canvas>();
        if (null == canvas)
        {
            canvas = target.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = sortLayerName;
            canvas.sortingOrder = orderInLayer;
        }
        var gr = target.GetComponent<UnityEngine.UI.GraphicRaycaster>();
        if (null == gr)
        {
            target.AddComponent<UnityEngine.UI.GraphicRaycaster>();
        }
        target.SendMessage("SetVisible", false, SendMessageOptions.DontRequireReceiver);
    }

    public static void DetachElement(GameObject target)
    {
        // The raycaster is removed before the Canvas because Unity's GraphicRaycaster requires a
        // Canvas on the same object.
        var gr = target.GetComponent<UnityEngine.UI.GraphicRaycaster>();
        if (null != gr)
        {
            DestroyImmediate(gr);
        }
        var canvas = target.GetComponent<Canvas>();
        if (null != canvas)
        {
            DestroyImmediate(canvas);
        }
        target.SendMessage("SetVisible", true, SendMessageOptions.DontRequireReceiver);
    }
}
