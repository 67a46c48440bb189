using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ボーン(Joint)で曲がるモデル。Rail と AmbObj の基底。
/// The joints are a nested chain that starts at BaseJoint: each joint's next joint is its child
/// named like BaseJoint apart from digits and separators (Bone, Bone.001, Bone.002 …).
/// Markers hang under the joints: R + (line * 100 + joint) ("R000", "R101") for the rail lines,
/// L + (line * 100) / (line * 100 + 1) for the start and end of a line.
/// JointDir bends every joint after the first by the same local rotation, LengthPer scales the
/// spacing of the joints, and LastTrans (the last joint) is where the next piece attaches.
/// BasePos and BaseRot move and turn the whole piece, in its own axes, from where its caller
/// placed it (the previous piece's LastTrans, or the parent's origin).
/// </summary>
public class JointMdl : MonoBehaviour
{
	/// <summary>
	/// ボーンの根元
	/// </summary>
	public Transform BaseJoint;

	/// <summary>
	/// 根元から順のボーン。[0]が開始位置、最後は最後の区間を閉じるだけ
	/// </summary>
	public Transform[] JointList = new Transform[0];

	/// <summary>
	/// 次のモデルを繋ぐ位置 (最後のボーン)
	/// </summary>
	public Transform LastTrans;

	// 曲がり (度)。y がカーブ
	public Vector3 JointDir;
	public Vector3 old_joint_dir;

	// オフセット
	public Vector3 BasePos;

	// 回転
	public Vector3 BaseRot;
	public Vector3 old_base_rot;

	// ボーン間隔の倍率 (0以下はモデルのまま)
	public float LengthPer = 1f;
	public float old_length_per = 1f;

	public Light[] Light = new Light[0];
	public FlashObject[] mFlashObject = new FlashObject[0];
	public MeshRenderer[] mMeshRenderer = new MeshRenderer[0];
	public SkinnedMeshRenderer[] mSkinnedMeshRenderer = new SkinnedMeshRenderer[0];

	/// <summary>
	/// 検索用の作業リスト。使う側でClearする
	/// </summary>
	protected List<Transform> BuffList = new List<Transform>();

	// ボーンのモデルのままの姿勢 (最初に見つけた時に記録)
	Dictionary<Transform, Vector3> m_RestPos = new Dictionary<Transform, Vector3>();
	Dictionary<Transform, Quaternion> m_RestRot = new Dictionary<Transform, Quaternion>();

	// 置かれた位置と、オフセットを掛けた後の位置
	Vector3 m_OffsetPos = Vector3.zero;
	Vector3 m_OffsetRot = Vector3.zero;
	bool m_IsPlaced = false;
	Vector3 m_PlacedPos;
	Quaternion m_PlacedRot;
	Vector3 m_AppliedPos;
	Quaternion m_AppliedRot;

	/// <summary>
	/// Fills JointList and LastTrans from BaseJoint and records the modelled pose of each joint.
	/// </summary>
	public void GetJointTransForm()
	{
		Transform joint = (BaseJoint != null) ? BaseJoint : transform;
		string stem = JointStem(joint.name);
		List<Transform> list = new List<Transform>();
		while (joint != null)
		{
			list.Add(joint);
			Rest(joint);
			Transform next = null;
			for (int i = 0; i < joint.childCount; i++)
			{
				if (JointStem(joint.GetChild(i).name) == stem)
				{
					next = joint.GetChild(i);
					break;
				}
			}
			joint = next;
		}
		JointList = list.ToArray();
		LastTrans = JointList[JointList.Length - 1];
	}

