/*
 * Spline solvers that map a parameter t from 0 to 1 to a point on a curve through a list of nodes.
 * The Catmull-Rom solver treats its first and last nodes as extra control points and can rebuild
 * them to close the loop. The cubic Bezier solver reads four nodes as start, end and two control
 * points.
 */
using UnityEngine;
using System.Collections.Generic;


public class GoSplineCatmullRomSolver : AbstractGoSplineSolver
{
	#region Constructor

	public GoSplineCatmullRomSolver( List<Vector3> nodes )
	{
		_nodes = nodes;
	}

	#endregion


	public override void closePath()
	{
		// remove the fake nodes that surround the spline is we added them
		_nodes.RemoveAt( 0 );
		_nodes.RemoveAt( _nodes.Count - 1 );

		// add a fake node to smooth the closed loop creation
		if( _nodes[0] != _nodes[_nodes.Count - 1] )
			_nodes.Add( _nodes[0] );

		var firstNode = Vector3.Distance( _nodes[0], _nodes[1] );
		var secondLast = Vector3.Distance( _nodes[0], _nodes[_nodes.Count - 2] );

		// figure out some faked points for the first and last control point
		var ratio = secondLast / Vector3.Distance( _nodes[1], _nodes[0] );
		// Scaling by ratio places v0 on the line from node 0 toward node 1, at the distance of the
		// second-last node from node 0; vn is built the same way. They become the new outer
		// control points, vn at the front and v0 at the end.
		var v0 = _nodes[0] + ( _nodes[1] - _nodes[0] ) * ratio;

		ratio = firstNode / Vector3.Distance( _nodes[_nodes.Count - 2], _nodes[0] );
		var vn = _nodes[0] + ( _nodes[_nodes.Count - 2] - _nodes[0] ) * ratio;

		// insert aceipers at the front and end of the nodes
		_nodes.Insert( 0, vn );
		_nodes.Add( v0 );
	}


	public override Vector3 getPoint( float t )
	{
		// The outer nodes only steer the curve, so n nodes give n - 3 segments. Example: with 6
		// nodes, t = 0.5 gives segment 1 with u = 0.5, blending nodes 1 to 4; t = 1 is clamped to
		// the last segment with u = 1.
		var nodeCount = _nodes.Count - 3;
		var currentNode = Mathf.Min( Mathf.FloorToInt( t * nodeCount ), nodeCount - 1 );

		var u = t * nodeCount - currentNode;

		var p0 = _nodes[currentNode];
		var p1 = _nodes[currentNode + 1];
		var p2 = _nodes[currentNode + 2];
		var p3 = _nodes[currentNode + 3];

		return 0.5f * ( ( -p0 + 3 * p1 - 3 * p2 + p3 ) * ( u * u * u ) + ( 2 * p0 - 5 * p1 + 4 * p2 - p3 ) * ( u * u ) + ( -p0 + p2 ) * u + 2 * p1 );
	}


	public override void drawGizmos()
	{
		if( _nodes.Count < 2 )
			return;
		
		var gizmosBackup = Gizmos.color;
		Gizmos.color = new Color( 1, 1, 1, .3f );

		Gizmos.DrawLine( _nodes[0], _nodes[1] );
		Gizmos.DrawLine( _nodes[_nodes.Count - 1], _nodes[_nodes.Count - 2] );

		Gizmos.color = gizmosBackup;
	}

}


public class GoSplineCubicBezierSolver : AbstractGoSplineSolver
{
	#region Constructor

	public GoSplineCubicBezierSolver( List<Vector3> nodes )
	{
		_nodes = nodes;
	}

	#endregion


	public override void closePath()
	{
	}


	public override Vector3 getPoint( float t )
	{
		var inverse = 1f - t;

		// Nodes are ordered start, end, first control, second control, so t = 0 gives node 0 and t
		// = 1 gives node 1.
		return inverse * inverse * inverse * _nodes[0] + 3f * inverse * inverse * t * _nodes[2] + 3f * inverse * t * t * _nodes[3] + t * t * t * _nodes[1];
	}


	public override void drawGizmos()
	{
		var gizmosBackup = Gizmos.color;
		Gizmos.color = Color.red;

		Gizmos.DrawLine( _nodes[0], _nodes[2] );
		Gizmos.DrawLine( _nodes[3], _nodes[1] );

		Gizmos.color = gizmosBackup;
	}

}
