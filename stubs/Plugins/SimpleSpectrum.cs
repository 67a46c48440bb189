// Stand-in of the SimpleSpectrum asset (SimpleSpectrum), written from the callers in src/.
using UnityEngine;

public class SimpleSpectrum : MonoBehaviour
{
	public AudioSource audioSource;

	// Rebuilds the spectrum's bars for audioSource; no bars are drawn here, so there is nothing to rebuild.
	public void RebuildSpectrum() { }
}