	/// <summary>
	/// Adds to BuffList the transforms under root named prefix + number (in the format fmt), with
	/// the number in no's hundred from no on (no 100 finds 100 … 199, no 101 finds 101 … 199).
	/// The later joints of the chain are not searched, so under a joint only its own markers are
	/// found.
	/// </summary>
	public void FindChildToAddList(Transform root, string prefix, string fmt, int no)
	{
		int end = (no / 100 + 1) * 100;
		for (int i = 0; i < root.childCount; i++)
		{
			Transform c = root.GetChild(i);
			if (System.Array.IndexOf(JointList, c) >= 0) continue;
			string name = c.name;
			if (name.Length > prefix.Length && name.StartsWith(prefix))
			{
				string num = name.Substring(prefix.Length);
				int n;
				if (IsDigits(num) && int.TryParse(num, out n) && n >= no && n < end && n.ToString(fmt) == num)
				{
					BuffList.Add(c);
				}
			}
			FindChildToAddList(c, prefix, fmt, no);
		}
	}

	/// <summary>
	/// Bends the chain: every joint after the first turns by JointDir from its modelled rotation,
	/// and its distance from the previous joint is scaled by LengthPer.
	/// </summary>
	public void UpDateJointDir()
	{
		float per = (LengthPer > 0f) ? LengthPer : 1f;
		Quaternion q = Quaternion.Euler(JointDir);
		for (int i = 1; i < JointList.Length; i++)
		{
			Transform t = JointList[i];
			if (t == null) continue;
			Rest(t);
			t.localPosition = m_RestPos[t] * per;
			t.localRotation = m_RestRot[t] * q;
		}
		old_length_per = LengthPer;
	}

	/// <summary>
	/// Moves the piece by BasePos (in its own axes) from where it was placed.
	/// </summary>
	public void UpdateOffsetPos()
	{
		m_OffsetPos = BasePos;
		ApplyBase();
	}

	/// <summary>
	/// Turns the piece by BaseRot from where it was placed. Applying is the same with or without
	/// flg (AmbMgr passes true for a single piece and false along a chain).
	/// </summary>
	public void UpdateBaseRot(bool flg = false)
	{
		m_OffsetRot = BaseRot;
		ApplyBase();
		old_base_rot = BaseRot;
	}

	public void GetLight()
	{
		Light = GetComponentsInChildren<Light>(true);
	}

	public void GetSkinnedMeshRenderer()
	{
		mSkinnedMeshRenderer = GetComponentsInChildren<SkinnedMeshRenderer>(true);
	}

	/// <summary>
	/// After bending, widens each skinned mesh's bounds to hold every joint, so the bent mesh is
	/// not culled by its modelled bounds.
	/// </summary>
	public void ReBounds()
	{
		for (int i = 0; i < mSkinnedMeshRenderer.Length; i++)
		{
			SkinnedMeshRenderer r = mSkinnedMeshRenderer[i];
			if (r == null) continue;
			Bounds b = r.localBounds;
			for (int j = 0; j < JointList.Length; j++)
			{
				if (JointList[j] != null) b.Encapsulate(r.transform.InverseTransformPoint(JointList[j].position));
			}
			r.localBounds = b;
		}
	}

	/// <summary>
	/// Puts the piece at its placed pose plus the offsets. The placed pose is taken anew whenever
	/// the piece is no longer where this left it, so applying again does not add up.
	/// </summary>
	void ApplyBase()
	{
		Vector3 pos = transform.position;
		Quaternion rot = transform.rotation;
		if (!m_IsPlaced || pos != m_AppliedPos || rot != m_AppliedRot)
		{
			m_PlacedPos = pos;
			m_PlacedRot = rot;
			m_IsPlaced = true;
		}
		transform.rotation = m_PlacedRot * Quaternion.Euler(m_OffsetRot);
		transform.position = m_PlacedPos + m_PlacedRot * m_OffsetPos;
		m_AppliedPos = transform.position;
		m_AppliedRot = transform.rotation;
	}

	void Rest(Transform t)
	{
		if (m_RestPos.ContainsKey(t)) return;
		m_RestPos[t] = t.localPosition;
		m_RestRot[t] = t.localRotation;
	}

	static string JointStem(string name)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < name.Length; i++)
		{
			if (char.IsLetter(name[i])) sb.Append(name[i]);
		}
		return sb.ToString();
	}

	static bool IsDigits(string s)
	{
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] < '0' || s[i] > '9') return false;
		}
		return true;
	}
}
