using UnityEngine;

/// <summary>
/// The player's rocket: held still on its launch pad and aimed with the rotation slider until it is
/// launched, after which only the attractors and its own speed move it.
/// </summary>
public class Rocket : MonoBehaviour
{
    CanvasManager canvasManager;
    Rigidbody rb;

    // The place Reset returns to; at first, where the rocket starts.
    Vector3 originPos;
    bool launched;
    float flightTime;

    // A flight that lasts this long without the level ending makes the retry button pulse.
    [SerializeField]
    float highlightRetryAfter = 10f;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        rb.isKinematic = true;
        originPos = transform.position;
    }

    private void Start()
    {
        canvasManager = CanvasManager.Instance;
    }

    private void Update()
    {
        if (!launched)
        {
            // Same angle as the slider's arrow, so the direction line shows the aim.
            transform.eulerAngles = new Vector3(0, 0, -canvasManager.Rotation.value);
            return;
        }

        flightTime += Time.deltaTime;
        if (flightTime > highlightRetryAfter)
        {
            canvasManager.highlightRetryButton = true;
        }
    }

    public void AddThrust()
    {
        launched = true;
        flightTime = 0;
        rb.isKinematic = false;
        rb.AddForce(transform.up * canvasManager.Thrust.value, ForceMode.VelocityChange);
    }

    public void RefreshOriginPos(Transform launchPad)
    {
        originPos = launchPad.position;
    }

    public void Reset()
    {
        gameObject.SetActive(true);
        launched = false;
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        transform.position = originPos;
        transform.rotation = Quaternion.identity;
        canvasManager.TurnOffRetryHighlight();
    }
}
