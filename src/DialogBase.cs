using DG.Tweening;
using System;
using UnityEngine;

public abstract class DialogBase : MonoBehaviour
{
	public Action<DialogBase> OnOneDialogOpenedCallback;
	public Action<DialogBase> OnOneDialogClosedCallback;
	public Action<DialogBase> OnOneDialogReplacedCallback;

	/// <summary>
	/// The name of the sort order layer.
	/// </summary>
	[SerializeField]
	protected string sortingLayerName;

	/// <summary>
	/// The dialog main panel.
	/// </summary>
	[SerializeField]
	protected GameObject mainPanel;

	/// <summary>
	/// The dialog itself to support the alpha animation while dialog display.
	/// </summary>
	[SerializeField]
	protected CanvasGroup canvasGroup;

	/// <summary>
	/// The first view of the dialog to support the translation animation while dialog display.
	/// </summary>
	[SerializeField]
	protected RectTransform viewRectTransform;

	protected Vector3 originViewScaleValue;

	protected Sequence tweener;

	/// <summary>
	/// Type of the dialog.
	/// </summary>
	/// <value>The type of the dialog.</value>
	public abstract DialogType DialogType { get; }

	public virtual void Initialize(DialogContext context)
	{
		Canvas canvas = GetComponent<Canvas>();
		canvas.worldCamera = UnityEngine.Camera.main;

		// Set the sorting layer to ui as default.
		if (string.IsNullOrEmpty(sortingLayerName))
		{
			canvas.sortingLayerName = "UI";
		}
		else
		{
			canvas.sortingLayerName = sortingLayerName;
		}

		if (null != viewRectTransform)
		{
			originViewScaleValue = viewRectTransform.localScale;
		}
		else
		{
			originViewScaleValue = Vector3.one;
		}

		BroadcastMessage("OnCreate", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnOpen()
	{
		if (null != OnOneDialogOpenedCallback)
		{
			OnOneDialogOpenedCallback(this);
		}
		DoOpenAction();
	}

	public virtual bool ShouldCloseOnEscape()
	{
		return true;
	}

	/// <summary>
	/// Whether this instance is closable. OnEscapeClose will be invoked if this returns true
	/// when player press the Esc button(or Back button on Android).
	/// </summary>
	/// <returns></returns>
	public virtual bool Closable()
	{
		return true;
	}

	public virtual void OnRestore()
	{

	}

	public virtual void OnHide()
	{

	}

	public virtual void OnReplace() {
		WillClose();
		if (null != OnOneDialogReplacedCallback)
		{
			OnOneDialogReplacedCallback(this);
		}
		DoCloseAction();
	}

	public virtual void OnClose()
	{
		Close();
	}

	protected void Close()
	{
		WillClose();
		if (null != OnOneDialogClosedCallback)
		{
			OnOneDialogClosedCallback(this);
		}
		DoCloseAction();
	}

	public virtual void CloseImmediate()
	{
		WillClose();
		if (null != OnOneDialogClosedCallback)
		{
			OnOneDialogClosedCallback(this);
		}
		DidClose();
	}

	/// <summary>
	/// Called when the dialog really start to close
	/// </summary>
	protected virtual void WillClose()
	{

	}

	public virtual void OnEscapeClose()
	{
		OnClose();
	}

	/// <summary>
	/// Called when dialog really closed
	/// </summary>
	protected virtual void DidClose()
	{
		tweener.Kill();
		tweener = null;
		if (null != OnOneDialogOpenedCallback)
		{
			Delegate.RemoveAll(OnOneDialogOpenedCallback, OnOneDialogOpenedCallback);
			OnOneDialogOpenedCallback = null;
		}
		if (null != OnOneDialogClosedCallback)
		{
			Delegate.RemoveAll(OnOneDialogClosedCallback, OnOneDialogClosedCallback);
			OnOneDialogClosedCallback = null;
		}
		if (null != OnOneDialogReplacedCallback)
		{
			Delegate.RemoveAll(OnOneDialogReplacedCallback, OnOneDialogReplacedCallback);
			OnOneDialogReplacedCallback = null;
		}
		DestroySelf();
	}

	protected virtual void DoOpenAction()
	{
		canvasGroup.alpha = 0f;
		viewRectTransform.localScale = Vector3.forward;
		tweener = DOTween.Sequence();
		tweener.Append(canvasGroup.DOFade(1f, 0.15f));
		tweener.Join(viewRectTransform.DOScale(originViewScaleValue, 0.5f).SetEase(Ease.OutBack));
		tweener.SetUpdate(true);
	}

	protected virtual void DoCloseAction()
	{
		tweener = DOTween.Sequence();
		tweener.Append(canvasGroup.DOFade(0f, 0.1f))
			.OnComplete(DidClose);
		tweener.Join(viewRectTransform.DOScale(0f, 0.15f));
		tweener.SetUpdate(true);
	}

	/// <summary>
	/// Destroies itself.
	/// </summary>
	private void DestroySelf()
	{
		if (null != gameObject)
		{
			GameObject.Destroy(gameObject);
		}
	}

	public virtual void Dispose()
	{
		if (null != OnOneDialogOpenedCallback)
		{
			Delegate.RemoveAll(OnOneDialogOpenedCallback, OnOneDialogOpenedCallback);
			OnOneDialogOpenedCallback = null;
		}
		if (null != OnOneDialogClosedCallback)
		{
			Delegate.RemoveAll(OnOneDialogClosedCallback, OnOneDialogClosedCallback);
			OnOneDialogClosedCallback = null;
		}
		if (null != OnOneDialogReplacedCallback)
		{
			Delegate.RemoveAll(OnOneDialogReplacedCallback, OnOneDialogReplacedCallback);
			OnOneDialogReplacedCallback = null;
		}
		WillClose();
	}
}

public abstract class DialogBase<T> : DialogBase
	where T : DialogContext
{
	/// <summary>
	/// Dialog's context.
	/// </summary>
	protected T dialogContext;

	public override void Initialize(DialogContext context)
	{
		dialogContext = context as T;
		base.Initialize(context);
	}

	protected override void DidClose()
	{
		base.DidClose();
		dialogContext = null;
	}
}
