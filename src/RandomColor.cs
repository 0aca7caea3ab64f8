using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RandomColor : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public Color[] colors;
    [Range(0, 100)]
    public int invisibleProbability = 30;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        Generate();
    }
    /// <summary>
    /// Update color with random from preselecter collection. Also this can be Invisible based on probability.
    /// </summary>
    public void Generate(){
        // Random.Range(0, 100) on ints returns 0 to 99, so 30 gives a 30% chance of being hidden.
        if (invisibleProbability > 0){
            if (Random.Range(0, 100) < invisibleProbability){
                spriteRenderer.color = Color.clear;
                return;
            }
        }
        // With an empty array this returns 0, and the length check then leaves the color
        // unchanged.
        int colorIndex = Random.Range(0, colors.Length);
        if (colors.Length > 0){
            spriteRenderer.color = colors[colorIndex];
        }
    }
    void Update()
    {
        
    }
}
