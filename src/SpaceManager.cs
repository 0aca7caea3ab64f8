using UnityEngine;

public class SpaceManager : MonoBehaviour
{
    public ScrollDirection scrollDirection;
    private ScrollDirection direction;
    public static SpaceManager instance;

    // Start is called before the first frame update
    void Start()
    {
        // The direction captured here is the one that stays in force.
        direction = scrollDirection;
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Any later change to scrollDirection is reverted every frame.
        if (direction != scrollDirection){
            scrollDirection = direction;
        }
    }

}
