using UnityEngine;

public class FilterVisual : MonoBehaviour
{
    public FilterComponent filter_source;
    public Renderer render;
    public float full_offset = -1.04f;
    public float empty_offset = -0.33f;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Integrity is taken as a fraction of a fixed 100, and Lerp clamps it to 0..1. At 50 the
        // offset is -0.685. The check also rejects destroyed objects.
        if (filter_source) render.material.mainTextureOffset = new Vector2(Mathf.Lerp(empty_offset, full_offset, filter_source.CurrentIntegrity/100), 0);
        
    }
}
