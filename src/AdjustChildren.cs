/*
 * Scales every direct child once in Awake by the ratio of usable screen width to a design width,
 * and publishes that ratio as ScaleValue. Three modes decide when the ratio is applied.
 */
using UnityEngine;

public class AdjustChildren : MonoBehaviour {
	[SerializeField]
	private float preferredWidth = 1080;
	[SerializeField]
	private float horizontalPadding;
	[SerializeField]
	private bool isAmplify=false;
	[SerializeField]
	private bool onlyAmplify=false;
	public float ScaleValue { get; private set; }

	void Awake()
	{  
		// Example: screen width 720, padding 30 and preferredWidth 1080 give (720 - 60) / 1080 ≈
		// 0.61.
		var value=(Reg.ScreenSize.x - horizontalPadding * 2) / preferredWidth;
		// isAmplify applies the ratio whether it enlarges or shrinks; both branches do the same
		// thing.
		if(isAmplify)
		{
			if (value>=1)
			{
				this.ScaleValue = value;
				foreach (Transform child in transform)
				{
					Vector3 vec = child.localScale;
					// Only x and y are multiplied; z scale is kept.
					child.localScale = new Vector3(vec.x*ScaleValue, vec.y*ScaleValue, vec.z);
				}
			}
			else
			{
				this.ScaleValue =value;
				foreach (Transform child in transform)
				{
					Vector3 vec = child.localScale;
					child.localScale = new Vector3(vec.x*ScaleValue, vec.y*ScaleValue, vec.z);
				}
			}

		}
		else if(onlyAmplify)
		{
			// onlyAmplify enlarges only, so a ratio of 1 or below leaves the children untouched
			// and reports 1.
			if(value>1)
			{
				this.ScaleValue =value;
				foreach (Transform child in transform)
				{
					Vector3 vec = child.localScale;
					child.localScale = new Vector3(vec.x*ScaleValue, vec.y*ScaleValue, vec.z);
				}
			}
			else
			{
				this.ScaleValue =1;
			}

		}
		else
		{
			// The default mode only shrinks.
			if(value<1)
			{
				this.ScaleValue =value;
				foreach (Transform child in transform)
				{
					Vector3 vec = child.localScale;
					child.localScale = new Vector3(vec.x*ScaleValue, vec.y*ScaleValue, vec.z);
				}
			}
			else
			{
				this.ScaleValue =1;
			}

		}
	} 
}
