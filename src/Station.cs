using UnityEngine;

// this class triggers the animation on the station
// It also notifies the gamemanager that the level mission has been completed
public class Station : MonoBehaviour
{
    private GameManager gameManager;
    public SpriteRenderer sprite;
    private bool done;
    // XP earned by each landing; the hints cost 20 and 50.
    [SerializeField] private float xpReward = 25f;
    /// <summary>
    /// Only RocketHasLanded sets this to true in this class.
    /// </summary>
    public bool rocketLanded{
        get{
            return done;
        }
        set{
            done = value;
            
        }
    }

    private void Awake() {
        gameManager = FindObjectOfType<GameManager>();
        sprite = GetComponent<SpriteRenderer>();
    }

    private void Start() {
        
    }

    
    /// <summary>
    /// This is the 3D physics callback, so it fires only for 3D colliders set as triggers, not for
    /// 2D ones.
    /// </summary>
    public void OnTriggerEnter(Collider other) {
        // if the rocket has come into contact with the diamond outlined station, it has led and completed the mission
        if(other.GetComponent<Rocket>()!=null){
            RocketHasLanded();
        }
    }

    // stop animation, colour change and notify game manager
    private void RocketHasLanded(){
        // Nothing here checks done first, so every new entry by the rocket calls
        // CheckIfLevelCompleted again.
        done =  true;
        sprite.color = Color.green;
        ScoreBoard.Instance.SetXP(xpReward);
        gameManager.CheckIfLevelCompleted();
    }
}
