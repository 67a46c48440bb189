/*
 * Gathers references to an ambient model's child components and gives index-checked access to
 * them. It also controls rain particles, places the joint through the JointMdl base methods and
 * reports parent links to an AmbMgr. GetKoukoku fills mKoukoku at run time, and the other arrays
 * are read as they are assigned. AutoSet runs once through CallAutoSet, and UpDateDir redoes the
 * placement and also turns every KasenObject. UpdateChild needs SetAmbMgr to have been called
 * first, or it logs an error and stops before the manager is told.
 */
using UnityEngine;

public class AmbObj : JointMdl
{
	public Rail ParentRail;
	public AmbObj ParentAmb;

	public int ParentRailNo = -1;
	public int ParentAmbNo = -1;
	public int ParentAmbIndex = -1;

	public int AmbIndex = -1;
	public int MdlNo = -1;

	public Kasen[] KasenObject;
	public KasenChu mKasenChu;
	public float KasenChuScale = 1f;

	public KoukokuData[] mKoukoku;
	public Ekihyo[] mEkihyo;

	public ParticleSystem[] mRainParticle;

	public TQLEDBord[] mTqLEDBord;
	public HQLEDBord[] mHqLEDBord;

	public HomeNo[] mHomeNo;

	public CngTexUV[] mTexUV;


	/// <summary>
	/// Collects every active KoukokuData below this object. Any entry whose Mesh is unset takes the
	/// MeshRenderer on its own GameObject.
	/// </summary>
	public void GetKoukoku(){
		mKoukoku = gameObject.GetComponentsInChildren<KoukokuData> ();
		if (mKoukoku != null) {
			for (int i_num = 0; i_num < mKoukoku.Length; i_num++) {
				if (mKoukoku [i_num].Mesh == null) {
					mKoukoku [i_num].Mesh = mKoukoku [i_num].GetComponent<MeshRenderer> ();
				}
			}
		}
	}

	/// <summary>
	/// Each getter returns null and logs when the array is unassigned or the index falls outside
	/// it. For example, index 3 with a length of 3 gives null.
	/// </summary>
	public Ekihyo GetEkihyo(int index){
		if (mEkihyo == null || index<0 || index >= mEkihyo.Length) {
			Debug.LogError (name + " GetEkihyo Null!!");
			return null;
		}
		return mEkihyo [index];
	}

	public TQLEDBord GetLEDBord(int index){
		if (mTqLEDBord == null || index<0 || index >= mTqLEDBord.Length) {
			Debug.LogError (name + "GetLEDBord Null!!");
			return null;
		}
		return mTqLEDBord [index];
	}

	public HQLEDBord GetHQLEDBord(int index){
		if (mHqLEDBord == null || index<0 || index >= mHqLEDBord.Length) {
			Debug.LogError (name + " GetHQLEDBord Null!!");
			return null;
		}
		return mHqLEDBord [index];
	}

	public HomeNo GetHome(int index){
		if (mHomeNo == null || index<0 || index >= mHomeNo.Length) {
			Debug.LogError (name + " GetHome Null!!");
			return null;
		}
		return mHomeNo [index];
	}

	public CngTexUV GetTexUV(int index){
		if (mTexUV == null || index<0 || index >= mTexUV.Length) {
			Debug.LogError (name + "mTexUV Null!!");
			return null;
		}
		return mTexUV [index];
	}

	/// <summary>
	/// Rain starts only when the save data reports rain and game flag 1 is set. In any other case
	/// the particles keep whatever speed they had before.
	/// </summary>
	void OnEnable(){
		if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain() && SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(1u)) {
			StartParticle ();
		}
	}


	/// <summary>
	/// Particles are frozen (speed 0) or resumed (speed 1) rather than stopped, so particles
	/// already emitted stay in place. The MainModule local writes through to its system, so no
	/// reassignment is needed.
	/// </summary>
	public void StartParticle(){
		ParticleSystem.MainModule main;
		for (int i = 0; i < mRainParticle.Length; i++) {
			main = mRainParticle [i].main;
			main.simulationSpeed = 1f;
		}
	}
	public void StopParticle(){
		ParticleSystem.MainModule main;
		for (int i = 0; i < mRainParticle.Length; i++) {
			main = mRainParticle [i].main;
			main.simulationSpeed = 0f;
		}
	}

	/// <summary>
	/// Set through SetAmbMgr. UpdateChild needs it before it can hand this object on.
	/// </summary>
	AmbMgr mAmbMgr;
	public void SetAmbMgr(AmbMgr p){
		mAmbMgr = p;
	}

	public bool AutoSetFlg;

	public void CallAutoSet () {
		AutoSetFlg = false;
		AutoSet ();
	}

	public bool InitFlg;
	/// <summary>
	/// Fetches the joint transform before anything reads it. Zeroing old_joint_dir before
	/// UpDateJointDir is what sets this path apart from UpDateDir, which stores JointDir into it
	/// afterwards. InitFlg is raised only after every step has run.
	/// </summary>
	void AutoSet(){
		GetJointTransForm ();
		old_joint_dir = Vector3.zero;
		UpDateJointDir ();
		UpdateOffsetPos ();
		UpdateBaseRot();

		InitFlg = true;
	}

	public void SetParentRail(int r){
		ParentRailNo = r;
	}

	/// <summary>
	/// Runs in a different order from AutoSet: offset and base rotation first, then the joint
	/// direction. The new JointDir is saved as old_joint_dir, and only then are the Kasen objects
	/// turned.
	/// </summary>
	public void UpDateDir(bool flg=false){
		UpdateOffsetPos ();
		UpdateBaseRot(flg);
		UpDateJointDir ();
		old_joint_dir = JointDir;
		UpdateKasenDir ();
	}

	public void UpdateChild(){
		// A rail parent wins: this branch clears ParentAmb, so the next branch is skipped even
		// when both were set.
		if (ParentRail != null) {
			//親のレールにいるとき
			ParentRailNo = ParentRail.RailIndex;
			ParentAmbNo = AmbIndex;
			ParentAmbIndex = -1;
			ParentAmb = null;
		}
		// Depth grows by one per level. A parent on a rail has ParentAmbIndex -1, so its child
		// gets 0 and a grandchild gets 1, and each shares the root's ParentAmbNo.
		if (ParentAmb != null) {
			//親のアンビエントにいるとき
			ParentRail = null;
			ParentRailNo = -1;
			ParentAmbNo = ParentAmb.ParentAmbNo;
			ParentAmbIndex = ParentAmb.ParentAmbIndex+1;
		}
		if (mAmbMgr == null) {
			Debug.LogError ("UpdateChild Err!!");
			return;
		}
		mAmbMgr.UpdateChild (this);
	}

	void UpdateKasenDir(){
		// KasenObject must be assigned, because the loop reads its Length without a null check.
		for (int i_num = 0; i_num < KasenObject.Length; i_num++) {
			KasenObject [i_num].SetDir ();
		}
	}
}
