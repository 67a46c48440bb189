/*
 * Drives all MoveWindowRain effects on a train window together. Init resets them, UpdateProc steps
 * the active ones each frame with t, and SetWindowRain maps a rain level to targets for UV scroll
 * speed, distortion and alpha, each with a transition time.
 */
using UnityEngine;

public class TrainWindow : MonoBehaviour
{
    public MoveWindowRain[] mMoveWindowRain;
    /// <summary>
    /// Last applied rain level; -1 matches no level, so the next SetWindowRain always applies.
    /// </summary>
    float now_pow = -1;

	// Use this for initialization
	public void Init()
    {
        for (int i = 0; i < mMoveWindowRain.Length; i++)
        {
            mMoveWindowRain[i].Init();
        }

        now_pow = -1;

        SetRainUV(0.01f, 0.05f, 0.01f, 0.05f, 1f);
        SetRainPow(0.0f, 0f);
        SetRainAlpha(0f, 0f);
    }

    public void UpdateProc(float t)
    {
        for (int i = 0; i < mMoveWindowRain.Length; i++)
        {
            // Inactive effects are skipped.
            if (mMoveWindowRain[i].gameObject.activeSelf == false) continue;

            mMoveWindowRain[i].UpdateProc(t);
        }
    }

    public void SetMask()
    {
        for (int i = 0; i < mMoveWindowRain.Length; i++)
        {
            mMoveWindowRain[i].SetMask();
        }
    }

    public void SetWindowRain(int rain_pow)
    {
        // Repeating the current level is ignored, so this can be called every frame.
        if (rain_pow == now_pow) return;

        // Level 0 fades alpha to 0 over 15, while levels 1 to 3 raise alpha to 0.3, 0.4 and 0.5
        // with transitions of 5, 0.5 and 0.3; any other value changes nothing but is still
        // recorded as the current level.
        if (rain_pow == 0)
        {
            SetRainUV(0, 0f, 0, 0f, 10);
            SetRainPow(32.0f, 10f);
            SetRainAlpha(0f, 15f);
        }
        else
        if (rain_pow == 1)
        {
            SetRainUV(-0.02f, 0.05f, -0.02f, 0.05f, 5);
            SetRainPow(255.0f, 5f);
            SetRainAlpha(0.3f, 5f);
        }
        else
        if (rain_pow == 2)
        {
            SetRainUV(-.02f, .5f, -.02f, 0.5f, 0.5f);
            SetRainPow(255, 0.5f);
            SetRainAlpha(0.4f, 0.5f);
        }
        else
        if (rain_pow == 3)
        {
            SetRainUV(-.02f, .5f, -.02f, 0.5f, 0.3f);
            SetRainPow(255.0f, 0.3f);
            SetRainAlpha(0.5f, 0.3f);
        }

        now_pow = rain_pow;
    }
    
    void SetRainUV(float x, float y, float mask_x, float mask_y, float t)
    {
        for (int i = 0; i < mMoveWindowRain.Length; i++)
        {
            mMoveWindowRain[i].SetUVSpeed(x, y, mask_x, mask_y, t);
        }
    }

    void SetRainPow(float pow, float t)
    {
        for (int i = 0; i < mMoveWindowRain.Length; i++)
        {
            mMoveWindowRain[i].SetDistortion(pow, t);
        }
    }

    void SetRainAlpha(float a, float t)
    {
        for (int i = 0; i < mMoveWindowRain.Length; i++)
        {
            mMoveWindowRain[i].SetAlpha(a, t);
        }
    }

}
