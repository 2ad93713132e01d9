/*
 * Draws a polyline as a flat ribbon mesh in the XY plane. DrawLine stores the points and creates
 * the mesh on first use. It then fills the mesh with two vertices per point, one on each side of
 * the line, followed by UVs, normals and triangles built from those vertices. Each segment becomes
 * a quad of two triangles. Inner points are offset along the bisector of their two segments so the
 * ribbon keeps its width at corners.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(MeshFilter))]
[ExecuteInEditMode]
public class MeshLineRenderer : MonoBehaviour
{
	public Camera facingCamera;
	
	public List<Vector3> controlPoints = new List<Vector3>();
	public Vector2[] uv;
	public Vector3[] normals;
    protected Mesh mesh;
	/// <summary>
	/// Full width of the ribbon; on straight runs each side lies lineWidth / 2 from the points.
	/// </summary>
	protected float lineWidth = 3.0f;
	
	public void SetMaterial(Material mat)
    {
        GetComponent<Renderer>().material = mat;
	}
	
	public void SetLineWidth(float width)
    {
		lineWidth = width;
	}
	
	public virtual void DrawLine(List<Vector3> pts, bool shouldTrace = false)
	{
        // The list is kept by reference; with fewer than two points the mesh is left as it was.
        controlPoints = pts;
		
		if(controlPoints.Count < 2) {
			return;
		}

        if (mesh == null)
        {
            mesh = new Mesh();
            GetComponent<MeshFilter>().mesh = mesh;
        }

        // Clearing first drops the old triangles, so a vertex array of a different size doesn't
        // clash with indices from the previous line; vertices go in before the arrays that are
        // sized from them or index into them.
        mesh.Clear();
        mesh.vertices = CalculateVerts();
        mesh.uv = CalculateUV(mesh.vertices);
        mesh.normals = CalculateNormals(mesh.vertices);
        mesh.triangles = CalculateTriangles(mesh.vertices);
    }

    protected int[] CalculateTriangles(Vector3[] verts)
    {
        // Example: 3 points give 6 vertices and 12 indices; segment i uses vertices 2i to 2i+3 in
        // the triangles (0,1,3) and (3,2,0).
        int[] result = new int[(controlPoints.Count-1)*6];

        for (int i = 0; i < controlPoints.Count-1; i++)
        {
            result[i*6+0] = i*2+0;
            result[i*6+1] = i*2+1;
            result[i*6+2] = i*2+3;

            result[i*6+3] = i*2+3;
            result[i*6+4] = i*2+2;
            result[i*6+5] = i*2+0;
        }

        return result;
    }

    protected Vector2[] CalculateUV(Vector3[] verts)
    {
        Vector2[] result = new Vector2[verts.Length];

        // One side of the ribbon gets UV (0,0) and the other side (1,1).
        for (int i = 0; i < result.Length-1; i+=2)
        {
            result[i] = new Vector2(0, 0);
            result[i+1] = new Vector2(1, 1);
        }

        return result;
    }

    protected Vector3[] CalculateNormals(Vector3[] verts)
    {
        Vector3[] result = new Vector3[verts.Length];

        for (int i = 0; i < result.Length-1; i++)
        {
            result[i] = new Vector3(0.0f, 0.0f, 1.0f);
        }

        return result;
    }

    protected Vector3[] CalculateVerts()
    {
        Vector3[] result = new Vector3[controlPoints.Count*2];
        Vector3 lastPerp = Vector3.zero;

        for (int i = 0; i < controlPoints.Count-1; i++)
        {
            Vector3 diff = controlPoints[i+1] - controlPoints[i];
            // The segment direction turned a quarter turn counterclockwise in XY: a segment along
            // +x gives (0,1,0).
            Vector3 perp = -Vector3.Cross(diff, Vector3.forward).normalized;

            // Adding the previous and current perpendiculars gives the corner's bisector, and
            // dividing by its length widens the offset at sharp turns. Example: a straight run
            // gives length 2 and an offset of lineWidth / 2; a right-angle turn gives length √2
            // and an offset of about 0.71 lineWidth.
            Vector3 perpSum = (lastPerp + perp);
            float adjust = 1/perpSum.magnitude;

            //Hack fix for first perp
            if (i == 0)
                adjust = 0.5f;
            
            Vector3 lineThicknessVector = perpSum.normalized * lineWidth * adjust;
            // The offset is flattened to the XY plane and made a unit direction; the two vertices
            // sit at the offset's length on either side of the point.
            Vector3 otherVector = -lineThicknessVector;
            
            otherVector.z = 0;
            otherVector.Normalize();
            
            result[i*2+0] = controlPoints[i] + lineThicknessVector.magnitude*otherVector;
            result[i*2+1] = controlPoints[i] - lineThicknessVector.magnitude*otherVector;
            
            //last line
            if (i == controlPoints.Count-2)
            {
                // The end point uses only the last segment's perpendicular, at half width.
                lineThicknessVector = perp * lineWidth / 2.0f;
                otherVector = -lineThicknessVector;
                
                otherVector.z = 0;
                otherVector.Normalize();
                
                result[i*2+2] = controlPoints[i+1] + lineThicknessVector.magnitude*otherVector;
                result[i*2+3] = controlPoints[i+1] - lineThicknessVector.magnitude*otherVector;
            }
            
            // Kept for the next point's bisector.
            lastPerp = perp;
        }

        return result;
    }
}
