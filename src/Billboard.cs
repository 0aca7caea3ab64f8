using UnityEngine;

public class Billboard : MonoBehaviour
{
    Transform cam;

    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Camera.main must exist at Start. The object turns to face the camera every frame,
        // keeping world up.
        transform.LookAt(cam.position, Vector3.up);
    }
}
