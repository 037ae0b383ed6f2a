/*
 * Starts or stops every particle system in the patchParticle array together; an empty array does
 * nothing.
 */
using UnityEngine;

public class FrozenExplosion : MonoBehaviour
{
    [SerializeField] private ParticleSystem[] patchParticle;

    public void PlayExplosionParticle()
    {
        foreach (var p in patchParticle)
        {
            p.Play();
        }
    }

    public void StopExplosionParticle()
    {
        foreach (var p in patchParticle)
        {
            p.Stop();
        }
    }
}
