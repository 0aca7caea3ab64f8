/*
 * Cycles a UI Image through its frames, choosing the frame from elapsed time times
 * framesPerSecond, modulo the frame count.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToAnim : MonoBehaviour
{
    [SerializeField]
    private Sprite[] frames;
    [SerializeField]
    private int framesPerSecond = 2;

    Image thisImage;

    private void Start()
    {
        thisImage = GetComponent<Image>();

    }

    private void Update()
    {
        int index = (int)((Time.time * framesPerSecond) % frames.Length);

        thisImage.sprite = frames[index];
    }
}
