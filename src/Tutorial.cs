using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//tuton script: controls the tutorial feel of the application
public class Tutorial : MonoBehaviour
{
    //reference to necessary scripts /components
    private CanvasManager canvasManager;
    private GameManager gameManager;
    private ScoreBoard scoreBoard;
    private AudioManager audioManager;

    //contains references to game objects used to display the tutorial information to the user
    public List<Transform> sceneInfos;
    private Transform clickInfo;
    private ClickOnEarth clickEarth;

    //variables to control different aspects of the tutorial space
    [SerializeField] private SpriteRenderer fadePanel;
    [SerializeField] private float fadeSpeed = 1f;
    [SerializeField] private bool fade;
    private int defaultFadePanelSortOrder;

    [SerializeField] private bool tutShown;
    [SerializeField] private bool introPlaying;

    private RectTransform controlPanel;
    [SerializeField] private RectTransform howTo;
    [SerializeField] private RectTransform learnMore;

    [SerializeField] private float introShowTime = 5f; // time to play introductory message to user

    [SerializeField] private float infoTransitionSpeed = 1f; // time to transit between the click info and those two UI

    private Vector2 posUp;
    private Vector2 posDown;

    public bool showHowTo;
    public bool showLearnMore;
    public bool showTut = true;

    public bool focusedOnPlanet;

    public Toggle tutToggle;


    /// <summary>
    /// Running in Awake makes showTut ready before any Start reads it.
    /// </summary>
    private void Awake() {
        SetTutorialToggle();
    }

    // this function displays the tutorial message based on preview settings
    // using Playerprefs
    private void SetTutorialToggle() {
        //gets reference to the tutorial button
        tutToggle = FindObjectOfType<Toggle>();

        // checks if the player prefs has an existing preference
        if (PlayerPrefs.HasKey("showTutorial")) {
            // if it is the turned on state, update the button
            if (tutToggle.isOn != Convert.ToBoolean(PlayerPrefs.GetInt("showTutorial"))) {
                // The preference is stored as 0 or 1; Convert.ToBoolean treats any non-zero value
                // as true. isOn is only assigned when it differs, because a change raises the
                // toggle's onValueChanged event.
                tutToggle.isOn = Convert.ToBoolean(PlayerPrefs.GetInt("showTutorial"));
            }

            showTut = tutToggle.isOn;
        } else {

            //if it is the first time using the application: default to yes and update the button
            PlayerPrefs.SetInt("showTutorial", 1);
            if (tutToggle.isOn != Convert.ToBoolean(PlayerPrefs.GetInt("showTutorial"))) {
                tutToggle.isOn = Convert.ToBoolean(PlayerPrefs.GetInt("showTutorial"));
            }
            showTut = tutToggle.isOn;
        }
    }
    
    private void Start() {

        //gets references to the necessary variables from the singleton
        canvasManager = CanvasManager.Instance;
        // Start runs after every Awake, so ScoreBoard.Instance is already set here.
        controlPanel = canvasManager.GetControlPanel();
        audioManager = AudioManager.Instance;
        scoreBoard = ScoreBoard.Instance;
        clickEarth = FindObjectOfType<ClickOnEarth>();

        // Zero anchored position is the shown spot. posDown is one how-to panel height below it,
        // and the learn-more panel uses the same offset.
        posUp = Vector3.zero;

        //hide how-to UI
        howTo = transform.Find("HowToContainer").GetComponent<RectTransform>();
        posDown = new Vector2(0, -howTo.rect.height); // this is position vector before hiding it
        howTo.anchoredPosition = posDown;
        // The panel is parked at posDown before it is disabled, so it always slides up from there.
        howTo.gameObject.SetActive(false);

        //hide learn more UI
        learnMore = transform.Find("LearnMoreContainer").GetComponent<RectTransform>();
        learnMore.anchoredPosition = posDown;
        learnMore.gameObject.SetActive(false); 

        // get fadepanel render reference and set variables for later use
        fadePanel = GameObject.Find("FadePanel").GetComponent<SpriteRenderer>();
        // Saved so the order can be restored after it is raised to 20 for the menus or 2 for the
        // click info.
        defaultFadePanelSortOrder = fadePanel.sortingOrder;

        //add scene info refereces to list
        SetInfos();

        // Child 1 holds the click info. It needs two children: step 0 is shown first and step 1
        // replaces it in ChangeClickInfo.
        clickInfo = transform.GetChild(1);
        foreach (Transform child in clickInfo) {
            child.gameObject.SetActive(false);
        }
        clickInfo.gameObject.SetActive(false);

    }

