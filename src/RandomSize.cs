using UnityEngine;

public class RandomSize : MonoBehaviour
{
    [Range(1, 10)]
    public float multiplierMax = 3f;

    private Vector3 initialScale;
    // Start is called before the first frame update
    void Start()
    {
        // Keeping the original scale stops repeated Generate calls from compounding the
        // multiplier.
        initialScale = transform.localScale;
        Generate();
    }

    public void Generate(){
        // The factor ranges from 1 to multiplierMax, so objects only ever grow.
        transform.localScale = initialScale * Random.Range(1f, multiplierMax);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
