/*
 * Refreshes a cubemap from cam one face per frame, choosing the face by frame count so all six are
 * redrawn every six frames; Awake creates a 128-pixel mipmapped cubemap if none is assigned.
 */
using UnityEngine;

public class RealTimeCube : MonoBehaviour
{
    public Camera cam;
    public Cubemap CubeTex;
    int old = -1;
    public int t;
    void Awake()
    {
        if (CubeTex == null)
        {
            CubeTex = new Cubemap(128, TextureFormat.ARGB32, true);
        }
    }
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
    void LateUpdate()
    {
        t = Time.frameCount % 6;
        if (t != old)
        {
            cam.RenderToCubemap(CubeTex, 1 << t);
            old = t;
        }
    }
}
