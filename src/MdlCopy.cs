/*
 * Makes one object show another's model. Move looks up the MeshRenderer and MeshFilter on both
 * objects, then gives the target the source's shared materials and shared mesh.
 */
using UnityEngine;

public class MdlCopy : MonoBehaviour 
{
	public GameObject From;
	public GameObject To;
	public MeshRenderer FromMeshRender;
	public MeshFilter FromMeshFilter;

	public MeshRenderer ToMeshRender;
	public MeshFilter ToMeshFilter;

	public bool Move( GameObject _from , GameObject _to )
	{
		From = _from;
		To = _to;

		_Get();
		_Move();

		// Returns true even when a component is missing and nothing was copied.
		return true;
	}

	void _Get()
	{
		FromMeshRender = null;
		FromMeshFilter = null;

		ToMeshRender = null;
		ToMeshFilter = null;

		if( From != null )
		{
			FromMeshRender = From.GetComponent<MeshRenderer>();
			FromMeshFilter = From.GetComponent<MeshFilter>();
		}

		if( To != null )
		{
			ToMeshRender = To.GetComponent<MeshRenderer>();
			ToMeshFilter = To.GetComponent<MeshFilter>();
		}
	}

	void _Move()
	{
		// All four components must be present; otherwise the target is left unchanged.
		if( ToMeshRender != null &&
			ToMeshFilter != null &&
			FromMeshFilter != null &&
			FromMeshRender != null )
		{
			ToMeshRender.sharedMaterials = FromMeshRender.sharedMaterials;
			ToMeshFilter.sharedMesh = FromMeshFilter.sharedMesh;
		}
	}
}
