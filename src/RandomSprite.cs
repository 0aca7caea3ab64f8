using UnityEngine;
/// <summary>
/// Randomize sprite over collection.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class RandomSprite : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public Sprite[] sprites;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        Generate();
    }
    /// <summary>
    /// Update the sprite renderer with a sprite selected from the collection.
    /// </summary>
    public void Generate(){
        // An empty array leaves the current sprite in place. The integer Range excludes
        // sprites.Length, so the index stays valid.
        if (sprites.Length > 0){
            spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
