/*
 * On Awake each scene registers itself with SceneNavigator and broadcasts OnCreate to its
 * children. Escape goes first to the dialog stack and falls through to GoBack only when no scene
 * transition is running and no dialog consumes it.
 */
using UnityEngine;
using System;

public abstract class SceneBaseController : MonoBehaviour, IDisposable
{
	private void Awake()
	{
		SceneNavigator.ChangeScene(this);
		BroadcastMessage("OnCreate", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Initialize(SceneContext context)
	{
	}

	public virtual void Dispose()
	{
	}

	protected virtual void Update()
	{
		// Only handle the Esc key event
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnEscape();
		}
	}

	protected virtual void OnEscape()
	{
		if (SceneNavigator.IsInTransition)
		{
			return;
		}
		if (DialogManager.TryToCloseDialog())
		{
			return;
		}
		GoBack();
	}

	protected abstract void GoBack();
}


public abstract class SceneBaseController<T> : SceneBaseController
	where T : SceneContext
{
	protected T sceneContext;

	public override void Initialize(SceneContext context)
	{
		// The context is cast with as, so a context of another type leaves sceneContext null.
		sceneContext = context as T;
		base.Initialize(context);
	}

	public override void Dispose()
	{
		base.Dispose();
		sceneContext = null;
	}
}
