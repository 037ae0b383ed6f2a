/*
 * A full-screen transition, loaded from the Resources prefab "Transitions/<TransitionType>".
 * Initialize makes the cover transparent; OnEnter fades it in and then calls OnEnterDidFinish, by
 * which time the screen is covered and the caller may change what is behind it; OnExit fades it
 * out, calls OnExitDidFinish and destroys the transition object. The fades run on unscaled time,
 * so a transition also plays while the game is paused. DoTransition runs one whole transition
 * around a callback.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class TransitionBase : MonoBehaviour
{
    private const float FadeDuration = 0.3f;

    [SerializeField]
    private TransitionType transitionType;

    [SerializeField]
    private CanvasGroup canvasGroup;

    public Action<TransitionType> OnEnterDidFinish;

    public Action<TransitionType> OnExitDidFinish;

    public static void DoTransition(TransitionType transitionType, Action callback)
    {
        TransitionBase prefab = Resources.Load<TransitionBase>(string.Format("Transitions/{0}", transitionType));
        if (null == prefab)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        TransitionBase transition = Instantiate(prefab);
        transition.Initialize();
        transition.OnEnterDidFinish = delegate (TransitionType type)
        {
            if (callback != null)
            {
                callback();
            }
            transition.OnExit();
        };
        transition.OnEnter();
    }

    public void Initialize()
    {
        if (null == canvasGroup)
        {
            canvasGroup = GetComponent<CanvasGroup>();
            if (null == canvasGroup)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }
        canvasGroup.alpha = 0f;
    }

    public void OnEnter()
    {
        // The delegates are read when the fade ends, so callers may assign them after OnEnter.
        canvasGroup.DOFade(1f, FadeDuration).SetUpdate(true).OnComplete(delegate
        {
            if (OnEnterDidFinish != null)
            {
                OnEnterDidFinish(transitionType);
            }
        });
    }

    public void OnExit()
    {
        canvasGroup.DOFade(0f, FadeDuration).SetUpdate(true).OnComplete(delegate
        {
            if (OnExitDidFinish != null)
            {
                OnExitDidFinish(transitionType);
            }
            Destroy(gameObject);
        });
    }
}
