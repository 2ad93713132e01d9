using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ear-clipping triangulation of a simple polygon outline. Results are indices into the contour,
/// three per triangle.
/// </summary>
public class Triangulate {
	
	private static float EPSILON = 0.0000000001f;

	/* AREA -------------------------------------------------------------------
	*/
	public static float Area ( ref List<Vector2> contour ) {
    	// Shoelace formula: positive for counterclockwise, negative for clockwise. The unit square
    	// (0,0),(1,0),(1,1),(0,1) gives 1.
    	int n = contour.Count;
   		float A = 0.0f;
   		int p, q;

		// p starts at the last vertex so the closing edge back to the first point is included.
		for( p=n-1, q = 0; q < n; p=q++) {

			A+= contour [p].x * contour [q].y - contour [q].x * contour [p].y;
		}
		return A*0.5f;
	}

	/* InsideTriangle ---------------------------------------------------------
	*/
	public static bool InsideTriangle (float Ax, float Ay, float Bx, float By, float Cx, float Cy, float Px, float Py) {
		float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
		float cCROSSap, bCROSScp, aCROSSbp;

		ax = Cx - Bx; ay = Cy - By ;
		bx = Ax - Cx; by = Ay - Cy;
		cx = Bx - Ax; cy = By - Ay;
		apx = Px- Ax; apy = Py - Ay;
		bpx = Px - Bx; bpy = Py - By;
		cpx = Px - Cx; cpy = Py - Cy;

		aCROSSbp = ax * bpy - ay *bpx;
		cCROSSap = cx * apy - cy *apx;
		bCROSScp = bx * cpy - by *cpx;

		// Assumes A,B,C run counterclockwise. A point lying on an edge counts as inside, because
		// zero cross products pass.
		return ((aCROSSbp >=0.0f) && (bCROSScp >=0.0f) && (cCROSSap >=0.0f));
	}

	/* Snip -------------------------------------------------------------------
	*/
	public static bool Snip ( ref List<Vector2> contour, int u, int v, int w, int n, ref List<int> V ) {
		int p;
		float Ax = contour [V[u]].x;
		float Ay = contour [V[u]].y;

		float Bx = contour [V[v]].x;
		float By = contour [V[v]].y;

		float Cx = contour [V[w]].x;
		float Cy = contour [V[w]].y;

		// Rejects a clockwise (reflex) corner, or one whose doubled area is below EPSILON, so only
		// convex ears are clipped.
		if ( EPSILON > (((Bx-Ax)*(Cy-Ay)) - ((By-Ay)*(Cx-Ax)))) return false;

		// Only the first n entries of V are still in the polygon.
		for (p=0;p<n;p++) {
			if ((p == u) || (p == v) || (p == w)) continue;
			float Px = contour [V[p]].x;
			float Py = contour [V[p]].y;
			if (InsideTriangle(Ax,Ay,Bx,By,Cx,Cy,Px,Py)) return false;
		}

		return true;
	}

	/* Process --------------------------------------------------------------
	*  
	*  triangulate a contour/polygon into result, returns false on failure;
	*  counterClockwise is true if the contour is counterclockwise
	*/
	public static bool Process ( ref List<Vector2> contour, ref List<int> result, out bool counterClockwise) {

    	counterClockwise = false;

    	int n = contour.Count;
		int nv = n;

		// remove nv-2 Vertices, creating 1 triangle every time
		int count = 2 * nv;   // error detection

    	// Fewer than three points returns false and leaves result untouched.
    	if ( n < 3 ) return false;
		List<int> V = new List<int>();

		/* we want a counter-clockwise polygon in V */

		if ( 0.0f < Triangulate.Area (ref contour) ) {
			counterClockwise = true; 
			for (int v=0; v<nv; v++) V.Add(v);
		} else {
			for(int v=0; v<nv; v++) V.Add ((nv-1)-v);
		}

		int nTriangles = 0;
		int nVertices = n;
		int m = nVertices - 1;

		while (nVertices > 2) {

			/* error detection, if we fail then polygon is weird */
			if (0 >= (count--)) {
				return false;
			}

			/* three consecutive vertices in current polygon, <u,v,w> */
			int uj = m;  if (nVertices <= uj) uj = 0;
			// m moves forward so the next pass tests the following corner.
			int vj = uj + 1;  if (nVertices <= vj) vj = 0;  m = vj;
			int wj = vj + 1;  if (nVertices <= wj) wj = 0;

			if ( Snip (ref contour, uj, vj, wj, nVertices, ref V)) {
				/* output Triangle */
				int a = V[uj];
				int b = V[vj];
				int c = V[wj];

				// it's much more efficent to store the values in a List<int> instead of allocating

				result.Add (c);
				result.Add (b);
				result.Add (a);
				
				nTriangles++;

				/* remove v from list of remaining Vertices */
				for (int i = vj, j = vj+1; j < nVertices; i++, j++) {
					V[i] = V[j];
				}
				nVertices--;

				/* resest error detection counter  */
				count = 2 * nVertices;
			}
		}

		return true;
	}

}
