using UnityEngine;

public class ForceShader : MonoBehaviour {
    public Shader Shader;
	// Use this for initialization
	public void Start () {
        // Reading material copies it, so only this object's shader changes.
        GetComponent<Renderer>().material.shader = Shader;
	}
}
