/*
 * Animates a book icon with a looping spin about Y, an optional mirrored up and down bob of two
 * child transforms, a slide of an offset along z, and scale tweens. Each animation is held in a
 * cInter or cListInter object, which a public method reconfigures and Update then steps with the
 * game manager's MgrUpdate value and writes to a transform. Init must be called to assign the icon
 * its story, zero its scale and choose its open or closed look from the save data, after which
 * Show grows it in. ChangeImage swaps the book textures, taken from a list of indexed textures.
 */
using UnityEngine;
using System.Collections.Generic;

public class BookIcon : ClassBase
{
	public Transform Offset;
    /// <summary>
    /// Starting local position of Offset, kept so that UpdatePosZ changes only z and leaves x and y
    /// as they were in Awake.
    /// </summary>
    private Vector3 pos_z;
	/// <summary>
	/// Original z of Offset, the target that BackPosZ slides back to.
	/// </summary>
	private float base_pos_z;
	private cInter PosZ = new cInter();

	public Transform Rot;
    private cListInter RotY = new cListInter();
    public float ToAngle = 1080f;
    public float RotTime = 15f;

    public Transform PosY1;
    public Transform PosY2;
    /// <summary>
    /// Bob height shared by PosY1, which gets it as is, and PosY2, which gets it negated, so the
    /// two parts move as mirror images.
    /// </summary>
    private cListInter PosY = new cListInter();
    public float PosY_From = 0.5f;
    public float PosY_To = 1.5f;
    public float PosY_Time = 5f;
    public bool IsPosY;
    
    public GameObject[] ScaleObject;
    /// <summary>
    /// Uniform scale for every ScaleObject; each public scale method rewrites both of its segments
    /// and restarts it.
    /// </summary>
    private cListInter CubeScale = new cListInter();
    public float Book_Size = 1.6f;
    public MeshRenderer[] BookMesh;
    public GameObject[] NoneMesh;
    public GameObject[] ClearObject;
    public MeshRenderer[] Book2Mesh;
    

    private Vector3 scale;
    [Button("EnterScale", "選択")]
    public int enter;
    [Button("CanselScale", "キャンセル")]
    public int cansel;
    [Button("Show", "出現")]
    public int show;
    [Button("Hide", "消去")]
    public int hide;

    private IndexTex tex;
    private IndexTex tex1;
    private IndexTex tex2;

    public Define.eStory StoryIndex;

    /// <summary>
    /// Writes the current PosZ value into z of the cached vector and applies it, keeping Offset's x
    /// and y from Awake.
    /// </summary>
    void UpdatePosZ()
    {
        pos_z.z = PosZ.Get();
        Offset.localPosition = pos_z;
    }

    /// <summary>
    /// Starts a slide of Offset's z toward to_z over t and applies the first value at once, so the
    /// offset updates this frame; Update continues the slide until PosZ reports it stopped.
    /// </summary>
    public void GoPosZ(float to_z, float t)
    {
        PosZ.Set(cInter.eInter.eSub, to_z, t);
		UpdatePosZ();
    }

    public void BackPosZ(float t)
    {
        PosZ.Set(cInter.eInter.eSub, base_pos_z, t);
		UpdatePosZ();
    }

	// Use this for initialization
	void Awake()
    {
        // Two segments, out and back, make the spin loop between 0 and ToAngle degrees, which with
        // the defaults is 0 to 1080 and back over 15 each way.
        RotY.Create(2);
        RotY.Set(0, cInter.eInter.eAddSub, 0, ToAngle, RotTime);
        RotY.Set(1, cInter.eInter.eAddSub, ToAngle, 0, RotTime);
        RotY.SetLoop(true);

        // The bob loops between PosY_From and PosY_To, 0.5 and 1.5 with the defaults.
        PosY.Create(2);
        PosY.Set(0, cInter.eInter.eAddSub, PosY_From, PosY_To, PosY_Time);
        PosY.Set(1, cInter.eInter.eAddSub, PosY_From, PosY_Time);
        PosY.SetLoop(true);

        // Both scale segments hold Book_Size and are marked ended, so Update leaves the objects'
        // scale alone until a scale method restarts it.
        CubeScale.Create(2);
        CubeScale.Set(0, Book_Size);
        CubeScale.Set(1, Book_Size);
        CubeScale.SetEnd();

		// Awake reads Offset, so Offset must be assigned before the object wakes.
		pos_z = Offset.localPosition;
		base_pos_z = Offset.localPosition.z;
        PosZ.Set(base_pos_z);
	}
	
