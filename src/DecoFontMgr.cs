/*
 * A MonoBehaviour holding DecoFontList, a public serialized list of UI2DSprite that starts empty
 * and can be filled in the inspector. All three of its methods have empty bodies, so calls change
 * neither the list nor the vertices passed in.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecoFontMgr : MonoBehaviour {

  public List<UI2DSprite> DecoFontList = new List<UI2DSprite>();
	//=========================================================================
	//=========================================================================
  public void Clear() {
  }
	//=========================================================================
	//=========================================================================
  public void AddDeco(int deco,int ver_index) {
  }
	//=========================================================================
	//=========================================================================
  public void ApplyOffset(BetterList<Vector3> verts)
  {
  }
}
