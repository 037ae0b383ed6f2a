/*
 * Relays named completion points to delegates: each public method invokes its matching Action
 * field when one is assigned and does nothing otherwise. GuardAnimCallback covers walking and
 * drinking; ManAnimCallback adds a flag so the collect-object callback fires at most once between
 * transitions.
 */
using System;
using UnityEngine;

public class GuardAnimCallback : MonoBehaviour
{
    /// <summary>
    /// These are plain fields, so assigning one replaces any earlier handler.
    /// </summary>
    public Action OnWalkCompleted;
    public Action OnDrinkCompleted;

    public void OnWalkComplete()
    {
        if(OnWalkCompleted != null)
        {
            OnWalkCompleted();
        }
    }

    public void OnDrinkComplete()
    {
        if(OnDrinkCompleted != null)
        {
            OnDrinkCompleted();
        }
    }
}

public class ManAnimCallback : MonoBehaviour
{
    public Action OnTransitionCompleted;
    public Action OnSitCompleted;
    public Action OnWalkCompleted;
    public Action OnHandingCompleted;
    public Action OnWalkBackCompleted;
    public Action OnCollectObjectCompleted;

    /// <summary>
    /// Set when the collect callback fires and cleared by OnTransitionComplete.
    /// </summary>
    private bool collected;

    public void OnTransitionComplete()
    {
        collected = false;

        if(OnTransitionCompleted != null)
        {
            OnTransitionCompleted();
        }
    }

    public void OnSitComplete()
    {
        if(OnSitCompleted != null)
        {
            OnSitCompleted();
        }
    }


    public void OnWalkComplete()
    {
        if(OnWalkCompleted != null)
        {
            OnWalkCompleted();
        }
    }

    public void OnHandingComplete()
    {
        if(OnHandingCompleted != null)
        {
            OnHandingCompleted();
        }
    }

    public void OnWalkBackComplete()
    {
        if(OnWalkBackCompleted != null)
        {
            OnWalkBackCompleted();
        }
    }

    public void OnCollectObjectComplete()
    {
        // If no handler is assigned the flag stays false, so a later call after assignment still
        // fires.
        if(!collected && OnCollectObjectCompleted != null)
        {
            collected = true;
            OnCollectObjectCompleted();
        }
    }
}
