/*
 * Invokes OnRollUpCompleted when OnRollUpComplete is called, if a handler is assigned.
 */
using System;
using UnityEngine;

public class PosterRollUpAnimCallback : MonoBehaviour
{
    public Action OnRollUpCompleted;

    public void OnRollUpComplete()
    {
        if(OnRollUpCompleted != null)
        {
            OnRollUpCompleted();
        }
    }
}
