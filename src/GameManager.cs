/*
 * Runs level flow for the solar-system rocket game. Start gathers the singletons, the planets
 * controller and the rocket, then calls ActivateScene for the starting sceneIndex. Each case turns
 * on only the bodies and stations that change from the previous level, starts that level's intro,
 * plays the radio clip and sets the thrust range. CheckIfLevelCompleted tests every active
 * Station's rocketLanded flag. On success it hides the rocket and, after a delay, MoveCam,
 * sceneIndex++, ActivateScene and SetupRocket run in that order. sceneIndex is shared state: it
 * picks the launch pad and advances in step with the camera waypoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    CameraActions camera;
    CanvasManager canvasManager;
    public AudioManager audioManager;
    Tutorial tutorialPlayer;
    PlanetsController planetsController;
    ScoreBoard scoreBoard;
    /// <summary>
    /// Indexed by sceneIndex. UpdateRocketPos reads entries up to 9 and SetupRocket reads up to 9
    /// as well, so the list from GetLaunchPads needs at least ten pads, or an index exception is
    /// thrown.
    /// </summary>
    List<Transform> launchPads;
    /// <summary>
    /// Filled by FindObjectsOfType, which returns only active objects. The array therefore holds
    /// just the stations that were active at the last SetVariableObjects call.
    /// </summary>
    public Station[] spaceStations;

    [SerializeField]
    Rocket rocket;
    // The rocket's scale at the start, which scene 0 gives back after levels 3, 4 and 8 change it.
    Vector3 rocketScale;
    
    /// <summary>
    /// Public, so the Inspector value decides which level Start activates. Valid values are 0 to
    /// 10. Anything else reaches the default branch and toggles nothing.
    /// </summary>
    public int sceneIndex;


    public GameObject howToContainer;

    [SerializeField]
    Toggle tutToggle;


    private void Awake()
    {
        camera = FindObjectOfType<CameraActions>();
        // Stations are collected in Awake, so Retry has an array to loop over even before the
        // first completion check refreshes it.
        SetVariableObjects();
        tutorialPlayer = FindObjectOfType<Tutorial>();
    }

    private void Start()
    {
        canvasManager = CanvasManager.Instance;
        audioManager = AudioManager.Instance;

        scoreBoard = ScoreBoard.Instance;
        planetsController = FindObjectOfType<PlanetsController>();
        launchPads = planetsController.GetLaunchPads();
        rocket = FindObjectOfType<Rocket>();
        // Read before ActivateScene runs, so a starting index of 3, 4 or 8 cannot change the scale
        // before it is stored.
        rocketScale = rocket.transform.localScale;

        ActivateScene(sceneIndex);
    }
    
   
   

    /// <summary>
    /// The cases are incremental: each one assumes the previous level's bodies are already on. For
    /// example, case 2 switches Earth off and leaves Moon on, which relies on case 1 having enabled
    /// them. Jumping straight to an index skips those earlier toggles. Rocket scale changes also
    /// stack: starting from 1, case 3 gives 2, case 4 gives about 1.818, and case 8 sets an
    /// absolute 2.
    /// </summary>
    private void ActivateScene(int sceneIndex)
    {
        switch(sceneIndex)
        {
            case 0: // loading Earth (first scene)
                planetsController.TogglePlanet(new[] { "Earth" }, true);
                // Levels 9 and 10 leave the Sun and Mercury on.
                planetsController.TogglePlanet(new[] { "Sun", "Mercury" }, false);
                planetsController.ToggleStation("Earth" , false);              
                rocket.transform.localScale = rocketScale;
                break;
            case 1: // second scene loads
                
                string[] names = new[] { "Moon", "Earth" };
                planetsController.TogglePlanet(names, true);
                // names[0] is "Moon", so only the Moon station is enabled here and the Earth body
                // stays a plain planet.
                planetsController.ToggleStation(names[0] , true);

                

                tutorialPlayer.BeginIntro(sceneIndex);

                audioManager.Play("Radio");                

                // Minimum and maximum thrust passed on to the canvas controls for this level.
                SetupControls(12, 17);
                break;
            case 2: //MARS

               

                names = new[] { "Mars", "Moon" };
                planetsController.TogglePlanet(names, true);
                planetsController.TogglePlanet(new[] { "Earth" }, false);
                planetsController.ToggleStation(names[0], true);
                planetsController.ToggleStation(names[1], false);

                

                tutorialPlayer.BeginIntro(sceneIndex);

                audioManager.Play("Radio");               

                SetupControls(12, 16);
                break;
            case 3: // MERCURY AND VENUS
               

                planetsController.TogglePlanet(new[] { "Venus", "Sun","Mercury" , "Mars", "Moon", "Earth" }, true);
                planetsController.ToggleStation("Mars",false);
                planetsController.ToggleStation("Mercury", false);
                planetsController.ToggleStation("Venus", true);

                // Relative to the current scale, so running this case twice would quadruple the
                // size instead of doubling it.
                rocket.transform.localScale = new Vector3(rocket.transform.localScale.x*2, rocket.transform.localScale.y * 2, rocket.transform.localScale.z * 2);

                tutorialPlayer.BeginIntro(sceneIndex);

                audioManager.Play("Radio");

                SetupControls(11, 17);

                break;
            case 4: // Jupiter and Europa

                // Shrinks the doubled rocket slightly. A level-3 scale of 2 becomes 2 / 1.1 ≈
                // 1.818 on each axis.
                rocket.transform.localScale = new Vector3(rocket.transform.localScale.x / 1.1f, rocket.transform.localScale.y / 1.1f, rocket.transform.localScale.z / 1.1f);                    

                planetsController.TogglePlanet(new[] { "Jupiter", "Venus"}, true);
                planetsController.TogglePlanet(new[] { "Earth","Moon","Mars" }, false);
                planetsController.ToggleStation("Jupiter", true);
                planetsController.ToggleStation("Venus", false);

               

                tutorialPlayer.BeginIntro(sceneIndex);

                audioManager.Play("Radio");

               

                SetupControls(13, 20);

                break;
            case 5: // Titan and Saturn
                planetsController.TogglePlanet(new[] { "Saturn" }, true);
                planetsController.TogglePlanet(new[] { "Venus", "Sun", "Mercury" }, false);
                planetsController.ToggleStation("Jupiter", false);
                planetsController.ToggleStation("Saturn", true);
               

                tutorialPlayer.BeginIntro(sceneIndex);

                audioManager.Play("Radio");               

                SetupControls(18, 25);

                break;
            case 6:// Uranus / Neptune
                planetsController.TogglePlanet(new[] { "Uranus" }, true);
                planetsController.TogglePlanet(new[] { "Jupiter" }, false);
                planetsController.ToggleStation("Saturn", false);
                planetsController.ToggleStation("Uranus", true);
               

                tutorialPlayer.BeginIntro(sceneIndex);

                audioManager.Play("Radio");

               

                SetupControls(18, 25);

                break;
            case 7:// Pluto 
                planetsController.TogglePlanet(new[] { "Pluto" }, true);
                planetsController.TogglePlanet(new[] { "Saturn" }, false);
                planetsController.ToggleStation("Uranus", false);
                planetsController.ToggleStation("Pluto", true);
                

                tutorialPlayer.BeginIntro(sceneIndex);

                audioManager.Play("Radio");

              

                SetupControls(17, 23);

                break;
            case 8:
                planetsController.TogglePlanet(new[] { "Uranus" }, false);
                planetsController.ToggleStation("Pluto", false);
                // An absolute value, unlike cases 3 and 4, so the result does not depend on
                // earlier scaling.
                rocket.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);

                tutorialPlayer.BeginIntro(sceneIndex);

                audioManager.Play("Radio");

                SetupControls(9, 12);

                break;
            case 9:
                planetsController.TogglePlanet(new[] { "Sun","Mercury", "WormHole" }, true);
                planetsController.TogglePlanet(new[] { "Pluto" }, false);
                // All stations are reset at once here instead of toggling them by name as the
                // other levels do.
                planetsController.ResetAllStation();
                

                tutorialPlayer.BeginIntro(sceneIndex);

                audioManager.Play("Radio");

               

                SetupControls(11, 16);
                break;
            case 10:
                planetsController.TogglePlanet(new[] { "Earth" }, true);
                planetsController.TogglePlanet(new[] { "WormHole" }, false);               
                planetsController.ToggleStation("Earth", true);
                planetsController.ToggleStation("Mercury", false);
                tutorialPlayer.BeginIntro(sceneIndex);

                audioManager.Play("Radio");

                

                SetupControls(15, 20);
                break;
            default:
                Debug.Log("reached default");
                break;
        }
    }

    /// <summary>
    /// Thin pass-through so UI buttons and ActivateScene share one entry point for the thrust
    /// range.
    /// </summary>
    public void SetupControls(float minThrust , float maxThrust)
    {
        canvasManager.SetValuesForControls(minThrust , maxThrust);
    }

    

    public void SetVariableObjects()
    {
        spaceStations = FindObjectsOfType<Station>();
    }
   
    /// <summary>
    /// Stations are re-queried on every call, so stations switched off since the last check are not
    /// counted. If no station is active, the loop never runs, levelCompleted stays true, and the
    /// level finishes immediately.
    /// </summary>
    public void CheckIfLevelCompleted()
    {
        SetVariableObjects();
        bool levelCompleted = true;
        foreach(Station station in spaceStations)
        {   
            if(!station.rocketLanded)
            {
                levelCompleted = false;
                break;
            }
        }
        if(levelCompleted)
        {
            canvasManager.ToggleOtherButtons(true);
            audioManager.Play("Completed");           

            scoreBoard.DisplayMissionCompleted(true);
            canvasManager.showControlPanel = false;
            planetsController.DeactivateFieldLines();
            rocket.gameObject.SetActive(false);
            canvasManager.ToggleOtherButtons(false);
            canvasManager.LaunchInteractive(false, false);

            // Level 10 is the last one. Lower indices advance after a 10 s pause, and index 10
            // returns to the menu through EndReached after the same delay.
            if (sceneIndex < 10)
            {
                StartCoroutine(StartLoadingNextLevel());
            }
            else
            {
                StartCoroutine(EndReached(10f));
            }
        }
    }
    /// <summary>
    /// After the pause it restores the panel and rocket. UpdateRocketPos runs before LoadNextLevel
    /// increments sceneIndex, so both it and SetupRocket(sceneIndex - 1) use the pad of the level
    /// just finished.
    /// </summary>
    IEnumerator StartLoadingNextLevel()
    {
        yield return new WaitForSeconds(10f);
        scoreBoard.DisplayMissionCompleted(false);
        canvasManager.showControlPanel = true;

        rocket.gameObject.SetActive(true);
        UpdateRocketPos();
        LoadNextLevel();
       
    }

    /// <summary>
    /// Returns the game to level 0 and the menu. It clears the XP total, then rebuilds level 0 with
    /// ActivateScene(0), launchPads[0] and a fresh station list. MoveCam still advances the camera
    /// waypoint by one here instead of resetting it.
    /// </summary>
    IEnumerator EndReached(float time)
    {
        yield return new WaitForSeconds(time);

        scoreBoard.DisplayMissionCompleted(false);
        scoreBoard.xp = 0;
        rocket.gameObject.SetActive(true);
        sceneIndex = 0;
        canvasManager.showMenu = true;

        canvasManager.showControlPanel = false;
        
        MoveCam();
        ActivateScene(sceneIndex);
        UpdateRocketPos();

        SetVariableObjects();
        SetupRocket(sceneIndex);
    }

    /// <summary>
    /// Uses the current sceneIndex, so it must run before the increment in LoadNextLevel to target
    /// the finished level's pad.
    /// </summary>
    public void UpdateRocketPos()
    {
        rocket.RefreshOriginPos(launchPads[sceneIndex]);
    }
    /// <summary>
    /// MoveCam runs before the increment. Passing sceneIndex - 1 to SetupRocket parents the rocket
    /// to the previous level's pad. Going from 4 to 5, for example, uses launchPads[4].
    /// </summary>
    public void LoadNextLevel()
    {
        MoveCam();
        sceneIndex++;      
        ActivateScene(sceneIndex);
        SetupRocket(sceneIndex - 1);

       
    }
    /// <summary>
    /// Each call moves the camera one waypoint forward. StartGame, LoadNextLevel and EndReached
    /// each call it once, so waypoint progress matches level progress.
    /// </summary>
    void MoveCam()
    {
        camera._waypointIndex++;
        camera._move = true;
        audioManager.Play("Transition");
    }
    void SetupRocket(int launchpadIndex)
    {
        rocket.transform.parent = launchPads[launchpadIndex];
        rocket.Reset();
    }
    /// <summary>
    /// StopAllCoroutines cancels any pending level load, end sequence or earlier retry before a new
    /// retry is scheduled 2 s later. A respawn during the 10 s completion pause therefore stops
    /// that advance.
    /// </summary>
    public void ReSpawn()
    {
        StopAllCoroutines();
        StartCoroutine(CallRetry());       
    }
    IEnumerator CallRetry()
    {
        yield return new WaitForSeconds(2f);
        Retry();
    }
    #region Canvas Manager and Contol Manager
    /// <summary>
    /// Moves from the menu to level 1 (sceneIndex 0 to 1) without calling SetupRocket, so the
    /// rocket keeps the pad it was given at start or by EndReached.
    /// </summary>
    public void StartGame()
    {
        canvasManager.showMenu = false;
        MoveCam();
        sceneIndex++;
        ActivateScene(sceneIndex);

        audioManager.Play("Click");
    }

    public void Options(bool show)
    {
        if(show)
        {
            audioManager.Play("Click");
            canvasManager.optionList.SetActive(true);
            canvasManager.menuItems.SetActive(false);
        }
        else
        {
            audioManager.Play("Click");
            canvasManager.menuItems.SetActive(true);
            canvasManager.optionList.SetActive(false);
        }
       
        
    }

    public void Quit()
    {
        audioManager.Play("Click");
        Application.Quit();
    }

    public void LaunchRocket()
    {       
        rocket.AddThrust();        
        canvasManager.LaunchInteractive(false ,true);
        canvasManager.ToggleOtherButtons(false);
        audioManager.Play("Launch");
    }

    /// <summary>
    /// Resets the rocket and clears each known station's landed flag, recolouring its sprite white.
    /// Every station must then be landed on again before CheckIfLevelCompleted succeeds. It uses
    /// the array from the last refresh.
    /// </summary>
    public void Retry()
    {
        StopAllCoroutines();
        rocket.Reset();
        canvasManager.LaunchInteractive(true,true);
        canvasManager.ToggleOtherButtons(true);

        foreach(Station station in spaceStations)
        {
            if(station.sprite != null)
            {
                station.sprite.color = Color.white;
                
            }

            station.rocketLanded = false;

        }

        audioManager.Play("Respawn");

    }

    /// <summary>
    /// The score timer is paused while the how-to panel is open and resumes when it closes.
    /// </summary>
    public void ToggleHowTo(bool value)
    {
        scoreBoard.RunTimer = !value;
        tutorialPlayer.showHowTo = value;        

        audioManager.Play("Click");
    }
    public void ToggleLearnMore(bool value)
    {
        scoreBoard.RunTimer = !value;
        tutorialPlayer.showLearnMore = value;

        audioManager.Play("Click");

    }
    /// <summary>
    /// Mirrors the tutorial toggle into PlayerPrefs under "showTutorial" as 1 for on or 0 for off.
    /// </summary>
    public void ToggleTutorial()
    {
        tutorialPlayer.showTut = tutorialPlayer.tutToggle.isOn;
        PlayerPrefs.SetInt("showTutorial", System.Convert.ToInt32(tutorialPlayer.showTut));
    }
    #endregion

    #region Hints
    /// <summary>
    /// Flips showHint. Turning hints on fades the tutorial, enables the hint buttons, disables the
    /// other buttons and blocks planet focus. Turning them off does the reverse.
    /// </summary>
    public void ToggleHint()
    {
        audioManager.Play("Click");

        if (canvasManager.showHint)
        {
            canvasManager.showHint = false;

            tutorialPlayer.SetFade(false);
            
           foreach(Button btn in canvasManager.hintButtons)
            {
                btn.interactable = false;
            }
            canvasManager.ToggleButtonsOnHints(true);

            foreach (FocusOnPlanet fop in FindObjectsOfType<FocusOnPlanet>())
            {
                fop.focusAvailable = true;
            }
            


        }
        else
        {
            canvasManager.showHint = true;

            tutorialPlayer.SetFade(true);

            foreach (Button btn in canvasManager.hintButtons)
            {
                btn.interactable = true;
            }

            canvasManager.ToggleButtonsOnHints(false);

            foreach (FocusOnPlanet fop in FindObjectsOfType<FocusOnPlanet>())
            {
                fop.focusAvailable = false;
            }

            
        }
    }
    #endregion
    #region Tutorial

    /// <summary>
    /// Pauses the timer and replays the intro text for the current level.
    /// </summary>
    public void ActivateMissionText()
    {
        audioManager.Play("Click");

        scoreBoard.RunTimer = false;
        tutorialPlayer.BeginIntro(sceneIndex);       
    }
    #endregion

    #region Development Time Skip Buttons
    /// <summary>
    /// Follows the completion path without the 10 s wait. Below index 10 it advances at once, and
    /// at 10 it ends after 1 s.
    /// </summary>
    public void SkipLevel()
    {
        if(sceneIndex < 10)
        {
            UpdateRocketPos();
            LoadNextLevel();
        }
        else
        {
            StartCoroutine(EndReached(1f));
        }

        
    }
    #endregion

    public int GetSceneIndex()
    {
        return sceneIndex;
    }

}
