/*
 * Animates an LED train board. A 12-step clock driven by MgrUpdate blinks the colon and, in flash
 * mode, switches between two train images. The main material's texture offset scrolls all the
 * time, and a second, larger scroll runs in scroll mode. Materials swapped in by ChangeLineMat or
 * ChangeLEDMat are passed back to the game manager on destroy.
 */
using UnityEngine;

public class TQLEDBord : MonoBehaviour {
    public bool FlashMode;
    public GameObject Train0;
    public GameObject Train1;

    public bool ScrollMode;
    public GameObject ScrollBig;
    public GameObject Collon;

    public MeshRenderer MainMesh;
    public int MatIndex;
    public MeshRenderer ScrollMesh;

    public float ScrollPer = 0.1f;
    public float BigScrollPer = 0.2f;

    Vector2 uv = Vector2.zero;
    Vector2 big_uv = Vector2.zero;
    float update_time;
    int update_time_int;

    public int line_mat_index;
    public int led_mat_index;

    Material[] p_mat;
    Material[] led_mat;
    public void ChangeLineMat(Texture2D tex)
    {
        p_mat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex(MainMesh, tex, line_mat_index);
    }

    public void ChangeLEDMat(Texture2D tex)
    {
        led_mat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex(MainMesh, tex, led_mat_index);
    }

    void OnDestroy()
    {
        if (p_mat != null) {
            SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(p_mat);
        }
        if (led_mat != null) {
            SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(led_mat);
        }
    }

    void Update()
    {
		// Flash mode runs the clock twice as fast.
		update_time += FlashMode == true ? SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * 2f : SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
        // Subtracting instead of resetting keeps the fractional part, so 12.3 becomes 0.3 and the
        // whole step stays between 0 and 11, matching the switch cases.
        if (update_time >= 12f) { update_time -= 12f; }

        // The switch only runs when the whole step changes, so objects are toggled once per step
        // rather than every frame.
        if ((int)update_time != update_time_int) {
            update_time_int = (int)update_time;

            // Over one cycle the colon is on at even steps and off at odd steps, while Train0
            // shows at steps 0 to 4, Train1 at steps 6 to 10, and both are hidden at odd steps.
            switch (update_time_int) {
                case 0:
                case 2:
                case 4:
                    if (FlashMode == true) {
                        Train0.SetActive(true);
                        Train1.SetActive(false);
                    }
                    Collon.SetActive(true);
                    break;
                case 1:
                case 3:
                case 5:
                case 7:
                case 9:
                case 11:
                    if (FlashMode == true) {
                        Train0.SetActive(false);
                        Train1.SetActive(false);
                    }
                    Collon.SetActive(false);
                    break;
                case 6:
                case 8:
                case 10:
                    if (FlashMode == true) {
                        Train0.SetActive(false);
                        Train1.SetActive(true);
                    }
                    Collon.SetActive(true);
                    break;
            }
        }

        uv.x += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * ScrollPer;
        // The offset wraps back into the range 0 to 1, and with a ScrollPer of 0.1 one full scroll
        // takes 10 units of MgrUpdate.
        if (uv.x >= 1f) { uv.x -= 1f; }
        MainMesh.materials[MatIndex].SetTextureOffset(Define.Shader_MainTex, uv);

        if (ScrollMode == true) {
            big_uv.x += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * BigScrollPer;
            if (big_uv.x >= 1f) { big_uv.x -= 1f; }
            ScrollMesh.materials[0].SetTextureOffset(Define.Shader_MainTex, big_uv);
        }
    }
}
