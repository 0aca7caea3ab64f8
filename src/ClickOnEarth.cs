/*
 * Shows the tutorial's click hint the first time this object's collider is clicked while the
 * script is enabled, and on later clicks hides that hint if it is showing; clicks landing on UI
 * are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickOnEarth : MonoBehaviour
{
    Tutorial tutorialPlayer;
    int click;

    void Start()
    {
        tutorialPlayer = FindObjectOfType<Tutorial>();
    }

    void Update()
    {
    }

    private void OnMouseDown()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        //prvi klik, prikazi tutorial
        if (click == 0 && this.enabled)
        {
            tutorialPlayer.ChangeClickInfo();
            click++;
            return;
        }
        else
        {
            if (tutorialPlayer.GetClickInfoState())
            {
                tutorialPlayer.HideClickInfo();
            }
        }
    }
}
