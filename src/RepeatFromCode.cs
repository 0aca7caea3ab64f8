using UnityEngine;
using Lean.Transition;

public class RepeatFromCode : MonoBehaviour
{
   
    // Start is called before the first frame update
    void Start()
    {
        // Each 2 s cycle fits the two 1 s transitions exactly, so the cycles never overlap.
        InvokeRepeating("UpAndDown",0f,2f);
    }

    void UpAndDown(){
        // The moves target absolute local positions (0,1,0) and then (0,-1,0), with the second
        // starting after the first ends.
        transform.localPositionTransition(Vector3.up, 1f, LeanEase.Smooth).JoinTransition().localPositionTransition(Vector3.down, 1f, LeanEase.Smooth);
    }
}
