/*
 * Feeds dissolve shader properties to every material of the listed renderers, clipping them
 * against the box collider's volume. Start disables the object when no renderers are given and
 * sets the dissolve textures once. Update re-sends the box's bounds, inverse transform and the
 * edge, noise and texture settings every frame, so changed values take effect while running.
 */
using UnityEngine;

public class RectDissolve : MonoBehaviour {
    public MeshRenderer[] mMeshList;
    public BoxCollider box;
    public Bounds bounds;
    public float ColorIntensity = 1;
    public float EdgeWidth = .1f;
    public float Noise = .1f;
    public Color EdgeColor = Color.white;
    public bool invert = false;
    public Vector2 texture1Tiling = Vector2.one;
    public Texture texture1;
    public Vector2 texture1Offset;
    public Vector3 texture1Scroll;
    public Texture EdgeTexture;
    public Material[] mat_list;
    Vector3 boundMin;
    Vector3 boundMax;
    // Start is called before the first frame update
    void Start()
    {
        if(mMeshList == null || mMeshList.Length == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // The bounds come from the collider's center and size only here, so later edits to the
        // collider are not picked up.
        bounds = new Bounds(box.center, box.size);
        for(int i=0;i<mMeshList.Length;i++)
        {
            mat_list = mMeshList[i].materials;
            foreach(var m in mat_list)
            {
                m.SetFloat("_UseDissolve", 1);
                m.SetTexture("_DissolveMap1", texture1);
                m.SetVector("_DissolveMap1_ST", new Vector4(texture1Tiling.x, texture1Tiling.y, texture1Offset.x, texture1Offset.y));
                m.SetTextureOffset("_DissolveMap1", texture1Offset);
                m.SetVector("_DissolveMap1_Scroll", texture1Scroll);
                m.SetTexture("_DissolveEdgeTexture", EdgeTexture);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Scale is applied to the bounds instead of the matrix: a box of size 2 at the origin with
        // local scale (1,3,1) sends min (-1,-3,-1) and max (1,3,1).
        boundMin = Vector3.Scale(bounds.min, box.transform.localScale);
        boundMax = Vector3.Scale(bounds.max, box.transform.localScale);
        // This is the inverse of the box's position and rotation only, mapping world points into
        // the box's unrotated frame for comparison with the scaled bounds.
        var matrix = Matrix4x4.TRS(box.transform.position, box.transform.rotation, Vector3.one).inverse;
        for (int i = 0; i < mMeshList.Length; i++)
        {
            mat_list = mMeshList[i].materials;
            foreach(var m in mat_list)
            {
                // The shader receives 1 when inverted and -1 otherwise.
                m.SetFloat("_DissolveMaskInvert", invert ? 1 : -1);
                m.SetVector("_DissolveMaskBoundsMin", boundMin);
                m.SetVector("_DissolveMaskBoundsMax", boundMax);
                m.SetMatrix("_DissolveMaskTRS", matrix);
                m.SetFloat("_DissolveEdgeColorIntensity", ColorIntensity);
                m.SetVector("_DissolveEdgeColor", EdgeColor);
                 m.SetFloat("_DissolveEdgeWidth", EdgeWidth);
                m.SetFloat("_DissolveNoiseStrength", Noise);
                m.SetVector("_DissolveMap1_ST", new Vector4(texture1Tiling.x, texture1Tiling.y, texture1Offset.x, texture1Offset.y));
                m.SetTextureOffset("_DissolveMap1", texture1Offset);
                m.SetVector("_DissolveMap1_Scroll", texture1Scroll);
                m.SetTexture("_DissolveEdgeTexture", EdgeTexture);
            }
        }
    }
}
