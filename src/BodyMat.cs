/*
 * MatInfo snapshots a renderer's name and shared materials, and MatColor reads one colour property
 * from each of those materials into col, keeping the same order.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

public class BodyMat : MonoBehaviour
{
	public GameObject Target;
	public List<MatInfo> MeshList=new List<MatInfo>();



}
/// <summary>
/// Serializable so that MeshList entries show up and are saved in the Inspector.
/// </summary>
[Serializable]
public class MatInfo{
	[HideInInspector]
	public string name;
	public Renderer mRenderer;
	public Material[] mMatList;
	public MatInfo(Renderer p){
		mRenderer=p;
		name=mRenderer.name;
		mMatList=mRenderer.sharedMaterials;
	}
}
public class MatColor{
	public MatInfo Parent;
	public Color[] col;

	public MatColor(MatInfo p,int shader_index){
		Parent=p;
		col=new Color[Parent.mMatList.Length];
		for(int i=0;i<Parent.mMatList.Length;i++){
			col[i]=Parent.mMatList[i].GetColor(shader_index);
		}
	}
}
