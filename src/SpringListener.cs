/*
 * Callbacks given a Spring on update, at rest, on activation and on end-state change.
 */
using UnityEngine;

/// <summary>
/// Simple Spring Listener
/// </summary>
public interface SpringListener
{        
    void OnSpringUpdate(Spring spring);

    void OnSpringAtRest(Spring spring);

    void OnSpringActivate(Spring spring);

    void OnSpringEndStateChange(Spring spring);
}
