/*
 * Eases the camera each LateUpdate toward the waypoint at _waypointIndex in the scene's Waypoints
 * list. Position and each Euler angle move by Time.deltaTime times transitionSpeed. Start snaps it
 * onto that waypoint, and the public _waypointIndex and _move let outside code pick the target or
 * halt movement.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraActions : MonoBehaviour
{
    GameManager gameManager;
    PlanetsController planets;
    [SerializeField]
    float transitionSpeed = 2;

    Waypoints waypointContainer;
    List<Transform> _wayPoints;
    public int _waypointIndex = 0;

    [SerializeField]
    public bool _move = true;


    void Start()
    {
        planets = FindObjectOfType<PlanetsController>();
        gameManager = FindObjectOfType<GameManager>();
        waypointContainer = FindObjectOfType<Waypoints>();
        _wayPoints = waypointContainer._wayPoints;
        transform.position = _wayPoints[_waypointIndex].transform.position;
        transform.rotation = _wayPoints[_waypointIndex].transform.rotation;
    }


    void Update()
    {

    }
    void LateUpdate()
    {
        if (_move)
            Move();
    }
    void Move()
    {
        // An index equal to the list count wraps back to the first waypoint.
        if (_waypointIndex == _wayPoints.Count)
        {
            _waypointIndex = 0;
        }
        // Each frame covers a fraction of the remaining gap, so at 60 fps with speed 2 about 3.3%
        // of the distance left closes per frame.
        transform.position = Vector3.Lerp(transform.position, _wayPoints[_waypointIndex].transform.position, Time.deltaTime * transitionSpeed);
        // LerpAngle takes the shorter way around, so 350° to 10° passes through 0°.
        var newRot = new Vector3(Mathf.LerpAngle(transform.rotation.eulerAngles.x, _wayPoints[_waypointIndex].transform.rotation.eulerAngles.x, Time.deltaTime * transitionSpeed),
            Mathf.LerpAngle(transform.rotation.eulerAngles.y, _wayPoints[_waypointIndex].transform.rotation.eulerAngles.y, Time.deltaTime * transitionSpeed),
            Mathf.LerpAngle(transform.rotation.eulerAngles.z, _wayPoints[_waypointIndex].transform.rotation.eulerAngles.z, Time.deltaTime * transitionSpeed));
        transform.eulerAngles = newRot;
    }
}
