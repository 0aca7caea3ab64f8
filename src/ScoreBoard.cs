using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton that runs the mission timer and XP counters and saves per-mission results in
/// PlayerPrefs under "Time", "XP", "Score", "HighScore" and "BestTime" followed by the mission
/// number.
/// </summary>
public class ScoreBoard : MonoBehaviour
{
    
    private static ScoreBoard _instance;
    public static ScoreBoard Instance{
        get{
            return _instance;
        }
    }

    private GameManager gameManager;
    private Tutorial tutorialPlayer;

    // set and get references to UI text elements

    [SerializeField] private Text timerText;
    [SerializeField] private Text experienceText;
    [SerializeField] private Text missionText;
    [SerializeField] private Text xpText;
    [SerializeField] private Text timeText;
    [SerializeField] private Text bestTimeText;
    [SerializeField] private Text scoreText;
    [SerializeField] private Text highScoreText;
    [SerializeField] private Text currentXP;


    // variables for storing scores and time
    private float time;
    public float xp;
    public float currentLevelXP; // stores xp gained in each level (mission)
    private float highScore;
    private float score;
    private float bestTime;

    private string [] tempText; // used to get the integer part of the timer
    public bool RunTimer{ get; set; } // used to switch timer on and off
    public bool displayScoreBoard; // used to update other script for mission completed tab

    
    /// <summary>
    /// A second ScoreBoard destroys its whole GameObject, so the first one to wake stays as
    /// Instance.
    /// </summary>
    private void Awake() {

        // implement singleton

        if(_instance!=null && _instance!=this){
            Destroy(gameObject);
            return;
        }
        _instance = this;

    }

    private void Start() {
        gameManager = FindObjectOfType<GameManager>(); // get reference to game manager
        tutorialPlayer = FindObjectOfType<Tutorial>(); // get reference to tutorial elements (tutorial button, text and panel)

        //get children UI elements

        timerText = transform.GetChild(0).GetComponent<Text>();
        // These lookups replace any references set in the inspector, so the child order must hold:
        // 0 timer, 1 mission summary (children 0 to 5 as used here), 2 experience.
        experienceText = transform.GetChild(2).GetComponent<Text>();
        missionText = transform.GetChild(1).GetComponent<Text>();
        xpText = transform.GetChild(1).GetChild(0).GetComponent<Text>();
        timeText = transform.GetChild(1).GetChild(1).GetComponent<Text>();
        scoreText = transform.GetChild(1).GetChild(2).GetComponent<Text>();
        bestTimeText = transform.GetChild(1).GetChild(4).GetComponent<Text>();
        highScoreText = transform.GetChild(1).GetChild(3).GetComponent<Text>();
        currentXP = transform.GetChild(1).GetChild(5).GetComponent<Text>();

        // check if the players has achieved a high score before (by seeing if a high score has been saved)
        // do this for each mission/level (there are 10 levels)
        for(int i =1; i <= 10; i++){
            // Each pass overwrites highScore, bestTime and their texts, so after the loop they
            // hold mission 10's values until SetScore writes the current mission's.
            if(PlayerPrefs.HasKey("HighScore"+i.ToString())){
                highScore = PlayerPrefs.GetFloat("HighScore"+i.ToString());
                highScoreText.text = highScore.ToString();
            }else{
                // Seeding 0 means a stored best time of 0 reads as "not played yet" in SetScore.
                PlayerPrefs.SetFloat("HighScore"+i.ToString(), 0); // if no high score exists for the mission (level) set it to zero 
                highScore = 0;
                highScoreText.text = highScore.ToString();
            }

            // do the same for the best time
            if(PlayerPrefs.HasKey("BestTime"+i.ToString())){
                bestTime = PlayerPrefs.GetFloat("BestTime"+i.ToString());
                bestTimeText.text = bestTime.ToString();
            }else{
                PlayerPrefs.SetFloat("BestTime"+i.ToString(), 0);
                bestTime = 0;
                bestTimeText.text = bestTime.ToString();
            }
        }
        
        missionText.gameObject.SetActive(false); // don't show the mission summary at first
    }

    private void Update() {
        if (RunTimer){ // if the timer is to run
            time = time+Time.deltaTime; // update the time
            // tempText[0] is the whole-seconds part of the time, e.g. "12.347" gives "12".
            tempText = time.ToString(CultureInfo.InvariantCulture).Split('.'); // split the time into fractional part (to allow for displaying the 
            //w/o fractions)
            
            //set text component values
            if(!timerText.gameObject.activeSelf){
                timerText.gameObject.SetActive(true);
            }
            timerText.text = tempText[0];
            if(!experienceText.gameObject.activeSelf){
                experienceText.gameObject.SetActive(true);
            }
            experienceText.text = "XP: "+xp;

        }else{ // if the timer is not to run: stop intializing the UI elements
            if(timerText.gameObject.activeSelf){
                timerText.gameObject.SetActive(false);
            }
            if(experienceText.gameObject.activeSelf){
                experienceText.gameObject.SetActive(false);
            }
        }
    }

