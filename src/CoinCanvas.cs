/*
 * Shows a diamond count and keeps a static list of on-screen diamond icon positions. Each instance
 * without ignorePosition registers its icon position under its instance id in OnCreate and removes
 * it in OnDestroy. GetCoinPosition returns the most recently registered position, or a point near
 * the top centre of the screen when none is registered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CoinCanvas : MonoBehaviour
{
	/// <summary>
	/// Static, so all instances share one list, and it outlives any single instance.
	/// </summary>
	private static List<CoinCanvas.Pair> CoinPositions { get; set; }

	public static Vector3 GetCoinPosition()
	{
		if (CollectionHelper.IsNullOrEmpty<CoinCanvas.Pair>(CoinCanvas.CoinPositions))
		{
			// Half the screen width and 50 pixels below the top edge, converted through the main
			// camera.
			return Camera.main.ScreenToWorldPoint(new Vector3((float)Screen.width * 0.5f, (float)Screen.height - 50f));
		}
		return CoinCanvas.CoinPositions.Last<CoinCanvas.Pair>().position;
	}

	private void OnCreate()
	{
		if (null == CoinCanvas.CoinPositions)
		{
			CoinCanvas.CoinPositions = new List<CoinCanvas.Pair>();
		}
		if (!this.ignorePosition)
		{
			CoinCanvas.CoinPositions.Add(new CoinCanvas.Pair
			{
				instanceId = base.GetInstanceID(),
				position = this.CoinImage.transform.position
			});
		}
		// force writes the text even though the value has not changed.
		this.SetValue(this.currentValue, true);
	}

	private void OnDestroy()
	{
		if (!this.ignorePosition && !CollectionHelper.IsNullOrEmpty<CoinCanvas.Pair>(CoinCanvas.CoinPositions))
		{
			int instanceID = base.GetInstanceID();
			// Matches by instance id, so only this instance's entry is removed.
			int index = CoinCanvas.CoinPositions.FindIndex((CoinCanvas.Pair x) => x.instanceId == instanceID);
			if (index >= 0)
			{
				CoinCanvas.CoinPositions.RemoveAt(index);
			}
		}
	}

	public void SetValue(int value, bool force = false)
	{
		// The text is rewritten only when the value changes, unless force is set.
		if (value != this.currentValue | force)
		{
			this.currentValue = value;
			if (this.CoinCountText != null)
			{
				this.CoinCountText.text = this.FormatCoinCount();
			}
		}
	}

	public int GetValue()
	{
		return this.currentValue;
	}

	private string FormatCoinCount()
	{
		return Formatter.FormatCoins(this.currentValue, false);
	}

	[SerializeField]
	protected Image CoinImage;

	[SerializeField]
	protected Text CoinCountText;

	[SerializeField]
	protected int currentValue;

	[SerializeField]
	protected bool ignorePosition;

	private class Pair
	{
		public int instanceId;

		public Vector3 position;
	}
}
