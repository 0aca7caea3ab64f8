using System.Collections.Generic;
using UnityEngine;

/// This script renders field lines by using the fieldline object and updating the lines based on time
/// 
public class FLines : MonoBehaviour
{
    //number of field lines wanted per source/sink
    [SerializeField] private int numberOfFieldLines = 9;
    //used to controls the curving of the lines based on the rotation quantization
    [SerializeField] private float curvingStrength = 2f;
    //width of the line
    [SerializeField] private float lineWidth = 0.05f;

    private FieldLine[] fieldLineObjs; //an array of field line objects
    [SerializeField] private Color color; // to control the colour of the field line based on the magnet type
    [SerializeField] private Shader shader; // to control the shader of the field line based on the magnet type
    [SerializeField] private float _scale = 0.2f; // to controll the scale of movement of the magnets based on time

    //contains the position vectors of the sources and sinks
    public Vector3 [] sources; 
    public Vector3 [] sinks;

    //used to declare the angle to declare the field lines from the source at
    private float rotationQuantization;


    //store the field field lines as coroutine renderers to be able
    // to update them based on new positions of the magnets
    [SerializeField] private List<LineRenderer> lineRenderers;

    // to store initial  magnet positions so that they can be
    //updated over time
    private Vector3[] initPosSource;
    private Vector3[] initPosSink;

    //magnets will update from their initial position to this vector
    //and vice versa over time
    [SerializeField] private Vector3 nextX;
    //magnets will update from the nextX to nextY over time
    [SerializeField] private Vector3 nextY;

   
    private void Start() {

        // the following finds the initial position of the sources and sinks
        // before updating them
        initPosSink = new Vector3[sources.Length];
        // Both arrays are sized by sources; sources and sinks are paired by index, so sinks needs
        // at least as many entries.
        initPosSource = new Vector3[sources.Length];

        //initializes the field lives at first
        InitializeFieldLines();

    }
    // update the field lines X
    private void Update() {
        UpdateFieldLines();
    }

    /// <summary>
    /// The start angle of line i is rotationQuantization * i * pi radians. With the defaults 2 / 9,
    /// lines leave each source every 40 degrees around a full circle.
    /// </summary>
    private void InitializeFieldLines() {

        //find the sphere which the 
        //planet's field line will be rendered about
        //find the angles where there will be rotated about
        rotationQuantization = curvingStrength/ numberOfFieldLines;

       //build the field lines
        fieldLineObjs = new FieldLine [numberOfFieldLines];

        // go through the lines, creating a gameobject with a line renderer
        // for each of the lines of the field
        //each of the renderers is stored in the list lineRenderers
        for(int j = 0; j <sources.Length; j++){
            
            for (int i = 0; i<numberOfFieldLines; i++){

                // One FieldLine per line index, reused for every source/sink pair; only its point
                // list is used, and it is cleared after each use.
                fieldLineObjs [i] = new FieldLine();

                // set the linepoints for the line renderere's to render
                fieldLineObjs [i].SetLinePoints(sinks[j], sources[j], rotationQuantization*i);

                // One child object per line. Names repeat for each pair, since only i appears in
                // them.
                GameObject canvas = new GameObject("canvas "+i);
                canvas.transform.parent = transform;
                canvas.transform.rotation = transform.rotation;
                LineRenderer line = canvas.AddComponent<LineRenderer>();

                // style the lines: Colour, shader and width
                line.material = new Material (shader);
                // Each line gets its own Material instance built from the shader.
                line.material.color = color;

                line.startWidth = lineWidth;
                line.endWidth = lineWidth;

                

                //datamanuver to allow for building lines based on the data captured
                Vector3[] linePoints = fieldLineObjs[i].linePoints.ToArray();
                // Renderers are appended pair by pair, matching rendererIndex = j *
                // numberOfFieldLines + i in UpdateFieldLines. Entries already in the serialized
                // list would shift that mapping.
                line.positionCount = linePoints.Length;
                line.SetPositions(linePoints);

                //add the renderers to list so that they can be updated
                lineRenderers.Add(line);

                //clear this line points so that the next ones can be added as we iterate
                fieldLineObjs [i].linePoints.Clear();


            }
            //initialize the starting positions of the magnets
            initPosSource[j] = sources[j];
            // Start positions are captured once, before Update begins moving the magnets.
            initPosSink[j] = sinks[j];
        }  

    }