    // this function displays the mission summary on the screen
    // It does so based on a boolean value
    // It also sets some variables in other scripts
    public void DisplayMissionCompleted(bool value){
        // if the value is true
        if(value){
            tutorialPlayer.SetFade(value); // set the fade of the tutorial UI elements to display those elements
            displayScoreBoard = value; // the scoreboard is to be shown
            // This flips the flag instead of clearing it, so it stops the timer only if the timer
            // was running.
            RunTimer = !RunTimer; // stop the timer
            missionText.gameObject.SetActive(true); // show the mission summary (text) 
            // SetScore reads time and currentLevelXP, so it has to run before both are reset
            // below.
            SetScore(gameManager.GetSceneIndex()); // save the scores obtained on this level for the corresponding level
            time = 0; //reset time
            currentLevelXP = 0; // reset xp
        }else{ // if the value is false: hide the tutotial details and the mission summary
            tutorialPlayer.SetFade(value);
            displayScoreBoard = value;
            missionText.gameObject.SetActive(false);
        }
    }

    //MISC

    // this function increments scores based on values given
    public void SetXP(float value){

        // currentLevelXP is reset after each mission, while xp keeps growing across missions.
        currentLevelXP = currentLevelXP + value; // xp gained on the level is incremented by whatever xp is gained at a specific time
        xp = xp + value; // the total xp is also incremented bt whatever xp is gained at the same time
    }

    // This function saves the scores for the directed level (scene)
    public void SetScore(int i){
        // e.g. 12.347 s becomes 1234.7, then 1235, then 12.35.
        float roundTime = (Mathf.Round(time*100f))/100f; // round off the time to 2 decimal places
        xpText.text = "Total XP: "+xp;
        // Shows the whole seconds and the first fractional digit, e.g. "12.347" is shown as
        // "12.3". Split from the time itself, so that a whole time or a timer that never ran
        // still has a fraction.
        tempText = time.ToString("0.0#######", CultureInfo.InvariantCulture).Split('.');
        timeText.text = "Time Taken: " +tempText[0]+"."+tempText[1].ToCharArray()[0];
        currentXP.text = "XP Gained: "+ currentLevelXP;
        PlayerPrefs.SetFloat("Time"+i, roundTime); // save the roudned off time
        PlayerPrefs.SetFloat("XP"+i, Mathf.Round(xp * 100f)/100f); // save the roudned off xp
        // Score is mission XP divided by hundredths of the mission time, with 10 used when no XP
        // was gained, then rounded to a whole number. For example, 50 XP in 20 s gives 50 / 0.2 =
        // 250.
        score = Mathf.Round((Mathf.Round(((currentLevelXP == 0 ? 10 : currentLevelXP)/(time/100f))*100f))/100f); // calculate the score: at least they get ten points :D
        PlayerPrefs.SetFloat("Score"+i, score); // save the score
        scoreText.text = "Score: "+score;
        highScore = PlayerPrefs.GetFloat("HighScore"+i); // check the saved high score
        // Only a strictly higher score is saved, so a tie shows the old value without the "New"
        // label.
        if(highScore < score){ // if the saved high score or makes the player acquire a new high score: set highscore to the derived score
            highScore = score;
            PlayerPrefs.SetFloat("HighScore"+i, score); // set the high score in the level to the derived score
            highScoreText.text = "New Hi-Score: "+highScore; // show a message celebrating the new high score :D
        }else{
            highScoreText.text = "Hi-Score: "+highScore; // or show the high score
        }

        bestTime = PlayerPrefs.GetFloat("BestTime"+i); // check the saved best time
        // A saved 0 counts as no best time, so the first finish always sets it.
        if(bestTime == 0){
            bestTime = roundTime; // if it is zero set the best time to the derived time (mostly for new users and new levels)
            PlayerPrefs.SetFloat("BestTime"+i, bestTime);
        }
        // The rounded time is compared, so a lower time only counts if it differs after rounding
        // to 2 decimals.
        if(bestTime > roundTime){ // if the roudned off time is less than, set that this becomes the best time
            bestTime = roundTime;
            PlayerPrefs.SetFloat("BestTime"+i, bestTime);
            bestTimeText.text = "Best Time:" + bestTime;
        }else{
            bestTimeText.text = "Best Time:" + bestTime;
        }
    }

}
