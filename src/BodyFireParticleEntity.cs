/*
 * Switches particle emission on and off for a set of particle systems. Create must run first,
 * because it caches each system's emission module; until then EM is null and Play and Stop fail on
 * it.
 */
using UnityEngine;

public class BodyFireParticleEntity : MonoBehaviour {

	public ParticleSystem[] MainParticle;

	public ParticleSystem.EmissionModule[] EM;

	public void Create(){
		EM = new ParticleSystem.EmissionModule[MainParticle.Length];
		for (int i_num = 0; i_num < MainParticle.Length; i_num++) {
			EM [i_num] = MainParticle [i_num].emission;
		}
	}

	/// <summary>
	/// Starts any system that is not already playing, then enables emission on each.
	/// </summary>
	public void Play(){
		for (int i_num = 0; i_num < MainParticle.Length; i_num++) {
			if (!MainParticle [i_num].isPlaying) {
				MainParticle [i_num].Play();
			}
		}

		for (int i_num = 0; i_num < EM.Length; i_num++) {
			EM [i_num].enabled = true;
		}
	}

	public void Stop(){
		// Disables emission only, so particles already emitted live out their lifetime.
		for (int i_num = 0; i_num < EM.Length; i_num++) {
			EM [i_num].enabled = false;
		}
	}
	
}
