/*
 * Draws a tk2d sprite as a pie wedge: a triangle fan from a center vertex out to points on an arc
 * of the given radius and angle. Its UVs are taken from chosen corners of the sprite's UV set.
 * Build recreates the mesh from rebuild's vertex, triangle and UV arrays, fills colours through
 * SetColors and applies the sprite's material. Awake builds once when a collection is set, and
 * OnDestroy frees the meshes the component owns.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
public class WheelWedge : tk2dBaseSprite
{
    private Color32[] meshColors;
	private Mesh mesh;
	private MeshRenderer mRenderer;
	private MeshFilter filter;
	private int[] tris;
	private Vector3[] verts;
	private Vector2[] UVs;

	public Vector3 center;
	public float angle;
	public float radius;
	public int interpolation;	//higher means more triangles
	/// <summary>
	/// Indices into the sprite definition's uvs array, one for the center vertex and two for the
	/// alternating arc vertices.
	/// </summary>
	public int centerUVIndex = 3;
	public int outerUVIndex1 = 2;
	public int outerUVIndex2 = 1;

	void Awake()
	{
		base.Awake();

		mesh = new Mesh();
		mesh.hideFlags = HideFlags.DontSave;
		GetComponent<MeshFilter>().mesh = mesh;
		
        if (Collection)
        {
            // An out-of-range sprite id is reset to 0 before building.
            if (_spriteId < 0 || _spriteId >= Collection.Count)
            {
                _spriteId = 0;
            }

            Build();
        }
	}
	
	void findComponents()
	{
		if (mRenderer == null)
		{
			mRenderer = gameObject.GetComponent<MeshRenderer>();
		}
		
		if(filter == null)
		{
			filter = gameObject.GetComponent<MeshFilter>();
		}
	}
	
	protected void UpdateColorsImpl()
	{
		SetColors(meshColors);
		mesh.colors32 = meshColors;
	}

	protected override void UpdateColors()
	{
		findComponents();
		UpdateColorsImpl();
	}
	
	protected override void UpdateVertices()
	{
		findComponents();
	}
	
	protected override void UpdateGeometry()
	{
		findComponents();
	}

	protected override int GetNumVertices()
	{
		findComponents();
		return verts.Length;
	}
	
	protected override int GetCurrentVertexCount()
	{
		findComponents();
		return verts.Length;
	}

	protected override void UpdateMaterial()
	{
			

			findComponents();

			if (GetComponent<Renderer>().sharedMaterial != collectionInst.spriteDefinitions[spriteId].materialInst)
			{
				GetComponent<Renderer>().material = collectionInst.spriteDefinitions[spriteId].materialInst;
			}
	}

	public override void Build()
	{
		findComponents();
		
		// The previous mesh is destroyed rather than reused, so every Build allocates a new one.
		if (mesh)
		{
			GameObject.Destroy(mesh);
		}
		mesh = null;
        
		mesh = new Mesh(); 

		mesh.hideFlags = HideFlags.DontSave;
		rebuild();
		mesh.vertices = verts;
		mesh.triangles = tris;
		mesh.uv = UVs;

		meshColors = new Color32[verts.Length];

		SetColors(meshColors);
		mesh.colors32 = meshColors;

		filter.mesh = mesh;

        UpdateMaterial();
    }

	public void rebuild()
	{
		// Zero or negative interpolation is raised to 1, giving one segment across the whole
		// angle.
		if (interpolation <= 0)
		{
			interpolation = 1;
		}

		// n segments need n+1 arc points plus the center. For example, angle 90 and interpolation
		// 2 give arc points at -45, 0 and 45 degrees, and 4 vertices.
		verts = new Vector3[interpolation + 2];
		UVs = new Vector2[interpolation + 2];
		tris = new int[interpolation * 3 + 3];

		verts[0] = center;

		float interval;
		for (int i = 0; i < interpolation + 1; i++)
		{
			interval = angle / interpolation;

			// Angles are in degrees measured from +y, with sine for x and cosine for y, so the
			// wedge is symmetric about the y axis. Arc points are placed around the local origin;
			// only vertex 0 uses center.
			var x = Mathf.Sin(((-angle / 2.0f + interval * i) / 180f) * Mathf.PI) * radius;
			var y = Mathf.Cos(((-angle / 2.0f + interval * i) / 180f) * Mathf.PI) * radius;
			

			verts[i + 1] = new Vector3(x, y, 0);

			// Triangle i joins vertex 0 with vertices i and i+1.
			tris[i * 3 + 0] = 0;
			tris[i * 3 + 1] = i + 0;
			tris[i * 3 + 2] = i + 1;
		}

		if (Collection != null && spriteId >= 0)
		{
			UVs[0] = Collection.spriteDefinitions[spriteId].uvs[centerUVIndex];
			
			for (int i = 1; i < UVs.Length; i++)
			{
				// Arc vertices alternate between the two outer UV corners according to index
				// parity.
				if (i % 2 == 0)
				{
					UVs[i] = Collection.spriteDefinitions[spriteId].uvs[outerUVIndex1];
				}
				else
				{
					UVs[i] = Collection.spriteDefinitions[spriteId].uvs[outerUVIndex2];
				}
			}
		}
		else
		{
			UVs[0] = Vector2.zero;

			for (int i = 1; i < UVs.Length; i++)
			{
				// Without a collection, the center UV is (0,0) and the arc vertices alternate
				// between (1,1) and (0,1).
				UVs[i] = new Vector2(i % 2, 1);
			}
		}
		
	}

    protected void OnDestroy()
    {
        if (mesh)
        {
            // Meshes created in code are not freed along with the GameObject, so they are
            // destroyed here.
            Destroy(mesh);
        }
        if (meshColliderMesh)
        {
            Destroy(meshColliderMesh);
        }
    }
}
