/*
 * Destroys its object once the attached particle system has no live particles.
 */
using UnityEngine;

public class ParticleAutoDestory : MonoBehaviour {

	void Update () {
		if(gameObject.GetComponent<ParticleSystem>()==null)
		{
			return;
		}
		if(!gameObject.GetComponent<ParticleSystem>().IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
