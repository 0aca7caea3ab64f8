/*
 * Sells two aids for XP: a trajectory preview for 20 and gravity field lines for 50. Start clones
 * the rocket into an invisible copy by stripping its Rocket component and first child, adding
 * PseudoRocket and making its sprite transparent. SetTrajectory aligns that copy with the real
 * rocket, disables the real Rocket script and launches the copy, whose trail traces the path.
 * ToggleFieldLine builds a per-level table of body names and values for PlanetsController. When XP
 * is too low, a notice shows for 3 seconds instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Hint : MonoBehaviour
{
    GameManager gameManager;
    ScoreBoard scoreBoard;
    PlanetsController planetsController;
    public CanvasManager canvasManager;

    /// <summary>
    /// Located by hierarchy position (child 1 of "hintsContainer"), so reordering that container's
    /// children changes which button this is.
    /// </summary>
    Button trajectoryHintBtn;
    public PseudoRocket pseudoScript;
    public Rocket rocket;
    GameObject pseudoRocket;

    /// <summary>
    /// The Inspector value is replaced in Start by the first grandchild of this object.
    /// </summary>
    [SerializeField]
    GameObject nedMoreXP;

    public bool showingHint;

    TrailRenderer trail;

    public bool showingFieldLines;

    /// <summary>
    /// Reused for every call. Dictionary.Add throws on a duplicate key, which is why each case
    /// clears it before filling it.
    /// </summary>
    Dictionary<string, float> planetNames = new Dictionary<string, float>();

    private void Start()
    {
        nedMoreXP = transform.GetChild(0).GetChild(0).gameObject;
        nedMoreXP.SetActive(false);

        gameManager = FindObjectOfType<GameManager>();
        scoreBoard = FindObjectOfType<ScoreBoard>();
        planetsController = FindObjectOfType<PlanetsController>();

        canvasManager = CanvasManager.Instance;
        trajectoryHintBtn = canvasManager.transform.Find("hintsContainer").GetChild(1).GetComponent<Button>();


        rocket = FindObjectOfType<Rocket>();
     

        // Instantiate copies every component, including Rocket. Parent, scale and rotation are
        // then copied so the clone matches the real rocket's local frame.
        pseudoRocket = Instantiate(rocket.gameObject, rocket.transform.position, rocket.transform.localRotation);
        pseudoRocket.transform.parent = rocket.transform.parent;
        pseudoRocket.transform.localScale = rocket.transform.localScale;
        pseudoRocket.transform.localRotation = rocket.transform.localRotation;

        // DestroyImmediate removes the component now rather than at the end of the frame, so the
        // clone carries no Rocket script by the time PseudoRocket is added.
        DestroyImmediate(pseudoRocket.GetComponent<Rocket>());
        //destroy message childs
        DestroyImmediate(pseudoRocket.transform.GetChild(0).gameObject);
        pseudoRocket.AddComponent<PseudoRocket>();
        pseudoScript = pseudoRocket.GetComponent<PseudoRocket>();
        // Alpha 0 hides the clone's sprite, so its body stays invisible during the preview.
        pseudoRocket.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

        trail = pseudoScript.trail;
    }

    /// <summary>
    /// Needs at least 20 XP. The total drops by 20, and the level XP is clamped at zero. For
    /// example, xp 25 with currentLevelXP 10 ends at xp 5 and currentLevelXP 0.
    /// </summary>
    public void SetTrajectory()
    {
        if (scoreBoard.xp >= 20)
        {
            
            showingHint = true;
            trajectoryHintBtn.interactable = false;

            pseudoRocket.transform.position = rocket.transform.position;
            pseudoRocket.transform.parent = rocket.transform.parent;
            pseudoRocket.transform.localScale = rocket.transform.localScale;

            // Only the Rocket script is disabled; the rocket object stays active.
            rocket.enabled = false;


            // Attractors are re-queried each time because the active bodies change per level, and
            // FindObjectsOfType returns only active ones.
            pseudoScript.attractors = FindObjectsOfType<Attractor>();
            pseudoScript._addThrust = true;
            // Clearing both velocities stops motion from an earlier preview carrying into this
            // launch.
            pseudoScript._rb.velocity = Vector3.zero;
            pseudoScript._rb.angularVelocity = Vector3.zero;
            pseudoRocket.SetActive(true);

            LaunchTrajectory();

            scoreBoard.xp -= 20;
            if (scoreBoard.currentLevelXP - 20 >= 0)
            {
                scoreBoard.currentLevelXP -= 20;
            }
            else
            {
                scoreBoard.currentLevelXP = 0;
            }
          
        }
        else
        {
            
            StartCoroutine(ShowNeedMoreXP());
        }
    }

    /// <summary>
    /// Thrusts the clone and locks the launch and other buttons while the preview flies.
    /// </summary>
    public void LaunchTrajectory()
    {
        pseudoScript.AddThrust();
        canvasManager.LaunchInteractive(false,false);
        canvasManager.ToggleOtherButtons(false);
    }
    /// <summary>
    /// The trail is moved to the clone's position before Clear, so the erased path restarts from
    /// there.
    /// </summary>
    public void ResetTrajectory()
    {
        trail.transform.position = pseudoRocket.transform.position;
        trail.Clear();
    }

    /// <summary>
    /// Showing field lines costs 50 XP, with the level XP clamped at zero as in SetTrajectory.
    /// Hiding them is free and only clears the flag.
    /// </summary>
    public void ToggleFieldLine()
    {
            if (showingFieldLines == false)
            {
                if (scoreBoard.xp >= 50)
                {
                    switch (gameManager.GetSceneIndex())
                    {
                        case 1:
                            planetNames.Clear();
                            planetNames.Add("Earth", 6f);
                            planetNames.Add("Moon", 0.26f);
                            planetsController.FieldLines(planetNames, true);
                            showingFieldLines = true;
                            break;
                        case 2:
                            planetNames.Clear();
                            planetNames.Add("Moon", 0.26f);
                            planetNames.Add("Mars", 0.8f);
                            planetsController.FieldLines(planetNames, true);
                            showingFieldLines = true;
                            break;
                        case 3:
                            planetNames.Clear();
                            planetNames.Add("Earth", 6f);
                            planetNames.Add("Moon", 0.26f);
                            planetNames.Add("Mars", 0.8f);
                            planetNames.Add("Mercury", 0.3f);
                            planetNames.Add("Venus", 0.2f);
                            planetNames.Add("Sun", 3);
                            planetsController.FieldLines(planetNames, true);
                            showingFieldLines = true;
                            break;
                        case 4:
                            planetNames.Clear();
                            planetNames.Add("Sun", 3);
                            planetNames.Add("Venus", 0.2f);
                            planetNames.Add("Jupiter", 4);
                            planetNames.Add("Europa", 0.5f);
                            planetsController.FieldLines(planetNames, true);
                            showingFieldLines = true;
                            break;
                        case 5:
                            planetNames.Clear();
                            planetNames.Add("Jupiter", 4);
                            planetNames.Add("Europa", 0.5f);
                            planetNames.Add("Saturn", 4);
                            planetNames.Add("Titan", 0.4f);
                            planetsController.FieldLines(planetNames, true);
                            showingFieldLines = true;
                            break;
                        case 6:
                            planetNames.Clear();
                            planetNames.Add("Saturn", 4);
                            planetNames.Add("Titan", 0.4f);
                            planetNames.Add("Uranus", 1.0f);
                            planetsController.FieldLines(planetNames, true);
                            showingFieldLines = true;
                            break;
                        case 7:
                            planetNames.Clear();
                            planetNames.Add("Uranus", 1.0f);
                            planetNames.Add("Neptune", 1.0f);
                            planetNames.Add("Pluto", 0.8f);
                            planetsController.FieldLines(planetNames, true);
                            showingFieldLines = true;
                            break;
                        case 8:
                            planetNames.Clear();
                            planetNames.Add("Pluto", 0.8f);
                            planetNames.Add("Haumea", 0.6f);
                            planetsController.FieldLines(planetNames, true);
                            showingFieldLines = true;
                            break;
                        case 9:
                            planetNames.Clear();
                            planetNames.Add("Sun", 3f);
                            planetNames.Add("Mercury", 0.3f);
                            planetsController.FieldLines(planetNames, true);
                            showingFieldLines = true;
                            break;
                        case 10:
                            planetNames.Clear();
                            planetNames.Add("Sun", 3f);
                            planetNames.Add("Mercury", 0.3f);
                            planetNames.Add("Earth", 1.0f);
                            planetsController.FieldLines(planetNames, true);
                            showingFieldLines = true;
                            break;
                    }
                    scoreBoard.xp -= 50;
                    if (scoreBoard.currentLevelXP - 50 >= 0)
                    {
                        scoreBoard.currentLevelXP -= 50;
                    }
                    else
                    {
                        scoreBoard.currentLevelXP = 0;
                    }
                }
                else
                {
                    
                    StartCoroutine(ShowNeedMoreXP());
                }

            }
            else
            {
                planetsController.DeactivateFieldLines();
                showingFieldLines = false;


            }
        
    }

    /// <summary>
    /// The notice is forced on, then turned off after 3 s.
    /// </summary>
    IEnumerator ShowNeedMoreXP()
    {
        if(!nedMoreXP.activeSelf)
        {
            nedMoreXP.SetActive(true);
        }
        yield return new WaitForSeconds(3f);
        if(nedMoreXP.activeSelf)
        {
            nedMoreXP.SetActive(false);
        }
    }
}
