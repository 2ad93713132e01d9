/*
 * Builds and draws an editable chain of cubic Bézier segments. Generate lays out node spheres 2
 * units apart along X and adds two smaller control-point spheres for every node after the first.
 * OnDrawGizmos then draws each consecutive pair of nodes as its own cubic segment, using the
 * current sphere positions. Node colours are picked at random, and control points are tinted
 * between the colours of neighbouring nodes.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SplineCurveCubic : MonoBehaviour {

    public GameObject Target;
    private int numSubdivisions = 50;

    private GameObject groupController;
    /// <summary>
    /// These lists are private and not marked for serialization, so they hold only what Generate
    /// created in the running session. OnDrawGizmos returns early while they are null.
    /// </summary>
    private List<GameObject> nodes;
    
    private List<GameObject> controlPoints;
    
    private Color[] colors = new Color[] { Color.red, Color.black, Color.blue, Color.cyan, Color.grey, Color.green, Color.magenta, Color.white, Color.yellow };

    // Use this for initialization
    void Start () {
	
	}
	
	public void Generate(int numNodes) {
		
        groupController = this.gameObject;
        nodes = new List<GameObject>();
        controlPoints = new List<GameObject>();

        // Starting from white means the first node never gets white, because getNewColor redraws
        // until the colour differs. The nine palette entries are distinct, so a different colour
        // always exists.
        Color lastC = Color.white;
        Vector3 pos = Vector3.zero;

        string name = "";
        for (int i = 0; i < numNodes; i++)
        {	
            name = "Node_" + i;
            Color newC = getNewColor(lastC);

            if (i == 0)
            {
                name += "_Start";
            }

            // With numNodes of 1, the single node gets both suffixes: Node_0_Start_End.
            if (i == (numNodes - 1))
            {
                name += "_End";
            }

            nodes.Add(createAndPositionSphere(name, newC, offset: pos));
            if (i != 0)
            {
                // Each node after the first gets two control points placed at its own position,
                // tinted 25% and 75% of the way from the previous node's colour. The segment from
                // node k to node k+1 uses control-point entries 2k and 2k+1.
                controlPoints.Add(createAndPositionSphere("Node_" + i + "_ControlPoint_0", Color.Lerp(lastC, newC, 0.25f), scale: 0.4f, offset: pos));
                controlPoints.Add(createAndPositionSphere("Node_" + i + "_ControlPoint_1", Color.Lerp(lastC, newC, 0.75f), scale: 0.4f, offset: pos));
            }
            
            lastC = newC;
            pos = pos + new Vector3(2f, 0f, 0f);
        }
    }

	private Color getNewColor(Color oldColor){
		Color newColor = colors[UnityEngine.Random.Range(0, colors.Length)];
		if (newColor == oldColor) {
			return getNewColor (oldColor);
		}
		return newColor;
	}

	private void OnDrawGizmos(){
		Gizmos.color = Color.magenta;

        if (nodes == null || controlPoints == null)
        {
            return;
        }
        for (int i = 0; i < (nodes.Count - 1); i++)
        {
            // Points are passed as start node, end node, then the two control points. Fewer than
            // two nodes gives no segments.
            List<Vector3> tempVectors = new List<Vector3>(); 
            tempVectors.Add(nodes[i].transform.position);
            tempVectors.Add(nodes[i+1].transform.position);
            tempVectors.Add(controlPoints[2 * i].transform.position);
            tempVectors.Add(controlPoints[2 * i + 1].transform.position);

            GoSplineCubicBezierSolver solver = new GoSplineCubicBezierSolver(tempVectors);
             solver.buildPath();
             Vector3[] vectors = new Vector3[numSubdivisions + 1];

            for (int j = 0; j <= numSubdivisions; ++j)
            {
                float ratio = (float)j / (float)numSubdivisions;
                vectors[j] = solver.getPoint(ratio);

                if (j > 0)
                {
                    Gizmos.DrawLine(vectors[j - 1], vectors[j]);
                }
            }
            solver.drawGizmos();
        }
	}

	private GameObject createAndPositionSphere(string name, Color color, float scale = 1f, Vector3 offset = new Vector3()){
		GameObject gameObject = GameObject.CreatePrimitive (PrimitiveType.Sphere);
        gameObject.name = name;
		gameObject.transform.parent = groupController.transform;

		gameObject.transform.position = new Vector3 (0, 0, 0) + offset;
		gameObject.GetComponent<Renderer> ().material.color = color;
		gameObject.transform.localScale = new Vector3 (scale, scale, scale);

        return gameObject;
	}
}
