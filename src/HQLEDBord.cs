/*
 * Drives an LED board: each frame it advances a six-second cycle that, on every new whole second,
 * switches between two panels and blinks a third, and it scrolls one material's main-texture
 * offset. ChangeLineMat retextures four renderers through the game manager and keeps the returned
 * material arrays, which OnDestroy passes back to RemoveMat.
 */
using UnityEngine;

public class HQLEDBord : MonoBehaviour
{
	public void ChangeLineMat(Texture2D tex)
	{
		// The stored arrays are what OnDestroy releases; any left null because this was never
		// called are skipped there.
		this.j_mat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex(this.JMesh, tex, 0);
		this.e_mat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex(this.EMesh, tex, 0);
		this.p_mat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex(this.PassMesh, tex, 0);
		this.sc_mat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex(this.ScrollMesh, tex, 0);
	}

	private void OnDestroy()
	{
		if (this.j_mat != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(this.j_mat);
		}
		if (this.e_mat != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(this.e_mat);
		}
		if (this.p_mat != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(this.p_mat);
		}
		if (this.sc_mat != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(this.sc_mat);
		}
	}

	private void Update()
	{
		this.update_time += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
		// Wrapping keeps the time in [0, 6): for example 5.9 plus a 0.2 step becomes 6.1, then
		// 0.1, which is whole second 0.
		if (this.update_time >= 6f)
		{
			this.update_time -= 6f;
		}
		// The switch runs only when the whole second changes; update_time_int starts at 0, so the
		// second-0 layout is first applied when the cycle wraps.
		if ((int)this.update_time != this.update_time_int)
		{
			this.update_time_int = (int)this.update_time;
			switch (this.update_time_int)
			{
			case 0:
				this.DuelJ.SetActive(true);
				this.DuelE.SetActive(false);
				this.Pass.SetActive(true);
				break;
			case 1:
			case 5:
				this.Pass.SetActive(false);
				break;
			case 2:
			case 4:
				this.Pass.SetActive(true);
				break;
			case 3:
				this.DuelJ.SetActive(false);
				this.DuelE.SetActive(true);
				this.Pass.SetActive(false);
				break;
			default:
				break;
			}
		}
		this.uv.x = this.uv.x + SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * this.ScrollPer;
		// The offset wraps at 1 so it stays in [0, 1) and the scroll repeats seamlessly.
		if (this.uv.x >= 1f)
		{
			this.uv.x = this.uv.x - 1f;
		}
		this.ScrollMesh.materials[this.MatIndex].SetTextureOffset(Define.Shader_MainTex, this.uv);
	}

	private float update_time;

	private int update_time_int;

	public MeshRenderer ScrollMesh;

	public int MatIndex;

	public MeshRenderer JMesh;

	public MeshRenderer EMesh;

	public MeshRenderer PassMesh;

	public GameObject DuelJ;

	public GameObject DuelE;

	public GameObject Pass;

	public float ScrollPer = 0.1f;

	private Vector2 uv = Vector2.zero;

	private Material[] j_mat;

	private Material[] e_mat;

	private Material[] p_mat;

	private Material[] sc_mat;
}