     /// <summary>
     /// Every line is rebuilt every frame.
     /// </summary>
     private void UpdateFieldLines(){

        for(int j = 0; j <sources.Length; j++){

            for (int i = 0; i<numberOfFieldLines; i++){

                // each source/sink pair owns its own block of renderers
                int rendererIndex = j*numberOfFieldLines + i;

                // update the render points so that they are updated even when the planet has moved
                //check if they have updated the line render's length to zero first to avoid null references or inaccurate plots

                lineRenderers[rendererIndex].positionCount=0;

                // update and set the points to be rendered on the field lines
                fieldLineObjs [i].SetLinePoints(sinks[j], sources[j], rotationQuantization*i);
                // SetLinePoints appends to the list, so the clear after each use keeps old points
                // out.
                Vector3[] linePoints = fieldLineObjs[i].linePoints.ToArray();
                lineRenderers[rendererIndex].positionCount = linePoints.Length;
                lineRenderers[rendererIndex].SetPositions(linePoints);
                
               //clear this line points so that the next ones can be added as we iterate
                fieldLineObjs [i].linePoints.Clear();
                
            }


            //updates magnetic'field interaction with the planet
            
            sources[j] = Vector3.Slerp(initPosSource[j], nextX, Mathf.PingPong ( Time.time* _scale, 1f));
            // The lines are drawn before the move, so they show the previous frame's positions.
            // PingPong runs 0 to 1 and back over 2 / _scale seconds, 10 s with the default 0.2.
            // The source moves toward nextX while the sink moves from nextY toward its start.
            sinks[j] = Vector3.Slerp(nextY, initPosSink[j], Mathf.PingPong(Time.time * _scale, 1f));
            


        }  

    }

    /// <summary>
    /// Builds one field line as a list of points; callers must clear linePoints between builds.
    /// </summary>
    public class FieldLine{
        public List<Vector3> linePoints; // is a list of all the endpoints that a  build the line
        /// <summary>
        /// Each step places the next point exactly this distance from the previous one.
        /// </summary>
        public float stepSize = 0.4f; //is the number of points between the start and the sink

     //default constructor of FieldLine class
        public FieldLine(){
            linePoints = new List<Vector3>();
        }

        //function used to build the endpoints of each of the field lines 
        //uses rotation in the parameter
        public void SetLinePoints(Vector3 sink, Vector3 source, float rotation){
            //start the line at the source
            //initializes all points after the source into the line points
            linePoints.Add(source);
            // After a first step along the start angle, each step adds a pull toward the sink and
            // a push from the source. Both are unit directions divided by the squared distance,
            // and the sum is normalised to one stepSize.
            float sqrDistanceToSink, sqrDistanceFromSource;
            Vector3 toSink;
            Vector3 fromSource;

            //holds each of the coordinate points between source and sink
            //and on to infinity as points
            Vector3 nextPoint = new Vector3(
                (float)System.Math.Cos(rotation * System.Math.PI), 
                (float)System.Math.Sin(rotation * System.Math.PI), 0);
           //ensures that the stepping of the lines from the source to the sink is
           //constant
            nextPoint *= stepSize;
            nextPoint += source;
            linePoints.Add(nextPoint);

            //plots the line points from the distance and sinks the vector
            //so that we can  get a line opening outwards to the planet surface
            int pointCount = 2;
            for (; ; )
            {
                toSink = sink - linePoints[pointCount - 1];
                sqrDistanceToSink = toSink.sqrMagnitude;
                toSink.Normalize();
                toSink /= sqrDistanceToSink;
                fromSource = linePoints[pointCount - 1] - source;
                sqrDistanceFromSource = fromSource.sqrMagnitude;
                fromSource.Normalize();
                fromSource /= sqrDistanceFromSource;
                nextPoint = toSink + fromSource;
                nextPoint.Normalize();
                nextPoint *= stepSize;
                nextPoint += linePoints[pointCount - 1];
                linePoints.Add(nextPoint);
                pointCount++;
                // Stops once the squared distance to the sink is below 0.4 (about 0.63 units), or
                // after 100 points if the newest point equals the one four back.
                if (sqrDistanceToSink < 0.4f || (pointCount > 100 && linePoints[pointCount - 1] == linePoints[pointCount - 5]))
                {
                    break;
                }

            }
        }
       

    }
}
