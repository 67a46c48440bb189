/*
 * Starts and stops a group of particle systems together. Awake caches each system's emission
 * module, so that stopping only switches emission off and lets particles already emitted finish,
 * while playing switches emission back on.
 */
using UnityEngine;

public class TQ5000Flagment : MonoBehaviour {
    public ParticleSystem[] ParticleList;

    ParticleSystem.EmissionModule[] em;

    void Awake()
    {
        if (ParticleList != null) {
            // em is indexed the same way as ParticleList, and a null slot keeps a default module
            // that both loops skip.
            em = new ParticleSystem.EmissionModule[ParticleList.Length];
            for (int i = 0; i < ParticleList.Length; ++i) {
                if (ParticleList[i] != null) {
                    em[i] = ParticleList[i].emission;
                }
            }
        }
    }

    public void PlayParticle()
    {
        if (ParticleList != null) {
            for (int i = 0; i < ParticleList.Length; ++i) {
                if (ParticleList[i] != null) {
                    ParticleList[i].Play();
                    // Enabled only when the particle slot is set, since the default module in an
                    // empty entry has no system behind it.
                    em[i].enabled = true;
                }
            }
        }
    }

    public void StopParticle()
    {
        if (ParticleList != null) {
            for (int i = 0; i < ParticleList.Length; ++i) {
                if (ParticleList[i] != null) {
                    // Only emission is turned off and the systems keep running, so a later
                    // PlayParticle restores output right away.
                    em[i].enabled = false;
                }
            }
        }
    }
}
