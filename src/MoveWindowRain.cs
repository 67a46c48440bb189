/*
 * Animates rain on train windows by driving shader properties on one material per renderer in
 * RainWndMesh, chosen by the matching MatIndex entry. The Set methods start eased changes on six
 * cInter values. UpdateProc, called by the owner with a time step, advances them and applies
 * alpha, distortion and texture scrolling. It deactivates the object once alpha has settled at
 * zero or below. OnEnable and SetMask bind the light camera's color texture and capture each
 * material's base color, whose alpha UpdateAlpha later overwrites.
 */
using UnityEngine;

public class MoveWindowRain : MonoBehaviour
{
	public void SetAlpha(float a,float t)
	{
		gameObject.SetActive(true);
		Alpha.Set(cInter.eInter.eSub,a,t);
		UpdateAlpha();
	}
	public void SetUVSpeed(float x,float y,float mask_x,float mask_y,float t)
	{
		gameObject.SetActive(true);
		MoveX.Set(cInter.eInter.eSub,x,t);
		MoveY.Set(cInter.eInter.eSub,y,t);
		MaskX.Set(cInter.eInter.eSub,mask_x,t);
		MaskY.Set(cInter.eInter.eSub,mask_y,t);
		// A zero step pushes the current offsets to the materials without moving them.
		UpdateUV(0.0f);
	}
	public void SetDistortion(float to,float t)
	{
		gameObject.SetActive(true);
		Dist.Set(cInter.eInter.eSub,to,t);
	}
	
	cInter MoveX = new cInter();
	cInter MoveY = new cInter();
	cInter MaskX = new cInter();
	cInter MaskY = new cInter();
	cInter Dist = new cInter();
	cInter Alpha = new cInter();
	
	Vector2 UV;
	Vector2 MaskUV;
	public Color[] BaseColor;
	public void Init()
	{
		BaseColor = new Color[RainWndMesh.Length];
	}
	void OnEnable()
	{
		// Reallocated only when there are more renderers than stored colors; a larger array is
		// kept as is.
		if(BaseColor == null || (RainWndMesh.Length > BaseColor.Length))
		{
			BaseColor = new Color[RainWndMesh.Length];
		}
		SetMask();
	}
	public void SetMask()
	{
		for (int i = 0; i < RainWndMesh.Length; ++i)
		{
			var rend = RainWndMesh[i];
			rend.materials[MatIndex[i]].SetTexture("_BlueMaskTex",
				SingletonMonoBehaviour<cGameMgr>.Instance.LightCam.m_LightCamColorTex);
				
			BaseColor[i]	= rend.materials[MatIndex[i]].GetColor(Define.Shader_Color);
		}
		for(int i = 0;i < BlueParticle.Length;i++)
		{
			BlueParticle[i].GetComponent<ParticleSystemRenderer>().material.SetTexture("_BlueMaskTex",
			SingletonMonoBehaviour<cGameMgr>.Instance.LightCam.m_LightCamColorTex);
		}
	}
	void UpdateAlpha()
	{
		for (int i = 0; i < RainWndMesh.Length; ++i)
		{
			// Only alpha changes; RGB stays as captured in SetMask.
			BaseColor[i].a			= Alpha.Get();
			RainWndMesh[i].materials[MatIndex[i]].SetColor(Define.Shader_Color ,BaseColor[i]);
		}
	}
	public void UpdateProc(float t)
	{
		if(!Alpha.IsStop() )
		{
			Alpha.UpDate(t);
			UpdateAlpha();
		}
		// Checked after the alpha step, so a fade to 0 disables the object on the frame it
		// finishes and skips the scrolling.
		if(Alpha.IsStop() && (Alpha.Get() <= 0.0f))
		{
			//消えて終了
			gameObject.SetActive(false);
			return;
		}
		if(!MoveX.IsStop() )
		{
			MoveX.UpDate(t);
		}
		if(!MoveY.IsStop() )
		{
			MoveY.UpDate(t);
		}
		if(!MaskX.IsStop() )
		{
			MaskX.UpDate(t);
		}
		if(!MaskY.IsStop() )
		{
			MaskY.UpDate(t);
		}
		if(!Dist.IsStop() )
		{
			Dist.UpDate(t);
			UpdateDist();
		}
		UpdateUV(t);
	}
	void UpdateDist()
	{
		for (int i = 0; i < RainWndMesh.Length; ++i)
		{
			RainWndMesh[i].materials[MatIndex[i]].SetFloat("_BumpAmt" ,Dist.Get());
		}
	}
	void UpdateUV(float t)
	{
		// Offsets accumulate speed times step, even when the speeds have stopped changing. For
		// example, MoveX 0.2 with t 0.5 moves the main and bump textures 0.1 along x. The mask
		// texture scrolls on its own values.
		UV.x 		+= MoveX.Get() * t;
		UV.y 		+= MoveY.Get() * t;
		MaskUV.x 	+= MaskX.Get() * t;
		MaskUV.y 	+= MaskY.Get() * t;
		for (int i = 0; i < RainWndMesh.Length; ++i)
		{
			RainWndMesh[i].materials[MatIndex[i]].SetTextureOffset("_MainTex" ,UV);
			RainWndMesh[i].materials[MatIndex[i]].SetTextureOffset("_BumpMap" ,UV);
			RainWndMesh[i].materials[MatIndex[i]].SetTextureOffset("_MaskTex" ,MaskUV);
		}
	}
	
	public	MeshRenderer[] RainWndMesh;
	public int[] MatIndex;
	
	[Header("青色パーティクル")]
	public	ParticleSystem[] BlueParticle;
	
	Material[] p_mat;
}