    // function to add UI infos to list
    // infos display information to the user
    private void SetInfos() {
        // Appends in hierarchy order, so index k holds the info for scene index k + 1, which is
        // why BeginIntro uses sceneIndex - 1.
        foreach (Transform child in transform.GetChild(0)) {
            sceneInfos.Add(child);
            child.gameObject.SetActive(false);
        }
    }

    private void Update() {

        // The how-to block runs first and clears showLearnMore, so if both flags are set in the
        // same frame, how-to wins.
        FadePanel(); // fade the panel

        // display/ transition to the how-to UI -> bring UI up
        if(showHowTo){
            showLearnMore = false;
            canvasManager.showControlPanel = false;
            fade = true;
            fadePanel.sortingOrder = 20; // bring sorting order up so that it is behind the UI
            howTo.gameObject.SetActive(true);
            // Each frame covers deltaTime * infoTransitionSpeed of the remaining distance, which
            // gives an eased slide. Unity's vector equality is approximate, so the panel
            // eventually counts as arrived.
            if(howTo.anchoredPosition != posUp){
                howTo.anchoredPosition = Vector3.Lerp(howTo.anchoredPosition, posUp, Time.deltaTime*infoTransitionSpeed);
            }
        }else{
            // The control panel and default fade are restored only when no other overlay, intro or
            // mission summary is showing.
            if(!showLearnMore && !introPlaying && !scoreBoard.displayScoreBoard){ // when there are no other infos displayed:
            // -> show the control panel
            // -> if the fade is not show the info hint, hide the control panel
            // -> send the fade panel to the norml starting sorting layer
                if(!focusedOnPlanet){
                    canvasManager.showControlPanel = true;
                }
                if(!canvasManager.showHint){
                    fade = false;
                }
                
                fadePanel.sortingOrder = defaultFadePanelSortOrder;
            }

            // when the how-to UI is not selected
            if(howTo.anchoredPosition != posDown){
                howTo.anchoredPosition = Vector3.Lerp(howTo.anchoredPosition, posDown, Time.deltaTime*infoTransitionSpeed);
            }else{
                howTo.gameObject.SetActive(false);
            }
        }
        // the same steps as above apply to the learn more: :-)
        if(showLearnMore){
            showHowTo = false;
            canvasManager.showControlPanel = false;
            fade = true;
            fadePanel.sortingOrder = 20;
            learnMore.gameObject.SetActive(true);
            if(learnMore.anchoredPosition != posUp){
                learnMore.anchoredPosition = Vector3.Lerp(learnMore.anchoredPosition, posUp, Time.deltaTime*infoTransitionSpeed);
            }
        }else{
            if(!showHowTo && !introPlaying && !scoreBoard.displayScoreBoard){
                if(!focusedOnPlanet){
                    canvasManager.showControlPanel = true;
                }
                if(!canvasManager.showHint){
                    fade = false;
                }
                fadePanel.sortingOrder = defaultFadePanelSortOrder;
            }
            if(learnMore.anchoredPosition != posDown){
                learnMore.anchoredPosition = Vector3.Lerp(learnMore.anchoredPosition, posDown, Time.deltaTime*infoTransitionSpeed);
            }else{
                learnMore.gameObject.SetActive(false);
            }
        }
    }

