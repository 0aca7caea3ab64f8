using UnityEngine;

public class RandomRotation : MonoBehaviour
{
    public float rotationSpeedMax = 35f;
    public bool randomize = true;

    private float rotationSpeed;

    // Start is called before the first frame update
    void Start()
    {
        Generate();
    }

    public void Generate(){
        if (randomize){
            // Either sign is equally likely. The magnitude is uniform between 0 and
            // rotationSpeedMax degrees per second.
            rotationSpeed = (Random.Range(0, 100) < 50? -1: 1) * Random.Range(0f, rotationSpeedMax);
        }else{
            rotationSpeed = rotationSpeedMax;
        }   
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
    }
}
