/*
 * Flashes a signal. Each time TimeLine reaches FlashTime, every light object is toggled and each
 * light mesh's emission is set to a bright or dim version of its color.
 */
using UnityEngine;

public class TQSignal0 : MonoBehaviour {
    public GameObject[] LightTree;
    public MeshRenderer[] LightMesh;
    public int[] MatIndex;
    public Color[] LightColor;
    public float FlashTime = 0.5f;
    public float TimeLine;
    public bool flg;

    void Update()
    {
        TimeLine += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
        if (TimeLine >= FlashTime) {
            UpdateFlash();
            // Subtracting keeps any overshoot, so with 0.5 and a step that reaches 0.6 the next
            // interval starts at 0.1.
            TimeLine -= FlashTime;
        }
    }

    void UpdateFlash()
    {
        for (int i = 0; i < LightTree.Length; ++i) {
            if (LightTree[i] == null) {
                Debug.LogError(name + " LightTree Null!! " + i);
                continue;
            }
            LightTree[i].SetActive(!flg);
        }

        // Objects are set to the old !flg before the flip, so afterwards flg matches their active
        // state: true means shown with emission at 1.3 times the color, and false means hidden at
        // 0.1 times.
        flg = !flg;

        for (int i = 0; i < LightMesh.Length; ++i) {
            if (LightTree[i] == null) {
                continue;
            }

            if (flg) {
                LightMesh[i].materials[MatIndex[i]].SetColor(Define.Shader_EmissionColor, LightColor[i] * 1.3f);
            } else {
                LightMesh[i].materials[MatIndex[i]].SetColor(Define.Shader_EmissionColor, LightColor[i] * 0.1f);
            }
        }
    }

}
