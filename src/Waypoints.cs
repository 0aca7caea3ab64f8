using System.Collections.Generic;
using UnityEngine;

public class Waypoints : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake in hierarchy order, appended after any entries set in the inspector.
    /// </summary>
    public List<Transform> _wayPoints; // store waypoints which are the childern in the hierachy
    //used by the power up script (line renderers)
    private void Awake() {
        // get the children
        SetWaypoints();
    }

    private void SetWaypoints() {
        foreach (Transform child in transform) {
            _wayPoints.Add(child);
        }
    }

    private void Start() {
        
    }

    private void Update() {
        
    }
}
