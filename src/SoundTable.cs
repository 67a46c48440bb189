/*
 * Holds a title plus start, loop and end times in seconds for BGMPlayer. An EndTime of 0 or less
 * is replaced with the clip length when Play is called.
 */
using UnityEngine;

public class SoundTable {

	public string Title;

	public float StartTime;
	public float LoopTime;
	public float EndTime;

}
