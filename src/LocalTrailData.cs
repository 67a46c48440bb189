/*
 * Stores one trail quad's slot, its remaining lifetime and links to its neighbours.
 */
using UnityEngine;

public class LocalTrailData  
{
	public int Index;
	public float ViewTime;

	public LocalTrailData Prev;
	public LocalTrailData Next;

	public LocalTrailData()
	{
		
	}
	
}
