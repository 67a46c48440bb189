/*
 * Builds a ribbon trail from a pool of quads in one mesh. Each slot holds four vertices, six
 * triangle indices and a LocalTrailData with the time it has left. Create allocates the arrays and
 * seeds slot 0. Each TrailUpdate call ages and fades every quad. Every AddTime it also claims a
 * free slot whose back edge joins the newest quad's front edge. Prev/Next links chain the quads
 * from oldest to newest, and index and alpha scratch values live in shared fields.
 */
using UnityEngine;

public class LocalTrail : MonoBehaviour 
{
	public MeshRenderer mMeshRenderer;
	public MeshFilter mMeshFilter;
	
	public Transform ViewUpTransform;
	public Transform ViewBtmTransform;
	public Transform MeshUpTransform;
	public Transform MeshBtmTransform;
	public float AddTime = 0.016f;
	public bool IsAddMesh;

	public Mesh local_mesh;
	public int mMeshMax;
	public int CreateIndex;
	public Color BaseColor;
	public float BaseColor_Alpha = 0.0f;

	public Vector3[] MeshVerTex;
	public int[] Triangle;
	public Vector2[] UV;
	public Color[] vColor;
	public LocalTrailData[] mTrailData;

	public float ShowTime;

	/// <summary>
	/// Caps remaining lifetimes at twice the new ShowTime. For example, 3.0 drops to 1.0 when
	/// ShowTime becomes 0.5, and shorter lifetimes keep running.
	/// </summary>
	public void SetShowTime( float f )
	{
		ShowTime = f;

		for ( int i = 0; i < mMeshMax; i++ )
		{
			if( mTrailData[i].ViewTime > ShowTime * 2.0f )
			{
				mTrailData[i].ViewTime = ShowTime * 2.0f;
			}
		}
	}

	/// <summary>
	/// The arrays are sized from max_mesh, so it must be positive for the slot-0 writes below.
	/// mMeshMax, which the other loops use, changes only for positive values.
	/// </summary>
	public void Create( int max_mesh )
	{
		BaseColor_Alpha = BaseColor.a;

		if( max_mesh > 0 )
		{
			mMeshMax = max_mesh;
		}
		local_mesh = new Mesh();
		CreateIndex = 0;

		if( ViewUpTransform != null )
		{
			MeshUpTransform.position = ViewUpTransform.position;
		}

		if( ViewBtmTransform != null )
		{
			MeshBtmTransform.position = ViewBtmTransform.position;
		}

		MeshVerTex = new Vector3[ max_mesh * 4 ];
		MeshVerTex[ 0 ].x = MeshBtmTransform.localPosition.x;
		MeshVerTex[ 0 ].y = MeshBtmTransform.localPosition.y;

		MeshVerTex[ 1 ].x = MeshUpTransform.localPosition.x;
		MeshVerTex[ 1 ].y = MeshUpTransform.localPosition.y;

		MeshVerTex[ 2 ].x = MeshBtmTransform.localPosition.x;
		MeshVerTex[ 2 ].y = MeshBtmTransform.localPosition.y;

		MeshVerTex[ 3 ].x = MeshUpTransform.localPosition.x;
		MeshVerTex[ 3 ].y = MeshUpTransform.localPosition.y;
		

		// Slot 0 starts with the triangles (0,1,2) and (1,0,3). AddMesh rewrites a slot's six
		// indices whenever it claims that slot.
		Triangle = new int[ max_mesh * 6 ];

		Triangle[ 0 ] = 0;
		Triangle[ 1 ] = 1;
		Triangle[ 2 ] = 2;
		Triangle[ 3 ] = 1;
		Triangle[ 4 ] = 0;
		Triangle[ 5 ] = 3;
		
		vColor = new Color[ MeshVerTex.Length ];
		for( int i = 0; i < vColor.Length; i++ )
		{
			vColor[ i ] = BaseColor;
		}

		UV = new Vector2[ MeshVerTex.Length ];
		
		for( int i = 0; i < max_mesh; i++ )
		{
			UV[ i * 4 ] = Vector2.zero;
			UV[ i * 4 + 1 ] = Vector2.zero;
			UV[ i * 4 + 2 ] = new Vector2( 1.0f , 0.0f );
			UV[ i * 4 + 3 ] = new Vector2( 1.0f , 0.0f );
		}

		mTrailData = new LocalTrailData[ max_mesh ];
		for( int i=0; i < max_mesh; i++ )
		{
			mTrailData[ i ] = new LocalTrailData();
		}

		// Slot 0 starts live for one ShowTime and is the newest quad, so the first AddMesh joins
		// to it.
		mTrailData[ CreateIndex ].Index = 0;
		mTrailData[ CreateIndex ].ViewTime = ShowTime;

		local_mesh.vertices = MeshVerTex;
		local_mesh.triangles = Triangle;
		local_mesh.uv = UV;
		local_mesh.RecalculateBounds();
		
		mMeshFilter.mesh = local_mesh;
	}

