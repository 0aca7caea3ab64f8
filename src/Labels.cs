/*
 * Fades planet info labels in and out. Start collects each child's first-child Text into labels at
 * alpha 0. SetLabel selects one label by name and caches its separator Image, info Text, parent
 * description and matching FocusOnPlanet. Callers then set lerp and lerpDirection, and Update
 * steps the fade each frame until a threshold clears lerp.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Labels : MonoBehaviour
{
    
    ScoreBoard scoreBoard;
    AudioManager audioManager;

    [SerializeField]
    float fadeSpeed = 1.0f;

    [SerializeField]
    Button backBtn;

    public List<FocusOnPlanet> focalPoints;
    FocusOnPlanet currectPlanetOnFocus;

    Tutorial tutorialPlayer;

    private void Start()
    {
        audioManager = AudioManager.Instance;
        scoreBoard = ScoreBoard.Instance;
        focalPoints = FindObjectOfType<PlanetsController>().GetFocalPoints();
        tutorialPlayer = FindObjectOfType<Tutorial>();

        backBtn = GetComponentInChildren<Button>();
        backBtn.gameObject.SetActive(false);

       
        // Each child must have at least one child, or GetChild(0) throws. Children whose first
        // child has no Text are skipped.
        foreach (Transform child in transform)
        {
          Text label = child.GetChild(0).GetComponent<Text>();
            if(label)
            {
                labels.Add(label);
                label.color = new Color(label.color.r, label.color.g, label.color.b, 0.0f);

            }
        }
        
    }


    /// <summary>
    /// Unity serializes this public list, so it exists before Start appends to it, and found labels
    /// go after any set in the Inspector.
    /// </summary>
    public List<Text> labels;
    Text labelToLerp;

    Text desc;
    Image sepToLerp;
    Text infoToLerp;    
    

    public bool lerp;
    public bool lerpDirection;

    void Update()
    {
        if(lerp)
        {
            LerpLabel(labelToLerp, lerpDirection);
        }
    }
    
    public void SetLabel(string name)
    {
        // Find returns null when no label has this name, and the next line would then throw, so
        // the name must match a label object.
        labelToLerp = labels.Find(obj => obj.name == name);

        sepToLerp = labelToLerp.transform.GetComponentInChildren<Image>();
        infoToLerp = labelToLerp.transform.GetChild(1).GetComponent<Text>();
        desc = labelToLerp.transform.parent.GetComponent<Text>();
        
        currectPlanetOnFocus = focalPoints.Find(obj => obj.name == name);

       
    }


    /// <summary>
    /// Mathf.Lerp with a factor of deltaTime × fadeSpeed never lands exactly on its target, hence
    /// the 0.79 and 0.01 stop thresholds. At 60 fps with speed 1, each frame closes about 1.7% of
    /// the gap, so fading from 0.8 to below 0.01 takes about 260 frames, or roughly 4.4 s.
    /// </summary>
    void LerpLabel(Text t, bool positive)
    {
        if(t == null)
        {
            return;
        }     

        t.transform.parent.gameObject.SetActive(true);
        if(!positive) //reverse case
        {
            FadeOutOthers(t);
            FadeOut(t);
           
            if (t.color.a < 0.01f)
            {
                lerp = false;

                // The planet's focus lock is released only once the fade-out is complete.
                currectPlanetOnFocus.lockLerp = false;

                t.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            
            FadeOutOthers(t);
            FadeIn(t);

            if(t.color.a > 0.79f)
            {
                lerp = false;
            }

        }
        
        
    }
    void FadeIn(Text t)
    {
        t.color = new Color(t.color.r , t.color.g , t.color.b , Mathf.Lerp(t.color.a, 0.8f , Time.deltaTime * fadeSpeed));
        sepToLerp.color = new Color(sepToLerp.color.r, sepToLerp.color.g, sepToLerp.color.b, Mathf.Lerp(sepToLerp.color.a, 0.8f, Time.deltaTime * fadeSpeed));
        infoToLerp.color = new Color(infoToLerp.color.r, infoToLerp.color.g, infoToLerp.color.b, Mathf.Lerp(infoToLerp.color.a, 0.8f, Time.deltaTime * fadeSpeed));
       
        // The description fades in only while the planet is locked, at three times the speed and
        // toward 0.7.
        if (currectPlanetOnFocus.lockLerp)
        {
            desc.color = new Color(desc.color.r, desc.color.g, desc.color.b, Mathf.Lerp(desc.color.a, 0.7f, Time.deltaTime * fadeSpeed * 3));
        }
    }

    void FadeOut(Text t)
    {
        t.color = new Color(t.color.r, t.color.g, t.color.b, Mathf.Lerp(t.color.a, 0f, Time.deltaTime * fadeSpeed));
        sepToLerp.color = new Color(sepToLerp.color.r, sepToLerp.color.g, sepToLerp.color.b, Mathf.Lerp(sepToLerp.color.a, 0f, Time.deltaTime * fadeSpeed));
        infoToLerp.color = new Color(infoToLerp.color.r, infoToLerp.color.g, infoToLerp.color.b, Mathf.Lerp(infoToLerp.color.a, 0f, Time.deltaTime * fadeSpeed));

        if (!currectPlanetOnFocus.lockLerp)
        {
            desc.color = new Color(desc.color.r, desc.color.g, desc.color.b, Mathf.Lerp(desc.color.a, 0f, Time.deltaTime * fadeSpeed * 3));
        }
    }

    /// <summary>
    /// Fades every other active label toward 0, and deactivates the parent of any label already
    /// below 0.01 alpha.
    /// </summary>
    void FadeOutOthers(Text t)
    {
        foreach (Text label in labels)
        {
            if (label.gameObject.activeSelf && label.name != t.name)
            {
                if (label.color.a > 0.01f)
                {
                    label.color = new Color(label.color.r, label.color.g, label.color.b, Mathf.Lerp(label.color.a, 0f, Time.deltaTime * fadeSpeed));
                    label.transform.GetComponentInChildren<Image>().color = new Color(label.color.r, label.color.g, label.color.b, Mathf.Lerp(label.color.a, 0f, Time.deltaTime * fadeSpeed));
                    label.transform.GetChild(1).GetComponent<Text>().color = new Color(label.color.r, label.color.g, label.color.b, Mathf.Lerp(label.color.a, 0f, Time.deltaTime * fadeSpeed));
                    label.transform.parent.GetComponent<Text>().color = new Color(label.color.r, label.color.g, label.color.b, 0);
                }
            }

            if(label.color.a < 0.01f)
            {
                label.transform.parent.gameObject.SetActive(false);
            }
        }
    }

       
    

    public void ShowBackButton(bool value)
    {
        backBtn.gameObject.SetActive(value);
    }
    /// <summary>
    /// Each locked planet gets OnMouseDownDuplicate and then OnMouseExit, which releases the focus.
    /// The score timer then resumes.
    /// </summary>
    public void LoseFocus()
    {
        audioManager.Play("Click");

        foreach(FocusOnPlanet fop in FindObjectsOfType<FocusOnPlanet>())
        {
            if(fop.lockLerp == true)
            {
                fop.OnMouseDownDuplicate();
                fop.OnMouseExit();
            }
        }

        if (tutorialPlayer.GetClickInfoState())
        {
            tutorialPlayer.HideClickInfo();
        }

        scoreBoard.RunTimer = true;
    }
}
