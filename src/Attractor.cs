/*
 * Each physics step pulls either the scene's rocket or a pseudo-rocket body toward this body,
 * chosen by attractRocket. The pull is an inverse-square force, and the target also gets a push
 * along its own up axis.
 */
using UnityEngine;

public class Attractor : MonoBehaviour
{
    [SerializeField] float G = 66.74f;
    [SerializeField] Rigidbody rocket;
    Rigidbody pseudoRocket;
    public bool attractRocket = true;

    Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();

        rocket = FindObjectOfType<Rocket>()?.GetComponent<Rigidbody>();
        // Resources.FindObjectsOfTypeAll also returns inactive objects, so the pseudo-rocket is
        // found even while disabled; the first match is taken.
        pseudoRocket = Resources.FindObjectsOfTypeAll<PseudoRocket>()[0]._rb;
    }

    void Update()
    {

    }

    void FixedUpdate()
    {
        if (attractRocket)
            Attract(rocket);
        else
            Attract(pseudoRocket);

    }
    void Attract(Rigidbody objToAttract)
    {
        Vector3 direction = rb.position - objToAttract.position;
        float distance = direction.magnitude;

        // Example: G 66.74, masses 1 and 2, distance 2 gives 66.74 * 2 / 4 = 33.37.
        float forceMagnitude = G * (rb.mass * objToAttract.mass) / Mathf.Pow(distance, 2);

        Vector3 force = direction.normalized * forceMagnitude;

        objToAttract.AddForce(objToAttract.transform.up, ForceMode.Acceleration);
        objToAttract.AddForce(force, ForceMode.Acceleration);

    }
}