    // these functions coordinate fade between sprite renderer and UI elements
    private void FadePanel() {
        if(!fade){
            // The panel is black and its alpha eases toward 0 or 0.7, so the darkening never goes
            // past 70%.
            fadePanel.color = new Color(0,0,0, Mathf.Lerp(fadePanel.color.a, 0, Time.deltaTime* fadeSpeed));
            return;
        }
        fadePanel.color = new Color(0,0,0, Mathf.Lerp(fadePanel.color.a, 0.7f, Time.deltaTime * fadeSpeed));
    }

    // this function updates the variables and begins the introductory message
    public void BeginIntro(int sceneIndex){
        // sceneIndex is 1-based here; a value of 0 would index outside sceneInfos.
        introPlaying = true;
        clickEarth.enabled = false;
        fade = true;
        
        sceneInfos[sceneIndex-1].gameObject.SetActive(true); // show the info corresponding to the current sceneindex
        canvasManager.LaunchInteractive(false, false);
        canvasManager.ToggleOtherButtons(false);
        foreach (FocusOnPlanet planet in FindObjectsOfType<FocusOnPlanet>()) {
                planet.focusAvailable = false;
        }
    }

    // this functions updates infos and deactivates other UI settings
    public void EndIntro(int sceneIndex){
        audioManager.Play("Click", 0f);
        // Cancels any pending IntroEnd, so repeated calls restart the wait instead of stacking.
        StopAllCoroutines();
        canvasManager.LaunchInteractive(false, false);
        canvasManager.ToggleOtherButtons(false);
        StartCoroutine(IntroEnd(sceneIndex));
        
    }

    // this function starts the click info message after the click message if the click info has not shown and their setting 
    // is to allow for showing the clicking info
    // after the message, it restores the control of the UI buttons etc
    private IEnumerator IntroEnd(int sceneIndex){
        // WaitForSeconds uses scaled time, so a time scale of 0 holds the intro on screen.
        yield return new WaitForSeconds(introShowTime);
        fade = false;
        sceneInfos[sceneIndex-1].gameObject.SetActive(false);
        foreach (FocusOnPlanet planet in FindObjectsOfType<FocusOnPlanet>()) {
                planet.focusAvailable = true;
        }
        clickEarth.enabled = true;
        // The click info appears at most once per Tutorial instance, and only when Earth is not
        // already focused. In that branch introPlaying stays true until HideClickInfo.
        if(showTut && !tutShown){
            if(!clickEarth.GetComponent<FocusOnPlanet>().focus){ // check if the earth has been focused on
                ShowClickInfo();
            }else{
                canvasManager.LaunchInteractive(true, true);
                canvasManager.ToggleOtherButtons(true);
                introPlaying = false;
                scoreBoard.RunTimer =  true;
            }
            tutShown = true;
        }else{
            canvasManager.LaunchInteractive(true, true);
            canvasManager.ToggleOtherButtons(true);
            introPlaying = false;
            scoreBoard.RunTimer =  true;
        }
    }

    public void ShowClickInfo(){
        fade = true;
        // Order 2 keeps the fade under the click info; the menus use 20.
        fadePanel.sortingOrder = 2;
        clickInfo.gameObject.SetActive(true);
        clickInfo.GetChild(0).gameObject.SetActive(true);
    }

    public void ChangeClickInfo(){
        clickInfo.GetChild(0).gameObject.SetActive(false);
        clickInfo.GetChild(1).gameObject.SetActive(true);
    }

    public void HideClickInfo(){
        fade = false;
        fadePanel.sortingOrder = defaultFadePanelSortOrder;
        foreach (Transform child in clickInfo) {
            child.gameObject.SetActive(false);
        }
        clickInfo.gameObject.SetActive(false);
        canvasManager.LaunchInteractive(true, true);
        canvasManager.ToggleOtherButtons(true);
        introPlaying = false;
    }

    // utillity functions to check states of information and UI elements and control fade
    public bool GetClickInfoState(){
        // Checks activeSelf only, so this ignores whether a parent is active.
        if(clickInfo.gameObject.activeSelf){
            return true;
        }
        return false;
    }

    public void SetFade(bool value){
        fade = value;       
    }
}
