/*
 * Applies a rain-on-glass material to this object's renderer, using a shared effect object that
 * carries LiquidumGlassGlobalSetting. Awake finds that object in the scene or instantiates it from
 * Resources, and keeps it in a static field that every instance shares. Start uses MakeUnique to
 * choose between two paths: use the shared material as it is, or clone the effect object, its
 * camera's render texture and its material so this glass gets output of its own. Each frame,
 * Update then either pushes this component's inspector values to its clone or copies the global
 * color, cutoff and distortion onto the shared material.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiquidumGlass : MonoBehaviour
{
    /// <summary>
    /// The InspectorSpace fields hold no data; they only carry the W_Header attribute for the group
    /// of settings below them.
    /// </summary>
    [W_Header ( "Liquidum - Glass Unique Configuration" , "If you want make unique this effect, check \"MakeUnique\" to true and change below settings\nBelow settings work only if \"MakeUnique\" is true, or else use the \"Liquidum - Glass Global Configuration\"" , 14 , "GreenColor" ) ] public string InspectorSpace1;
    /// <summary>
    /// Start reads this once to pick the mode; if it is turned on later, Update writes these
    /// settings into the shared effect object, since no clone was made.
    /// </summary>
    [ Space ( 5 ) ] public bool MakeUnique = false;
    /// <summary>
    /// Forwarded only by Update, and only in unique mode.
    /// </summary>
    public bool IsLiquidumRain_Dependence = false;
    
    [ Space ( 20 ) ] public bool Emit = true;

    /// <summary>
    /// Used twice: sent to the effect object's settings, and set on this glass's material as
    /// _BumpAmt.
    /// </summary>
    [ Space ( 5 ) ] [ Range ( 1 , 128 ) ] public float GlobalDistortion  = 100;
    /// <summary>
    /// Set on the material as _Cutoff each frame in unique mode.
    /// </summary>
    [ Range ( 0 , 1 ) ] public float ShadowsCutoff = 0.8f;
    public Color GlassColor = new Color ( 0.5f , 0.5f , 0.5f , 0.5f ); 
    public Texture GlassAlphaDettails;
    /// <summary>
    /// Copied to the clone only in Start; Update does not resend it.
    /// </summary>
    public Vector2 RenderQuality = new Vector2 ( 512 , 512 );

    [ Space ( 20 ) ] [ W_Header ( "Trails Configuration" , "" , 12 ) ] public string InspectorSpace2;
    /// <summary>
    /// Range only limits the inspector slider; values set from scripts reach the effect object
    /// unclamped.
    /// </summary>
    [ Range ( -5 , 5 ) ] public float TrailsConstantAngle = 0;
    [ Range ( 0.01f , 5f ) ] public float TrailsCreationDelay = 0.5f;
    [ Range ( 0 , 50 ) ] public int MaxTrailsQuantity = 50;

    [ Range ( 1 , 100 ) ] public float TrailsYSpeed = 50.0f;
    [ Range ( 1 , 100 ) ] public float TrailsStartSpeed  = 60f;
    [ Range ( 0.1f , 5 ) ] public float TrailsScale = 2f;
    [ Range ( 1 , 100 ) ] public float TrailsDropsFriction = 20f;
    [ Range ( 0.1f , 3 ) ] public float TrailsTail = 0.5f;
    [ Range ( 0.1f , 20 ) ] public float TrailsLifeTimeMultiplier = 5f;
    public bool RandomizeAngle = true;
    public bool UseHeadTrails = false;

    [ W_Header ( "Drops Configuration" , "" , 12 ) ] public string InspectorSpace3;
        /// <summary>
        /// The drop settings are sent only in Update, so the clone receives them from the first
        /// frame on rather than in Start.
        /// </summary>
        [ Range ( 0 , 5 ) ] public float DropsCreationDelay = 0.1f;
        [ Range ( 0 , 500 ) ] public int MaxDropsQuantity = 25;
        [ Range ( 0 , 50 ) ] public float DropsFadeOutSpeed = 2;
        [ Range ( 0 , 2 ) ] public float DropsSlipSpeed = 0.1f;
        public Vector3 DropsScale = Vector3.one;
        private int DropsActualQuantity;
    [ W_Header ( "MicroDrops Configuration" , "" , 12 ) ] public string InspectorSpace4;
    public bool AddMicroDrops = false;
        [ Range ( 0 , 5000 ) ] public int MicroDropsQuantity = 1000;
        [ Range ( 0 , 10 ) ] public float MicroDropsLifeTime = 1;
        /// <summary>
        /// Divided by 3 before it is sent: a slider value of 3 becomes 1, and the default 1 becomes
        /// about 0.333.
        /// </summary>
        [ Range ( 0 , 10 ) ] public float MicroDropsSize = 1;

    private Transform ThisPlane01;
    private Material mat;

    /// <summary>
    /// Static, so the last Awake to run decides which effect object every instance shares.
    /// </summary>
    private static GameObject MainGlass;
    /// <summary>
    /// Either this glass's own clone, or the same object as MainGlass in shared mode.
    /// </summary>
    GameObject ThisMainGlass;
    /// <summary>
    /// This glass's private copy of the effect camera's target texture, used only in unique mode.
    /// </summary>
    RenderTexture RtT;

    private void Awake ()
    {
        // Once any LiquidumGlassGlobalSetting exists in the scene, later Awake calls reuse it
        // instead of loading another copy.
        if ( !FindObjectOfType < LiquidumGlassGlobalSetting > () )
        {
            // "as GameObject" yields null if the loaded resource is not a GameObject.
            MainGlass = Instantiate ( Resources.Load ( "Liquidum (GlassMain)" , typeof ( GameObject ) ) ) as GameObject;
        }
        else
        {
            MainGlass = FindObjectOfType < LiquidumGlassGlobalSetting > ().gameObject;
        }
    }

    // Start is called before the first frame update
    void Start ()
    {
        if ( MakeUnique )
        {
            // Instantiate copies the whole hierarchy, so the clone gets its own child camera and
            // Plane01.
            ThisMainGlass = Instantiate ( MainGlass );
            ThisMainGlass.name = "Liquidum Unique Glass Effect (" + gameObject.name + ")";

            // Without its own texture, the cloned camera would render into the same texture as the
            // shared one, and both glasses would show the same image.
            RtT = Instantiate ( ThisMainGlass.GetComponentInChildren < Camera > ().targetTexture );
            ThisMainGlass.GetComponentInChildren < Camera > ().targetTexture = RtT;

            // The material is cloned so that setting _MainTex to RtT, and the later color and
            // float writes, affect only this glass.
            mat = Instantiate ( ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().mat );
            mat.SetTexture ( "_MainTex" , RtT );
            GetComponent < Renderer > ().material = mat;

            // This first copy of the settings makes the clone start with this component's values
            // before the first Update runs.
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsConstantAngle = TrailsConstantAngle;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsYSpeed = TrailsYSpeed;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsStartSpeed = TrailsStartSpeed;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsScale = TrailsScale;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsDropsFriction = TrailsDropsFriction;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsTail = TrailsTail;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsCreationDelay = TrailsCreationDelay;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().MaxTrailsQuantity = MaxTrailsQuantity;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().RandomizeAngle = RandomizeAngle;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsLifeTimeMultiplier = TrailsLifeTimeMultiplier;

            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().GlobalDistortion = GlobalDistortion;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().Emit = Emit;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().RenderQuality = RenderQuality;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().AddMicroDrops = AddMicroDrops;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().MicroDropsQuantity = MicroDropsQuantity;
            // Renderer.material gives Plane01 its own material instance; a null GlassAlphaDettails
            // clears that material's main texture.
            if ( GlassAlphaDettails )
            {
                ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().Plane01.GetComponent < Renderer > ().material.mainTexture = GlassAlphaDettails;
            }
            else
            {
                ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().Plane01.GetComponent < Renderer > ().material.mainTexture = null;
            }
        }
        else
        {
            ThisMainGlass = MainGlass;
            mat = MainGlass.GetComponent < LiquidumGlassGlobalSetting > ().mat;
            GetComponent < Renderer > ().material = mat;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Runs every frame so that inspector changes made during play reach the clone.
        if ( MakeUnique )
        {
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsConstantAngle = TrailsConstantAngle;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsYSpeed = TrailsYSpeed;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsStartSpeed = TrailsStartSpeed;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsScale = TrailsScale;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsDropsFriction = TrailsDropsFriction;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsTail = TrailsTail;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsCreationDelay = TrailsCreationDelay;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().MaxTrailsQuantity = MaxTrailsQuantity;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().RandomizeAngle = RandomizeAngle;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().TrailsLifeTimeMultiplier = TrailsLifeTimeMultiplier;

            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().GlobalDistortion = GlobalDistortion;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().Emit = Emit;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().IsLiquidumRain_Dependence = IsLiquidumRain_Dependence;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().UseHeadTrails = UseHeadTrails;

            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().AddMicroDrops = AddMicroDrops;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().MicroDropsQuantity = MicroDropsQuantity;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().MicroDropsLifeTime = MicroDropsLifeTime;
            // Example: MicroDropsSize 1.5 is sent as 0.5.
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().MicroDropsSize = MicroDropsSize / 3;

            if ( GlassAlphaDettails )
            {
                ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().Plane01.GetComponent < Renderer > ().material.mainTexture = GlassAlphaDettails;
            }
            else
            {
                ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().Plane01.GetComponent < Renderer > ().material.mainTexture = null;
            }

            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().DropsCreationDelay = DropsCreationDelay;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().MaxDropsQuantity = MaxDropsQuantity;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().DropsFadeOutSpeed = DropsFadeOutSpeed;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().DropsSlipSpeed = DropsSlipSpeed;
            ThisMainGlass.GetComponent < LiquidumGlassGlobalSetting > ().DropsScale = DropsScale;

            // In this branch mat is this glass's own clone, so these writes change only this
            // object.
            mat.color = GlassColor;
            mat.SetFloat ( "_Cutoff" , ShadowsCutoff );
            mat.SetFloat ( "_BumpAmt" , GlobalDistortion );
        }
        else
        {
            // In shared mode mat is the global material used by every non-unique glass, so each
            // such instance writes the same values onto it.
            if ( MainGlass )
            {
                mat.color = MainGlass.GetComponent < LiquidumGlassGlobalSetting > ().GlassColor;
            }
            mat.SetFloat ( "_Cutoff" , MainGlass.GetComponent < LiquidumGlassGlobalSetting > ().ShadowsCutoff );
            mat.SetFloat ( "_BumpAmt" , MainGlass.GetComponent < LiquidumGlassGlobalSetting > ().GlobalDistortion );
        }
    }
}
