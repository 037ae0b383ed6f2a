/*
 * Starts or stops the smoke particle system together with every patch particle system, so callers
 * drive the whole explosion as one effect.
 */
using UnityEngine;

public class BombExplosion : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem smokeParticle;

	[SerializeField]
	private ParticleSystem[] patchParticle;

	public void PlayExplosionParticle()
	{
		this.smokeParticle.Play();
		foreach (ParticleSystem particleSystem in this.patchParticle)
		{
			particleSystem.Play();
		}
	}

	public void StopExplosionParticle()
	{
		this.smokeParticle.Stop();
		foreach (ParticleSystem particleSystem in this.patchParticle)
		{
			particleSystem.Stop();
		}
	}
}
