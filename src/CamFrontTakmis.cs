/*
 * Fades and moves a mesh and ties a particle system's emission to the fade. Alpha and position are
 * interpolators that only advance when the caller runs TakUpdate. Colour goes to a material copied
 * in Awake, and alpha also toggles this GameObject and the emission.
 */
using UnityEngine;

public class CamFrontTakmis : MonoBehaviour {

	public MeshRenderer Tak;
	public Material ColorMat;

	private cInter Alpha = new cInter();
	private Color col = Color.white;

	private cInter3D Pos = new cInter3D();
	private Vector3 pos;

	public ParticleSystem mParticle;
	public ParticleSystem.EmissionModule Em;

	void ParticleInit(){
		mParticle.Stop ();
		Em = mParticle.emission;
		Em.enabled = false;
	}

	// Use this for initialization
	void Awake () {
		// Works on a copy, so changing the colour leaves the shared source material untouched.
		ColorMat = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Material> (Tak.material);

		col = Color.white;
		Alpha.Set ();
		UpdateAlpha ();

		Tak.material = ColorMat;

		Pos.Set (Vector3.zero);
		UpdatePos ();

		ParticleInit ();
	}

	public void SetAlpha(cInter.eInter inter, float a, float t){
		// A positive target turns the object and emission on before the fade starts, so it shows
		// while fading in.
		if (a > 0f) {
			gameObject.SetActive (true);
			Em = mParticle.emission;
			Em.enabled = true;
			mParticle.Play ();
		}
		Alpha.Set (inter, a, t);
		UpdateAlpha ();
	}

	void UpdateAlpha(){
		col.a = Alpha.Get ();
		if (ColorMat != null) {
			ColorMat.SetColor (Define.Shader_Color, col);
		}
		// Alpha 0 hides the object and cuts emission. Full alpha makes sure the particles are
		// playing, and partial alpha only keeps the object active.
		if (col.a <= 0) {
			gameObject.SetActive (false);
			Em = mParticle.emission;
			Em.enabled = false;
		} else {
			if (col.a >= 1f) {
				gameObject.SetActive (true);
				Em.enabled = true;
				if (!mParticle.isPlaying) {
					mParticle.Play ();
				}
			} else {
				gameObject.SetActive (true);
			}
		}
	}

	public void SetPos(cInter.eInter inter, float x, float y, float z, float t){
		pos.x = x;
		pos.y = y;
		pos.z = z;
		Pos.Set (inter, pos, t);
		UpdatePos ();
	}
	void UpdatePos(){
		Tak.transform.localPosition = Pos.Get ();
	}

	public void TakUpdate(float t){
		// Only running interpolators are advanced and applied.
		if (!Alpha.IsStop()) {
			Alpha.UpDate(t);
			UpdateAlpha ();
		}
		if (!Pos.IsStop ()) {
			Pos.UpDate (t);
			UpdatePos ();
		}
	}
}
