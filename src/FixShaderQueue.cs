/*
 * Shifts the render queue of this object's material by AddQueue, and falls back to a Projector's
 * material when there is no Renderer.
 */
using UnityEngine;

public class FixShaderQueue : MonoBehaviour {
	public int AddQueue = 1;
	Renderer rend;
	// Use this for initialization
	void Start () {
		rend = GetComponent<Renderer>();
		if(rend != null)
		{
			rend.sharedMaterial.renderQueue += AddQueue;	
		}
		else
		{
			// Invoke finds the method by name after 0.1 s, so renaming SetProjectorQueue breaks
			// this call without a compile error.
			Invoke("SetProjectorQueue",0.1f);
		}
	}



	void SetProjectorQueue()
	{
		GetComponent<Projector>().material.renderQueue += AddQueue;	
	}
	
	void OnEnable()
	{
		if(rend != null)
		{
			rend.sharedMaterial.renderQueue += AddQueue;
		}
	}

	void OnDisable()
	{
		if(rend != null)
		{
			rend.sharedMaterial.renderQueue = -1;	
		}
	}
}
