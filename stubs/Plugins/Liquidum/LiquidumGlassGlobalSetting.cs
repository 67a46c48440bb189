// Stand-in of the Liquidum asset (LiquidumGlassGlobalSetting), written from the callers in src/: a holder of the glass settings.
using UnityEngine;

public class LiquidumGlassGlobalSetting : MonoBehaviour
{
	public Material mat;
	public GameObject Plane01;
	public Color GlassColor;
	public Vector2 RenderQuality;
	public Vector3 DropsScale;

	public bool Emit;
	public bool AddMicroDrops;
	public bool IsLiquidumRain_Dependence;
	public bool RandomizeAngle;
	public bool UseHeadTrails;

	public float GlobalDistortion;
	public float ShadowsCutoff;
	public float TrailsConstantAngle;
	public float TrailsCreationDelay;
	public float TrailsYSpeed;
	public float TrailsStartSpeed;
	public float TrailsScale;
	public float TrailsDropsFriction;
	public float TrailsTail;
	public float TrailsLifeTimeMultiplier;
	public float MicroDropsLifeTime;
	public float MicroDropsSize;
	public float DropsCreationDelay;
	public float DropsFadeOutSpeed;
	public float DropsSlipSpeed;
	public float CameraLowerY;

	public int MaxTrailsQuantity;
	public int MaxDropsQuantity;
	public int MicroDropsQuantity;
	public int DropsActualQuantity;
}
