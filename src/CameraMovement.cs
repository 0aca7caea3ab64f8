using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public float cameraSpeed = 8f;
    
    private float currentScrollPosition;
    // Start is called before the first frame update
    void Start()
    {
        // Needs SpaceManager.instance to be set, which happens in SpaceManager.Start. cameraSpeed
        // must be nonzero. Dividing by it makes the target in Update equal the starting
        // coordinate; RightToLeft and UpToDown negate it there, so they negate it here too.
        switch (SpaceManager.instance.scrollDirection)
        {
            case ScrollDirection.LeftToRight:
                currentScrollPosition = transform.position.x / cameraSpeed;
                break;
            case ScrollDirection.RightToLeft:
                currentScrollPosition = -transform.position.x / cameraSpeed;
                break;
            case ScrollDirection.DownToUp:
                currentScrollPosition = transform.position.y / cameraSpeed;
                break;
            case ScrollDirection.UpToDown:
                currentScrollPosition = -transform.position.y / cameraSpeed;
                break;
            default:
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The target coordinate advances cameraSpeed units per second, e.g. 8 units/s at the
        // default.
        currentScrollPosition += Time.deltaTime;

        Vector3 dest = Vector3.zero;

        switch (SpaceManager.instance.scrollDirection)
        {
            case ScrollDirection.LeftToRight:
                // Lerping by deltaTime eases toward the target, so the camera trails it. At 60 fps
                // it closes about 1.7% of the gap per frame.
                dest = new Vector3(Mathf.Lerp(transform.position.x, cameraSpeed * currentScrollPosition, 1f * Time.deltaTime), transform.position.y, transform.position.z);
                break;
            case ScrollDirection.RightToLeft:
                dest = new Vector3(Mathf.Lerp(transform.position.x, -cameraSpeed * currentScrollPosition, 1f * Time.deltaTime), transform.position.y, transform.position.z);
                break;
            case ScrollDirection.DownToUp:
                dest = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, cameraSpeed * currentScrollPosition, 1f * Time.deltaTime), transform.position.z);
                break;
            case ScrollDirection.UpToDown:
                dest = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, -cameraSpeed * currentScrollPosition, 1f * Time.deltaTime), transform.position.z);
                break;
        }
        transform.position = dest;
    }
}
