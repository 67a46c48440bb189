/*
 * Holds one sprite; MsgWnd matches this object's position and visibility to its own.
 */
using UnityEngine;

public class MsgWnd_Over : MonoBehaviour {
	public UI2DSprite	OverSprite;
}
