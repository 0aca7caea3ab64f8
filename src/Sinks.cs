using UnityEngine;

// This script adds properties of the collider to the attached world by
// recording the data of the rockets passing through the rocket
public class Sinks : MonoBehaviour
{
    public Transform t; // to control the gizmos of the transform
    public SphereCollider collider;
    public float gravityStrength = 0.1f;
    /// <summary>
    /// Caches the transform and the SphereCollider; collider stays null if none is attached.
    /// </summary>
    private void Awake() {
        t = transform;
        collider = GetComponent<SphereCollider>();
    }

    private void Start() {
    }
}
