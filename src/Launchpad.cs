using UnityEngine;

/// <summary>
/// Marker component for launch pad objects; it has no behaviour.
/// </summary>
public class Launchpad : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
