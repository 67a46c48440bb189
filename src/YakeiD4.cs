/*
 * Animates a night scene: each building material whose name contains "red_high" pulses its red
 * channel through a looping two-step cListInter, and each cloud material whose name contains
 * "clowd" scrolls its main texture. Awake rebuilds all the per-object arrays from Bill and Cloud,
 * replacing any inspector values, and Update advances them by the manager's step.
 */
using UnityEngine;

public class YakeiD4 : MonoBehaviour {
	public GameObject[] Bill;
	cListInter[] BillRed;
	public Material[] RedMaterial;
	public Color[] RedColor;

	public GameObject[] Cloud;
	public Material[] CloudMaterial;
	public Vector2[] CloudAdd;
	public float[] CloudSpeedX;
	public float[] CloudSpeedY;

	void Awake() {
		BillRed = new cListInter[Bill.Length];
		RedMaterial = new Material[Bill.Length];
		RedColor = new Color[Bill.Length];
		for (int i = 0; i < Bill.Length; i++) {
			BillRed[i] = new cListInter();
			BillRed[i].Create(2);
			// The two steps last 3 to 4 and 2 to 3 units, drawn separately for each building, so
			// the buildings pulse out of step.
			BillRed[i].Set(0, cInter.eInter.eSub, 0f, 1f, 2f + UnityEngine.Random.Range(1f, 2f));
			BillRed[i].Set(1, cInter.eInter.eAdd, 1f, 0f, 1f + UnityEngine.Random.Range(1f, 2f));
			BillRed[i].SetLoop(true);

			Material[] mList = Bill[i].GetComponent<Renderer>().materials;
			for (int t = 0; t < mList.Length; t++) {
				// If several materials match, the last one wins; a building with none stays null
				// and is skipped in Update.
				if (mList[t].name.IndexOf("red_high") >= 0) {
					RedMaterial[i] = mList[t];
				}
			}
			RedColor[i] = new Color();
		}

		CloudMaterial = new Material[Cloud.Length];
		CloudAdd = new Vector2[Cloud.Length];
		CloudSpeedX = new float[Cloud.Length];
		CloudSpeedY = new float[Cloud.Length];
		for (int i = 0; i < Cloud.Length; i++) {
			Material[] mList = Cloud[i].GetComponent<Renderer>().materials;
			for (int t = 0; t < mList.Length; t++) {
				if (mList[t].name.IndexOf("clowd") >= 0) {
					CloudMaterial[i] = mList[t];
				}
			}
			// The start offset and both speeds are drawn separately for each cloud, so the layers
			// drift apart.
			CloudAdd[i] = new Vector2(UnityEngine.Random.Range(0.1f, 0.3f), UnityEngine.Random.Range(0.1f, 0.3f));
			CloudSpeedX[i] = UnityEngine.Random.Range(0.01f, 0.03f);
			CloudSpeedY[i] = UnityEngine.Random.Range(0.01f, 0.03f);
		}
	}

	void Update () {
		for (int i = 0; i < Bill.Length; i++) {
			if (RedMaterial[i] != null) {
				BillRed[i].UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
				RedColor[i] = new Color(BillRed[i].Get(), 0f, 0f, 1f);
				RedMaterial[i].SetColor(Define.Shader_Color, RedColor[i]);
			}
		}
		for (int i = 0; i < Cloud.Length; i++) {
			if (CloudMaterial[i] != null) {
				CloudAdd[i].x += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * CloudSpeedX[i];
				CloudAdd[i].y += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * CloudSpeedY[i];
				CloudMaterial[i].SetTextureOffset(Define.Shader_MainTex, CloudAdd[i]);
			}
		}
	}
}
