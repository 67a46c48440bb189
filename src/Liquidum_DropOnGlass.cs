/*
 * Animates one drop sprite on a glass, reading its settings from the parent's
 * LiquidumGlassGlobalSetting. Start randomizes texture frame and scale; Update fades and slides
 * the drop while the matching speeds are positive, destroying it and decrementing the parent's
 * count once faint or below CameraLowerY.
 */
using UnityEngine;

public class Liquidum_DropOnGlass : MonoBehaviour
{
    public int NumDropFrames = 0;
    private float frame = 0.0f;
    private Vector3 DropsScale;

    void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        NumDropFrames = 10;
        DropsScale = new Vector3(transform.parent.GetComponent<LiquidumGlassGlobalSetting>().DropsScale.x * 10, 1, transform.parent.GetComponent<LiquidumGlassGlobalSetting>().DropsScale.y * 10);
        // Integer Random.Range excludes the maximum, so frame is 0 to 9 and the x offset 0.0 to
        // 0.9.
        frame = Random.Range(0, NumDropFrames);
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(frame / 10, 0.1f));
        transform.localScale = DropsScale;
        Randomization();
    }

    void Randomization()
    {
        // Applied once after the base scale, giving 1 to 1.5 times the setting size.
        transform.localScale *= Random.Range(1f, 1.5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.parent.GetComponent<LiquidumGlassGlobalSetting>().DropsFadeOutSpeed > 0f)
        {
            FadeDrops();
        }
        if (transform.parent.GetComponent<LiquidumGlassGlobalSetting>().DropsSlipSpeed > 0f)
        {
            SlipDrops();
        }
    }

    //Удаление капель постепенным исчезанием.
    private void FadeDrops()
    {
        // Speed 50 at 0.02 s gives a factor near 0.02, removing about 2% of the remaining tint
        // each frame.
        Color color = Color.Lerp(GetComponent<Renderer>().material.GetColor("_TintColor"), Color.clear, ((transform.parent.GetComponent<LiquidumGlassGlobalSetting>().DropsFadeOutSpeed * Time.deltaTime) + 0.0001f) * 0.02f);
        GetComponent<Renderer>().material.SetColor("_TintColor", color);
        if (color.a < 0.22f || transform.position.y < transform.parent.GetComponent<LiquidumGlassGlobalSetting>().CameraLowerY)
        {
            transform.parent.GetComponent<LiquidumGlassGlobalSetting>().DropsActualQuantity--;
            Destroy(gameObject);
        }
    }

    private void SlipDrops()
    {
        // Integer range 0 to 2, so some frames leave the drop in place.
        transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, -0.1f, transform.position.z), transform.parent.GetComponent<LiquidumGlassGlobalSetting>().DropsSlipSpeed * Time.deltaTime / 50000f * Random.Range(0,3));

    }
}
