/*
 * Builds a chain of quadratic Bezier segments from scene spheres. Generate creates node spheres
 * along x with a smaller control sphere between each adjacent pair; GetSolverList and OnDrawGizmos
 * both read segment i as nodes[i], controlPoints[i], nodes[i+1], so controlPoints must hold one
 * fewer entry than nodes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SplineCurveQuadratic : MonoBehaviour
{
	public GameObject Target;

	private GameObject groupController;
	public List<GameObject> nodes;
	public List<GameObject> controlPoints;

	private int numSubdivisions = 50;

	private Color[] colors = new Color[]{ Color.red, Color.black, Color.blue, Color.cyan, Color.grey, Color.green, Color.magenta,
					Color.white, Color.yellow };

	private void Start()
	{
	}

	/// <summary>
	/// Nodes sit 3 units apart from the origin and each control point sits 1.5 back, midway to the
	/// previous node; with 3 nodes, nodes are at x 0, 3, 6 and control points at 1.5 and 4.5. A
	/// single node gets both the _Start and _End suffixes.
	/// </summary>
	public void Generate( int numNodes )
	{
		groupController = this.gameObject;
		nodes = new List<GameObject>();
		controlPoints = new List<GameObject>();

		// Starting from white keeps the first node from being white.
		Color lastColor = Color.white;
		Vector3 offset = Vector3.zero;
		
		
		for( int i = 0; i < numNodes; i++ )
		{

			string name = "Node_" + i;
			Color color = getNewColor( lastColor );

			if( i == 0 )
			{
				name += "_Start";
			}
			if( i == ( numNodes - 1 ) )
			{
				name += "_End";
			}

			nodes.Add ( createAndPositionSphere ( name, color, 1.0f, offset ) );

			if( i > 0 )
			{
				 controlPoints.Add ( createAndPositionSphere ( "Node_" + i + "_ControlPoint", Color.Lerp( lastColor, color, 0.5f ), 0.4f, offset - new Vector3( 1.5f, 0.0f, 0.0f) ) );
			}

			lastColor = color;
			offset += new Vector3 ( 3.0f, 0.0f, 0.0f );
		}
	}

	/// <summary>
	/// Redraws until the colour differs from the previous one; the palette has several entries, so
	/// a retry soon succeeds.
	/// </summary>
	private Color getNewColor( Color oldColor )
	{
		Color newColor = colors[ UnityEngine.Random.Range( 0, colors.Length ) ];

		if( newColor == oldColor ) return getNewColor( oldColor );

		return newColor;
	}


	/// <summary>
	/// Each segment's path is built before it is returned, so callers get ready-to-sample solvers.
	/// </summary>
	public List< GoSplineQuadraticBezierSolver > GetSolverList()
	{
		List<GoSplineQuadraticBezierSolver> spline = new List<GoSplineQuadraticBezierSolver>();

		for( int i = 0; i < nodes.Count-1; i++ )
		{
			List<Vector3> ctrlPoints = new List<Vector3>() { nodes[ i ].transform.position, controlPoints[ i ].transform.position, nodes[ i + 1 ].transform.position };

			GoSplineQuadraticBezierSolver segment = new GoSplineQuadraticBezierSolver( ctrlPoints );

			// Cache the spline
			segment.buildPath();
			spline.Add( segment );
		}

		return spline;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;

		for( int i = 0; i < nodes.Count-1; i++ )
		{
			List<Vector3> ctrlPoints = new List<Vector3>() { nodes[ i ].transform.position, controlPoints[ i ].transform.position, nodes[ i + 1 ].transform.position };

			GoSplineQuadraticBezierSolver segment = new GoSplineQuadraticBezierSolver( ctrlPoints );

			// Cache the spline
			segment.buildPath();

			// Fifty subdivisions give 51 sample points at t equal to j divided by 50, joined by 50
			// lines.
			Vector3[] curvePoints = new Vector3[ numSubdivisions + 1 ];

			for( int j = 0; j <= numSubdivisions; j++ )
			{
				float time = (float) j / (float)numSubdivisions;
				curvePoints[ j ] = segment.getPoint( time ); 

				if( j > 0 )
				{
					Gizmos.DrawLine ( curvePoints[ j - 1 ], curvePoints[ j ] );
				}
			}

			segment.drawGizmos();
		}
	}

	private GameObject createAndPositionSphere( string name, Color color, float scale = 1.0f, Vector3 offset = default(Vector3) )
	{
		GameObject sphere = GameObject.CreatePrimitive( PrimitiveType.Sphere );
		sphere.name = name;
		// The parent is set before the position, so the world position equals offset.
		sphere.transform.parent = groupController.transform;
		sphere.transform.position = new Vector3( 0.0f, 0.0f, 0.0f ) + offset;
		sphere.GetComponent< Renderer >().material.color = color;
		sphere.transform.localScale = new Vector3( scale, scale, scale );
		return sphere;
	}
}
