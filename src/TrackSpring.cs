/*
 * Places an object between two points and slides LookPos along the direction it faces, at a
 * distance clamped to a range. Set writes the shared static Rot and Pos rather than changing the
 * instance.
 */
using UnityEngine;


public class TrackSpring : MonoBehaviour
{
	public Transform LookPos;
	public static Transform MathPoint;

	public static Quaternion Rot;
	public static Vector3 Pos;

	private Vector3 pos=Vector3.zero;

	public static void Set(Transform From,Transform To,Vector3 offset,float per){
		Rot=Quaternion.Lerp(From.rotation,To.rotation,per);
		Pos=Vector3.Lerp(From.position,To.position,per);
		Pos+=offset;
	}

	public void MathPos(Vector3 from_pos,Vector3 to_pos,Vector3 offset,float pos_per,Transform look_pos,float look_per,float max,float min){
		transform.position=Vector3.Lerp(from_pos,to_pos,pos_per);
		transform.position+=offset;
		transform.LookAt(look_pos);

		// LookPos sits ahead by the distance times look_per, clamped to the range: distance 10 and
		// look_per 0.3 give 3, which max 2 cuts to 2.
		pos.z=Vector3.Distance(transform.position,look_pos.position)*look_per;
		if(pos.z>max){
			pos.z=max;
		}else if(pos.z<min){
			pos.z=min;
		}
		LookPos.localPosition=pos;
	}
}
