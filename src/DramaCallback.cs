/*
 * Passes an animation's step-complete message, with its loop count, to whatever handler is
 * assigned; nothing happens when none is.
 */
using System;
using UnityEngine;

// The DramaCallback object is attached to an animation to receive messages from an animation
public class DramaCallback : MonoBehaviour
{
    public Action<int> OnDramaStepCompleted;

    // Called when a drama step is complete.
	public void OnDramaStepComplete(int loops) 
	{
		if (OnDramaStepCompleted != null) {
            OnDramaStepCompleted(loops);
		}
	}
}
