using UnityEngine;

public class BlinkText : MonoBehaviour
{
    /// <summary>
    /// Found on this object in Awake. Without a tk2dTextMesh, Update does nothing.
    /// </summary>
    public tk2dTextMesh text { get; set; }
    private float timer;
    public float Frequency = 1.0f;

    void Awake()
    {
        text = gameObject.GetComponent<tk2dTextMesh>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(text != null)
        {
            this.timer += Time.deltaTime;
            // Each state lasts half a period. A Frequency of 2 gives a threshold of 0.25 s.
            if (this.timer >= 1.0f / (2.0f * Frequency))
            {
                Renderer textRenderer = text.GetComponent<Renderer>();
                textRenderer.enabled = !textRenderer.enabled;
                this.timer = 0.0f;
            }
        }

    }

    void OnDestroy()
    {
        if(text != null)
        {
            text.gameObject.SetActive(true); // Make sure the game object is active now that we have been destroyed in case anyone else is using it later on.
            Renderer textRenderer = text.GetComponent<Renderer>();
            if (textRenderer != null)
            {
                textRenderer.enabled = true;
            }
        }
    }
}
