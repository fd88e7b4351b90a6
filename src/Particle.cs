/*
 * A particle effect (Resources/Particles/<eParticelType>): its systems and the materials GameMode
 * picks by object type; it goes away after its life time.
 */
using UnityEngine;

public class Particle : MonoBehaviour
{
	public ParticleSystem[] particles;
	public Material[] materials;
	public float lifeTime = 2;

	void Update()
	{
		lifeTime -= Time.deltaTime;
		if( lifeTime <= 0 )
		{
			Destroy( gameObject );
		}
	}
}
