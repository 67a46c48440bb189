/*
 * Shows an icon followed by a label. MathW sizes the icon to its pixels, places the label at the
 * icon's right edge, and stores their combined width in W, which Hide resets to 0.
 */
using UnityEngine;
using static Define;

public class ControllText : MonoBehaviour
{
    public int W;
    public UI2DSprite Img;
    public UILabel Label;
    public void Hide()
    {
        W = 0;
        Img.sprite2D = null;
        Label.text = "";
        this.gameObject.SetActive(false);
    }

    public void Set(Sprite sp, string str)
    {
        Img.sprite2D = sp;
        Label.text = str;
        MathW();
    }

    public void MathW()
    {
        Img.MakePixelPerfect();
        Img.transform.localPosition = Vector3.zero;
        W = Img.width;
        Label.transform.localPosition = new Vector3(W, 0);

        W += Label.width;
    }
}
