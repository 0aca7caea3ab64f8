using System.Collections;
using UnityEngine;

/// <summary>
/// The invisible probe that Hint makes from a copy of the rocket: launched with the current aim, it
/// flies under the same attractors for a few seconds and leaves its trail as the predicted path.
/// </summary>
public class PseudoRocket : MonoBehaviour
{
    public Rigidbody _rb;
    public TrailRenderer trail;
    public Attractor[] attractors;
    public bool _addThrust;

    [SerializeField]
    float flightTime = 3f;

    CanvasManager canvasManager;
    Rocket rocket;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody>();
        trail = GetComponentInChildren<TrailRenderer>();
        // Hidden until a trajectory hint is bought.
        gameObject.SetActive(false);
    }

    public void AddThrust()
    {
        canvasManager = CanvasManager.Instance;
        rocket = FindObjectOfType<Rocket>();

        // While the probe flies the attractors pull it instead of the rocket.
        foreach (Attractor attractor in attractors)
        {
            attractor.attractRocket = false;
        }

        transform.rotation = rocket.transform.rotation;
        trail.Clear();
        _rb.isKinematic = false;
        _rb.AddForce(transform.up * canvasManager.Thrust.value, ForceMode.VelocityChange);
        StartCoroutine(StopFlight());
    }

    IEnumerator StopFlight()
    {
        yield return new WaitForSeconds(flightTime);

        // The probe stays where it stopped, so its trail remains until the aim changes.
        _rb.velocity = Vector3.zero;
        _rb.isKinematic = true;
        _addThrust = false;
        foreach (Attractor attractor in attractors)
        {
            attractor.attractRocket = true;
        }
        rocket.enabled = true;
        canvasManager.ToggleOtherButtons(true);
    }
}