	public void ClearMesh()
	{
		for( int i = 0; i < mMeshMax; i++ )
		{
			ClearMesh( i );
		}
		local_mesh.colors = vColor;
	}

	/// <summary>
	/// Claims the lowest-indexed slot whose lifetime has run out. If every slot is live, it logs an
	/// error and adds nothing. A ShowTime of 0.5 at an AddTime of 0.016 keeps about 32 slots live.
	/// </summary>
	void AddMesh()
	{
		int new_index = -1;
		int new_tri_i;

		for( int i = 0; i < mMeshMax; i++ )
		{
			if( mTrailData[ i ].ViewTime <= 0 )
			{
				new_index = i;
				break;
			}
		}

		if( new_index < 0 )
		{
			Debug.LogError( "AddMesh!!" );
			return;
		}

		add_index = new_index * 4;
		prev_index = mTrailData[ CreateIndex ].Index * 4;

		// When the newest slot is itself the one reused, there is no earlier quad to join. Its
		// back edge therefore comes from the current positions, and it is left unlinked.
		if( new_index == CreateIndex )
		{
			MeshVerTex[ add_index ] = MeshBtmTransform.localPosition;
			MeshVerTex[ add_index + 3 ] = MeshUpTransform.localPosition;
		}
		else
		{
			// Otherwise the back edge (vertices 0 and 3) copies the newest quad's front edge
			// (vertices 1 and 2), so consecutive quads share a seam.
			MeshVerTex[ add_index ] = MeshVerTex[ prev_index + 1 ];
			MeshVerTex[ add_index + 3 ] = MeshVerTex[ prev_index  + 2];
		}
		
		MeshVerTex[ add_index + 1 ] = MeshUpTransform.localPosition;
		MeshVerTex[ add_index + 2 ] = MeshBtmTransform.localPosition;
		
		new_tri_i = new_index * 6;
		Triangle[ new_tri_i    ] = add_index;
		Triangle[ new_tri_i + 1 ] = add_index + 1;
		Triangle[ new_tri_i + 2 ] = add_index + 2;
		
		Triangle[ new_tri_i + 3 ] = add_index + 2;
		Triangle[ new_tri_i + 4 ] = add_index + 3;
		Triangle[ new_tri_i + 5 ] = add_index;

		if( CreateIndex != new_index )
		{
			mTrailData[ CreateIndex ].Next = mTrailData[ new_index ];
			mTrailData[ new_index ].Prev = mTrailData[ CreateIndex ];
		}
		else
		{
			mTrailData[ CreateIndex ].Next = null;
			mTrailData[ CreateIndex ].Prev = null;
		}
		
		mTrailData[ new_index ].Index = new_index;
		mTrailData[ new_index ].ViewTime = ShowTime;
		color_index = mTrailData[ new_index ].Index * 4;
		vColor[ color_index ] = BaseColor;
		vColor[ color_index + 1 ] = BaseColor;
		vColor[ color_index + 2 ] = BaseColor;
		vColor[ color_index + 3 ] = BaseColor;

		CreateIndex = new_index;

		local_mesh.vertices = MeshVerTex;
		local_mesh.triangles = Triangle;
		local_mesh.colors = vColor;

		local_mesh.RecalculateBounds();
	}

