/*
 * Lets the player click a planet to move the camera onto it and click again to return. A click
 * passes several guards, then either focuses or unfocuses. Focusing stops the score timer, shows
 * the back button, hides the control panel, disables launch controls and launchpads, stops hover
 * labels on other planets and swaps in an alternate sprite; unfocusing reverses each of these.
 * While a planet is focused, Update eases the camera toward its CamFocalPoint child each frame.
 * Planets share state through the list from PlanetsController, so only one can be focused at a
 * time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class FocusOnPlanet : MonoBehaviour
{
    ScoreBoard scoreBoard;
    CanvasManager canvasManager;
    Tutorial tutorialPlayer;
    AudioManager audioManager;
    GameManager gameManager;
    PlanetsController planetsController;
    /// <summary>
    /// Shared list used to check for and lock the other planets.
    /// </summary>
    List<FocusOnPlanet> focalPoints;

    Labels label;
    CameraActions cam;
    Transform focalPoint;
    [SerializeField]
    private float transitionSpeed = 1f;
    /// <summary>
    /// focus marks the planet the camera follows; lockLerp stops hover labels on the focused
    /// planet, otherIsLocked stops them on the rest, and focusAvailable gates clicks.
    /// </summary>
    public bool focus;
    public bool lockLerp;
    public bool otherIsLocked;
    public bool focusAvailable = true;

    [SerializeField]
    private Sprite newSprite;
    /// <summary>
    /// Holds the planet's own sprite while newSprite is shown, so unfocusing can put it back.
    /// </summary>
    private Sprite tempSprite;

    void Start()
    {
        canvasManager = FindObjectOfType<CanvasManager>();
        gameManager = FindObjectOfType<GameManager>();
        audioManager = AudioManager.Instance;
        tutorialPlayer = FindObjectOfType<Tutorial>();
        scoreBoard = ScoreBoard.Instance;
        label = FindObjectOfType<Labels>();
        planetsController = FindObjectOfType<PlanetsController>();
        focalPoints = planetsController.GetFocalPoints();
        cam = FindObjectOfType<CameraActions>();
        // Null when there is no CamFocalPoint child; then Update never moves the camera for this
        // planet.
        focalPoint = GetComponentInChildren<CamFocalPoint>()?.transform;
    }

    //focus ili unfocus na pritisak misem
    public void OnMouseDown()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        // Scene index 0 turns focusing off entirely.
        if (!focusAvailable || gameManager.sceneIndex == 0)
        {
            return;
        }

        // Clicks on other planets are ignored while one is focused; the focused planet itself
        // passes and unfocuses.
        if (AlreadyFocused())
        {
            return;
        }

        audioManager.Play("Transition", 0f);

        if (!focus)
        {
            scoreBoard.RunTimer = false;
            label.ShowBackButton(true);
            tutorialPlayer.focusedOnPlanet = true;
            canvasManager.showControlPanel = false;
            LockPointer(true);
            SetFocus(true);
            lockLerp = true;

            if (newSprite != null)
            {
                tempSprite = GetComponent<SpriteRenderer>().sprite;
                GetComponent<SpriteRenderer>().sprite = newSprite;
            }
        }
        else
        {
            scoreBoard.RunTimer = true;
            label.ShowBackButton(false);
            tutorialPlayer.focusedOnPlanet = false;
            canvasManager.showControlPanel = true;
            lockLerp = false;
            LockPointer(false);
            SetFocus(false);

            if (newSprite != null)
            {
                GetComponent<SpriteRenderer>().sprite = tempSprite;
            }
        }
    }

    /// <summary>
    /// Sets the flag on every planet in the list, then clears it on this one, so only the others
    /// ignore hover.
    /// </summary>
    private void LockPointer(bool locked)
    {
        foreach (var item in focalPoints)
        {
            item.otherIsLocked = locked;
        }
        otherIsLocked = false;
    }

    private bool AlreadyFocused()
    {
        foreach (var item in focalPoints)
        {
            if (item != this)
            {
                if (item.focus)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void LerpLabel(bool direction)
    {
        label.lerp = true;
        label.SetLabel(this.name);
        label.lerpDirection = direction;
    }

    private void SetFocus(bool value)
    {
        planetsController.DisableFocusOnPlanet();
        // Launch and retry are both disabled while focused and both re-enabled on return.
        canvasManager.LaunchInteractive(!value, !value);
        planetsController.ToggleLaunchpads(!value);
        // DisableFocusOnPlanet above clears focus on every planet, so only focusing sets it again.
        if (value)
        {
            focus = true;
        }

        cam._move = !value;
    }

    public void OnMouseEnter()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        if (gameManager.sceneIndex == 0)
        {
            return;
        }
        if (!lockLerp && !otherIsLocked)
        {
            LerpLabel(true);
        }
    }

    public void OnMouseExit()
    {
        if (gameManager.sceneIndex == 0)
        {
            return;
        }
        if (!lockLerp && !otherIsLocked)
        {
            LerpLabel(false);
        }
    }

    private void Update()
    {
        if (focus && focalPoint != null)
        {
            MoveCamToFocus();
        }
    }

    private void MoveCamToFocus()
    {
        cam.transform.position = Vector3.Lerp(cam.transform.position, focalPoint.position, Time.deltaTime * transitionSpeed);
        // LerpAngle takes the shorter way round, so x eased from 350 toward 10 passes through 0
        // instead of crossing 180.
        Vector3 rot = new Vector3(Mathf.LerpAngle(cam.transform.rotation.eulerAngles.x, focalPoint.rotation.eulerAngles.x, Time.deltaTime * transitionSpeed),
                                          Mathf.LerpAngle(cam.transform.rotation.eulerAngles.y, focalPoint.rotation.eulerAngles.y, Time.deltaTime * transitionSpeed),
                                          Mathf.LerpAngle(cam.transform.rotation.eulerAngles.z, focalPoint.rotation.eulerAngles.z, Time.deltaTime * transitionSpeed));

        cam.transform.eulerAngles = rot;
    }

    /// <summary>
    /// Same steps as OnMouseDown for calls from a button, but it skips the UI-pointer check and
    /// leaves the score timer as it is.
    /// </summary>
    public void OnMouseDownDuplicate()
    {
        //Povezavanje kliktanja planeta s pritiskom na dugme
        if (!focusAvailable || gameManager.sceneIndex == 0)
        {
            return;
        }

        if (AlreadyFocused())
        {
            return;
        }

        audioManager.Play("Transition", 0f);

        if (!focus)
        {
            label.ShowBackButton(true);
            tutorialPlayer.focusedOnPlanet = true;
            canvasManager.showControlPanel = false;
            LockPointer(true);
            SetFocus(true);
            lockLerp = true;

            if (newSprite != null)
            {
                tempSprite = GetComponent<SpriteRenderer>().sprite;
                GetComponent<SpriteRenderer>().sprite = newSprite;
            }
        }
        else
        {
            label.ShowBackButton(false);
            tutorialPlayer.focusedOnPlanet = false;
            canvasManager.showControlPanel = true;
            lockLerp = false;
            LockPointer(false);
            SetFocus(false);

            if (newSprite != null)
            {
                GetComponent<SpriteRenderer>().sprite = tempSprite;
            }
        }
    }
}
