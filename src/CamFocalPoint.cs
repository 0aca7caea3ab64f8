/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class CamFocalPoint : MonoBehaviour
{
    void Start()
    {

    }


    void Update()
    {

    }
}
