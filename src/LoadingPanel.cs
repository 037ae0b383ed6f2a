/*
 * Restart plays the assigned FrameTimer only when it reports that it is not running.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour
{
	private void Awake()
	{
	}

	public void Restart()
	{
		if (!this.frameTimer.IsRunning)
		{
			this.frameTimer.Play();
		}
	}

	[SerializeField]
	private Canvas canvas;

	[SerializeField]
	private FrameTimer frameTimer;
}
