using UnityEngine;
using UnityEngine.UI;

public class RainFogPlane : MonoBehaviour
{
    Liquidum LiquidumScript;

    // Start is called before the first frame update
    void Start ()
    {
        LiquidumScript = Liquidum.LiquidumScript;
    }

    // Update is called once per frame
    void Update ()
    {
         // Speed 3 after 10 s gives offset 1, which scrolls the texture one full tile downward.
         float offset = ( Time.time * LiquidumScript.RainFogOrizzontalSpeed )/30;
         GetComponent < Renderer > ().materials [ 0 ].mainTextureOffset = new Vector2 ( 0 , -offset );
    }
}
