/*
 * Records where a dialog was opened from; the string constructor wraps the name in a new
 * MessageTracking.
 */
using UnityEngine;

public class DialogContext
{
	public MessageTracking From
	{
		get;
		protected set;
	}

	public DialogContext(MessageTracking from = null)
	{
		From = from;
	}

	public DialogContext(string from)
	{
		From = new MessageTracking { Name = from };
	}

	public void SetFrom(MessageTracking from)
	{
		From = from;
	}
}
