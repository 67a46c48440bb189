/*
 * Per drives a line particle system: it sets visibility, start colour alpha and, above 1, a faster
 * simulation.
 */
using UnityEngine;

public class cLineWorkParticle : MonoBehaviour {

	public ParticleSystem LineParticle;
	public ParticleSystem.MainModule particle_main;

	public Camera m_Cam;

	private Color particle_color = Color.white;

	public float Per;

	public void Hide(){
		Per = 0;
		gameObject.SetActive(false);
	}

	void Awake(){
		// The cached module writes through to LineParticle, so Update can change it every frame.
		particle_main = LineParticle.main;
	}

	// Update is called once per frame
	void Update () {
		LineParticle.gameObject.SetActive (Per > 0);
		particle_color.a = Per;
		particle_main.startColor = particle_color;
		// Speed is set to 2 + Per, so a Per of 1.5 gives 3.5. Dropping to 1 or below keeps the
		// last speed.
		if (Per > 1f) {
			particle_main.simulationSpeed = 2f + Per;
		}
	}
}
