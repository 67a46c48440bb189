// Stand-in of the Liquidum asset (Liquidum), written from the callers in src/.
using UnityEngine;

public class Liquidum : MonoBehaviour
{
	public static Liquidum LiquidumScript;

	public float RainFogOrizzontalSpeed;

	void Awake()
	{
		LiquidumScript = this;
	}
}
