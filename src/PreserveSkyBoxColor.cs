/*
 * When play starts, records the skybox material's _Tint; when Start runs in edit mode after a
 * recording, writes that tint back.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class PreserveSkyBoxColor: MonoBehaviour
{
    public static Color SkyBoxOriginalColor;
    private static bool tintRecorded;

	void Start ()
    {
        if ( Application.isPlaying )
         {
            SkyBoxOriginalColor = GetComponent < Skybox > ().material.GetColor("_Tint");
            tintRecorded = true;
         }
         else if ( tintRecorded )
         {
            GetComponent < Skybox >().material.SetColor( "_Tint" , SkyBoxOriginalColor );
         }
    }
}
