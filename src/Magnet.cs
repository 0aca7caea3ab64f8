using UnityEngine;

/// This script stores the position vectors for the sources and sink of the magnetic field
// This values are invoked by the field line script to initialize and update their values


//use of same script for different magnetic field poles allows for different field lines visualizatioon
//for magnet based on the data at the planet they are on
public class Magnet : MonoBehaviour
{
    /// <summary>
    /// Data only, with no behaviour; both fields are plain Vector3 values.
    /// </summary>
    public Vector3 source; // source: if field lines exit from around the points, making 
    //the magnet appear on planet
    public Vector3 sink; // sink: if filed lines enter around the points, make he magnet appear south

}
