/*
 * Scene singleton that shows and hides a panel on its canvas. The panel starts hidden, and Show
 * first binds the canvas to the current main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockLayer : MonoBehaviour {

	public static BlockLayer Instance{ get; private set;}
	void Awake()
	{
		Instance = this;
		panel.gameObject.SetActive(false);

	}
	void OnDestroy()
	{
		Instance = null;
	}
	[SerializeField]
	private Canvas canvas;
	[SerializeField]
	private Image panel;

	public void Show()
	{
		// Set on every Show, so the canvas uses whichever camera is main at that moment.
		canvas.worldCamera=Camera.main;
		if(!panel.gameObject.activeSelf)
		{
			panel.gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		if(panel.gameObject.activeSelf)
		{
			panel.gameObject.SetActive(false);
		}
	}
}