	// Update is called once per frame
	void Update()
    {
        if (IsPosY)
        {
            PosY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);

            PosY1.localPosition = new Vector3(0, PosY.Get(), 0);
            PosY2.localPosition = new Vector3(0, -PosY.Get(), 0);
        }

        // The spin is written only while RotY has not ended.
        if (!RotY.IsEnd())
        {
            RotY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);

            Rot.localRotation = Quaternion.Euler(0, RotY.Get(), 0);
        }

        // Scale is written only while a tween runs, so a finished tween leaves the last applied
        // scale in place.
        if (!CubeScale.IsEnd())
        {
            CubeScale.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);

            // The same value goes on all three axes, so the scaling stays uniform.
            scale.x = CubeScale.Get();
            scale.y = CubeScale.Get();
            scale.z = CubeScale.Get();

			for (int i = 0; i < ScaleObject.Length; i++)
			{
				ScaleObject[i].transform.localScale = scale;
			}
        }

		// PosZ is stepped only until it stops after a GoPosZ or BackPosZ.
		if( !PosZ.IsStop() )
		{
			PosZ.UpDate( SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate );
			UpdatePosZ();
		}
    }

    /// <summary>
    /// Look for an opened story: every NoneMesh object is hidden, and the ClearObject entries are
    /// shown only when is_clear is true.
    /// </summary>
    public void OpenBook(bool is_clear)
    {
        for (int i = 0; i < NoneMesh.Length; i++)
        {
            NoneMesh[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < ClearObject.Length; i++)
        {
            ClearObject[i].SetActive(is_clear);
        }
    }

    /// <summary>
    /// Reverse of OpenBook, for a story not yet opened: NoneMesh is shown and every ClearObject
    /// hidden.
    /// </summary>
    public void CloseBook()
    {
        for (int i = 0; i < NoneMesh.Length; i++)
        {
            NoneMesh[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < ClearObject.Length; i++)
        {
            ClearObject[i].SetActive(false);
        }
    }

    /// <summary>
    /// Takes the first entry in d_tex whose index matches and sets its texture as both the main
    /// texture and the emission map on the first material of each BookMesh.
    /// </summary>
    public void ChangeImage(int index,List<IndexTex> d_tex)
    {
        for (int i = 0; i < d_tex.Count; i++)
        {
            if (d_tex[i].index == index)
            {
                tex = d_tex[i];
                break;
            }
        }

        if (tex != null)
        {
            for (int i = 0; i < BookMesh.Length; i++)
            {
                BookMesh[i].materials[0].SetTexture( Define.Shader_MainTex,       tex.tex );
                BookMesh[i].materials[0].SetTexture(Define.Shader_EmissionMap, tex.tex);
            }
        }
    }

    /// <summary>
    /// Does the same lookup twice: index1 textures BookMesh and index2 textures Book2Mesh, each
    /// applied independently only when a match is held.
    /// </summary>
    public void ChangeImage(int index1, int index2, List<IndexTex> d_tex)
    {
        for (int i = 0; i < d_tex.Count; i++)
        {
            if (d_tex[i].index == index1)
            {
                tex1 = d_tex[i];
                break;
            }
        }

        for (int i = 0; i < d_tex.Count; i++)
        {
            if (d_tex[i].index == index2)
            {
                tex2 = d_tex[i];
                break;
            }
        }

        if (tex1 != null)
        {
            for (int i = 0; i < BookMesh.Length; i++)
            {
                BookMesh[i].materials[0].SetTexture(Define.Shader_MainTex, tex1.tex);
                BookMesh[i].materials[0].SetTexture(Define.Shader_EmissionMap, tex1.tex);
            }
        }

        if (tex2 != null)
        {
            for (int i = 0; i < Book2Mesh.Length; i++)
            {
                Book2Mesh[i].materials[0].SetTexture(Define.Shader_MainTex, tex2.tex);
                Book2Mesh[i].materials[0].SetTexture(Define.Shader_EmissionMap, tex2.tex);
            }
        }
    }

    /// <summary>
    /// Press pulse from the current scale to Book_Size + 0.1 and back to Book_Size, 0.15 each; with
    /// the default 1.6 that is 1.6 to 1.7 to 1.6. Starting from Get() keeps a pulse that interrupts
    /// another one continuous.
    /// </summary>
    public void EnterScale()
    {
        float num = CubeScale.Get();

        CubeScale.Set(0, cInter.eInter.eAdd, num, Book_Size + 0.1f, 0.15f);
        CubeScale.Set(1, cInter.eInter.eSub, Book_Size             , 0.15f);
        CubeScale.ReStart();
    }

    /// <summary>
    /// True while any scale tween is running, not only one started by EnterScale.
    /// </summary>
    public bool IsEnterScale()
    {
        return (!CubeScale.IsEnd());
    }

    /// <summary>
    /// Cancel pulse dips instead of swelling: from the current scale to Book_Size - 0.2, which is
    /// 1.4 with the default, and back to Book_Size, 0.15 each.
    /// </summary>
    public void CanselScale()
    {
        float num = CubeScale.Get();

        CubeScale.Set(0, cInter.eInter.eAdd, num       , Book_Size - 0.2f, 0.15f);
        CubeScale.Set(1, cInter.eInter.eSub, Book_Size                  , 0.15f);
        CubeScale.ReStart();
    }

    /// <summary>
    /// Appear: overshoot to Book_Size + 0.2 over 0.8, then settle to Book_Size over 0.2; after Init
    /// the start value is 0, so with the defaults the scale goes 0 to 1.8 to 1.6.
    /// </summary>
    public void Show()
    {
        float num = CubeScale.Get();

        CubeScale.Set(0, cInter.eInter.eAdd, num, Book_Size + 0.2f, 0.8f);
        CubeScale.Set(1, cInter.eInter.eSub, Book_Size,                     0.2f);
        CubeScale.ReStart();
    }

    /// <summary>
    /// Disappear: swell to Book_Size + 0.2 over 0.2, then shrink to 0 over 0.4, ending invisible.
    /// </summary>
    public void Hide()
    {
        float num = CubeScale.Get();

        CubeScale.Set(0, cInter.eInter.eAdd, num, Book_Size + 0.2f, 0.2f);
        CubeScale.Set(1, cInter.eInter.eSub, 0                    , 0.4f);
        CubeScale.ReStart();
    }

    /// <summary>
    /// Sets both scale segments to 0 and writes zero scale directly, because Update does not apply
    /// scale while CubeScale is ended; the icon stays hidden until Show.
    /// </summary>
    public void Init(Define.eStory index)
    {
        StoryIndex = index;
        CubeScale.Set(0, 0);
        CubeScale.Set(1, 0);
        CubeScale.SetEnd();

        for (int i = 0; i < ScaleObject.Length; i++)
        {
            ScaleObject[i].transform.localScale = Vector3.zero;
        }

        // Unopened stories get CloseBook, and opened ones get OpenBook with their cleared state
        // from the save data.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOpenStory(StoryIndex))
        {
            OpenBook(SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsClearStory(StoryIndex));
        }
        else
        {
            CloseBook();
        }
    }
}
