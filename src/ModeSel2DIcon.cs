/*
 * Holds inspector links for a 2D mode icon's sprite, label and hover button, with no behaviour of
 * its own.
 */
using UnityEngine;

public class ModeSel2DIcon : MonoBehaviour
{
    public UI2DSprite IconSprite;
    public UILabel Label;
    public UI_OverBtn Btn;
}
