/*
 * Keeps its sprite hidden until any collider enters the trigger. Then the sprite shows, and if the
 * collider carries a Rocket, the rocket is deactivated and the GameManager respawns.
 */
using UnityEngine;

public class BlackHole : MonoBehaviour
{
    GameManager gameManager;
    SpriteRenderer sprite;
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        sprite = GetComponent<SpriteRenderer>();
        sprite.enabled = false;
    }

    void Update()
    {
        
    }
    public void OnTriggerEnter(Collider other)
    {
        sprite.enabled = true;
        Rocket rocket = other.GetComponent<Rocket>();
        if (rocket == null)
            return;
        rocket.gameObject.SetActive(false);
        gameManager.ReSpawn();
    }
}
