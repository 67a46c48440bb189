/*
 * Play starts every particle system in particles, in array order.
 */
using UnityEngine;


public class BodyHitEffect : MonoBehaviour
{
	public ParticleSystem[] particles;

	public void Play(){
		for(int i=0;i<particles.Length;i++){
			particles[i].Play();
		}
	}
}
