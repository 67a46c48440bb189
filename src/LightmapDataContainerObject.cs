/*
 * Asset holding two arrays, lightmap indexes and offset-scale vectors.
 */
using System;
using UnityEngine;

[Serializable]
public class LightMapDataContainerObject : ScriptableObject
{
	public int[] lightmapIndexes;

	public Vector4[] lightmapOffsetScales;
}
