using UnityEngine;


/// This script detects some a rocket will hit its collider and then to teleport the rocket to
/// the sister wornhole on the other side.
/// Ultimately, it allows the user to find patience with the scie fi theme of the application

public class Wornhole : MonoBehaviour
{
    // used to access the game manager to apprises it of the wornholes use
    private GameManager gameManager;
    private void Start() {
        gameManager = FindObjectOfType<GameManager>();
    }
    /// <summary>
    /// 3D trigger callback; any collider without a Rocket component is ignored.
    /// </summary>
    public void OnTriggerEnter(Collider other) {

        //check if the thing close to the wornhole is the rocket
        Rocket rocket = other.GetComponent<Rocket>();

        if(rocket == null){
            return;
        }

        // hode the rocket
        rocket.gameObject.SetActive(false);
        // The rocket is deactivated first, so its collider raises no further trigger events during
        // the move.
        gameManager.UpdateRocketPos(); // update the pos of the rocket to the next sister wornhole

        // Runs after the position update, so the next level is loaded with the rocket already
        // moved.
        gameManager.LoadNextLevel(); // load the next level from the game manager since teh rocket has now been teleported
    }
}
