/*
 * Serializable record that holds a Define.eOrg value, a list of illustration sprites, a name and
 * staff numbers. Remove passes the sprite list to cGameMgr.DestroySprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OPTrainData
{
	public Define.eOrg Train;
	public List<Sprite> Illust = new List<Sprite>();
	public string Illust_Name;
	public List<int> Staff_No = new List<int>();

	public void Remove()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(Illust);
		return;
	}
}
