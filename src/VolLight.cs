/*
 * Scales the object and its optional light together by one factor from their base values.
 */
using UnityEngine;

public class VolLight : MonoBehaviour
{
    public Vector3 BaseScale;
    public Light mLight;
    public float LightBasePow;

    void Awake()
    {
        // A zero BaseScale is logged as an error and replaced by the current local scale.
        if (BaseScale == Vector3.zero)
        {
            Debug.LogError(name + " BaseScale Err!!");
            BaseScale = transform.localScale;
        }
    }

    /// <summary>
    /// pow 0.5 halves both the scale and the light's intensity relative to their bases.
    /// </summary>
    public void SetLightPow(float pow)
    {
        transform.localScale = BaseScale * pow;
        if (mLight != null)
        {
            mLight.intensity = LightBasePow * pow; 
        }
    }
}