	/// <summary>
	/// Works in two passes. The first ages every live quad by t and frees those that expire. The
	/// second sets alpha from the share of life left, per = ViewTime / ShowTime (0.2 of 0.5 gives
	/// 0.4).
	/// </summary>
	void UpdateMesh( float t )
	{
		if( ViewUpTransform != null )
		{
			MeshUpTransform.position = ViewUpTransform.position;
		}

		if( ViewBtmTransform != null )
		{
			MeshBtmTransform.position = ViewBtmTransform.position;
		}
		
		for( int i = 0; i < mMeshMax; i++ )
		{
			if( mTrailData[ i ].ViewTime > 0 )
			{
				mTrailData[ i ].ViewTime -= t;

			 	if( mTrailData[ i ].ViewTime <= 0 )
				{
			 		ClearMesh( i );
				}
			}
		}

		for( int i = 0; i < mMeshMax; i++ )
		{
			if( mTrailData[ i ].ViewTime > 0 )
			{
				per = mTrailData[ i ].ViewTime / ShowTime;
				color_index = mTrailData[ i ].Index * 4;

				// The newest quad, which has no Next, has its front vertices moved onto the
				// current transforms by UpdateVerTex. This keeps the head of the trail attached
				// between AddMesh calls.
				if( mTrailData[ i ].Next == null )
				{
					vColor[ color_index ].a = per;
					vColor[ color_index + 3 ].a = per;
					UpdateVerTex( color_index );
				}
				
				// A linked quad also writes its alpha into the next quad's back edge, which sits
				// at the same positions, so both sides of the seam fade together.
				if( mTrailData[ i ].Prev != null )
				{
					vColor[ color_index + 1 ].a = per;
					vColor[ color_index + 2 ].a = per;

					if( mTrailData[ i ].Next != null )
					{
						next_index = mTrailData[ i ].Next.Index * 4;
						vColor[ next_index ].a = per;
						vColor[ next_index + 3 ].a = per;
					}
				}
                else
                if( mTrailData[ i ].Prev == null )
                {
                    // The oldest quad keeps its back edge at alpha 0, so the end of the trail
                    // fades out.
                    vColor[color_index].a = 0.0f;
                    vColor[color_index + 1].a = per;
                    vColor[color_index + 2].a = per;
                    vColor[color_index + 3].a = 0.0f;
                    if (mTrailData[i].Next != null)
                    {
                        next_index = mTrailData[i].Next.Index * 4;
                        vColor[next_index].a = per;
                        vColor[next_index + 3].a = per;
                    }
                }
            }
		}
		local_mesh.colors = vColor;
	}

	void UpdateVerTex( int ver_tex_index )
	{
		MeshVerTex[ver_tex_index + 1] = MeshBtmTransform.localPosition;
		MeshVerTex[ver_tex_index + 2] = MeshUpTransform.localPosition;
		local_mesh.vertices = MeshVerTex;
		local_mesh.RecalculateBounds();
	}

	void UpdateUV( )
	{
		local_mesh.uv = UV;
	}

	/// <summary>
	/// A negative ViewTime marks the slot as free for AddMesh. Clearing Next.Prev makes the
	/// following quad the new tail. Only vColor changes here, not the mesh.
	/// </summary>
	void ClearMesh( int index )
	{
		mTrailData[ index ].ViewTime = -1.0f;
		if( mTrailData[ index ].Next != null )
		{
			mTrailData[ index ].Next.Prev = null;
		}
		mTrailData[ index ].Next = null;
		mTrailData[ index ].Prev = null;
		
		color_index = mTrailData[ index ].Index * 4;
		vColor[ color_index ].a = 0.0f;
		vColor[ color_index + 1 ].a = 0.0f;
		vColor[ color_index + 2 ].a = 0.0f;
		vColor[ color_index + 3 ].a = 0.0f;
	}

	float loacltime;

	int add_index;
	int color_index;
	int prev_index;
	int next_index;
	float per;
	/// <summary>
	/// rate is the time step, and a step of zero or less does nothing. The countdown adds at most
	/// one quad per call. With AddTime 0.016 and rate 0.032 starting at 0, it goes to -0.032, then
	/// back to -0.016, and adds a quad. On the next call it is not decremented, returns to 0 and
	/// adds again.
	/// </summary>
	public void TrailUpdate( float rate )
	{
		if( rate > 0.0f )
		{
			UpdateMesh( rate );
			
			if( IsAddMesh )
			{
				if( loacltime >= 0.0f )
				{
					loacltime -= rate;
				}
				
				if( loacltime <= 0.0f )
				{
					loacltime += AddTime;
					AddMesh();
				}
			}
		}
	}
}
