/*
 * Rebuilds a line mesh from a list of points, creating the Mesh once and refilling its arrays on
 * each DrawLine call.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[RequireComponent(typeof (MeshRenderer))]
[ExecuteInEditMode]
[RequireComponent(typeof (MeshFilter))]
public class SlotsMeshLineRenderer : MeshLineRenderer
{
	public override void DrawLine(List<Vector3> pts, bool shouldTrace=false)
	{
		controlPoints = pts;

		//can't draw, maybe we erase?
		if(controlPoints.Count < 2)
		{
			// With fewer than two points the previous mesh is left unchanged.
			return ;
		}

		if(mesh == null)
		{
			mesh = new Mesh();
			this.GetComponent<MeshFilter>().mesh = mesh;
		}
		
		
		mesh.Clear();
		// Vertices are assigned first because the UV, normal and triangle calculations all read
		// them back from the mesh.
		mesh.vertices = CalculateVerts();
		mesh.uv = CalculateUV(mesh.vertices);
		mesh.normals = CalculateNormals(mesh.vertices);
		mesh.triangles = CalculateTriangles(mesh.vertices);
	}		
}
