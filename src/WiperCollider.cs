using UnityEngine;

/// <summary>
/// Wiper collider.
/// </summary>
public class WiperCollider : MonoBehaviour {
	/// <summary>
	/// Particle hits are only logged by name; nothing else reacts to them.
	/// </summary>
	void OnParticleCollision(GameObject other) {
		Debug.Log(other.name);
	}
}
