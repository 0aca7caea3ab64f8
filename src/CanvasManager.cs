/*
 * Drives the game's screen-space UI: slides a menu panel and a bottom control panel in and out,
 * keeps the thrust and rotation sliders in step with their input fields, a fill meter, a rotation
 * arrow and the rocket's direction line, and switches which buttons can be pressed. Awake caches
 * the control panel and looks up sliders and buttons. Start forces a canvas layout, measures the
 * menu and places both panels and the hints container at their starting positions. Each Update
 * eases the panels and hints container toward targets chosen by the public showMenu,
 * showControlPanel and showHint flags, and pulses the retry button while highlightRetryButton is
 * set. Other scripts reach it through Instance or by scene lookup and call its public methods to
 * change this state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; a later copy destroys its own GameObject.
    /// </summary>
    private static CanvasManager _instance;
    /// <summary>
    /// Shared factor for every slide here: each frame a panel covers Time.deltaTime * 3 of its
    /// remaining distance, about 5% at 60 fps, so motion eases out.
    /// </summary>
    private float menuTransitionSpeed = 3f;
    public bool showMenu = true;            //pokazivanje UI
    public bool showControlPanel = true;             //pokazivanje kontrola donjeg lijevog kuta

    private RectTransform menu;
    /// <summary>
    /// Hidden menu position, one menu height above its anchor; menuPosDown is the shown position at
    /// the anchor itself.
    /// </summary>
    private Vector2 menuPosUp;
    private Vector2 menuPosDown;
    private float screenHeight;
    public GameObject menuItems;
    public GameObject optionList;

    private RectTransform controlPanel;
    /// <summary>
    /// Shown and hidden anchored positions of the control panel; the hidden one is offset down by
    /// the menu's height, not the panel's own.
    /// </summary>
    private Vector2 controlPosUp;
    private Vector2 controlPosDown;
    public Slider Thrust;
    private InputField _thrustText;
    private Image _thrustMeter;
    public Slider Rotation;
    private InputField _rotationValueText;
    private RectTransform _rotationArrow;
    private Button launch;
    private Button retry;
    private Button howTo;
    private Button learnMore;
    private Button missionText;

    /// <summary>
    /// Overwritten in Awake with the rocket's child LineRenderer; SetTextFromSlider stretches its
    /// second point with thrust.
    /// </summary>
    [SerializeField]
    private LineRenderer directionLine;

    #region RetryHighlight
    /// <summary>
    /// While true, Update pulses the retry image toward red; TurnOffRetryHighlight clears it and
    /// restores retryBtnDefaultColor.
    /// </summary>
    public bool highlightRetryButton;
    private Color retryBtnDefaultColor;
    private Image retryImg;
    #endregion

    #region Hint
    private Button hint;
    private Hint hintManager;
    public bool showHint;
    public Button[] hintButtons;
    public Transform hintsContainer;
    public RectTransform hintsContainerRect;
    /// <summary>
    /// World position captured in Start before the container is moved to menuPosUp.
    /// </summary>
    public Vector3 hintsContainerOrigin;
    #endregion

    [SerializeField]
    private float lineRenderDistance = 15f;
    /// <summary>
    /// Bounds for the fill meter and for clamping typed thrust; SetValuesForControls replaces them
    /// per level and copies them onto the slider.
    /// </summary>
    public float minThrust = 5f, maxThrust = 30f;

    #region Instance
    public static CanvasManager Instance
    {
        get { return _instance; }
    }
    #endregion

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }

        screenHeight = Screen.height;
        // Child 0 of this canvas must be the control panel; SetControlVars finds buttons under it,
        // so it has to be assigned first.
        controlPanel = transform.GetChild(0).GetComponent<RectTransform>();

        SetControlVars();

        // Needs a Rocket in the scene with a LineRenderer on it or on a child.
        directionLine = FindObjectOfType<Rocket>().GetComponentInChildren<LineRenderer>();
    }

    private void SetControlVars()
    {
        // Searches the active Sliders in the scene by GameObject name; if none is called Thrust or
        // Rotation, that field keeps its Inspector value and the lookups below depend on it.
        Slider[] sliders = FindObjectsOfType<Slider>();
        foreach (Slider item in sliders)
        {
            if (item.name == "Thrust")
            {
                Thrust = item;
            }
            else if (item.name == "Rotation")
            {
                Rotation = item;
            }
        }

        _thrustText = Thrust.gameObject.GetComponentInChildren<InputField>();
        _thrustText.text = Thrust.value.ToString();
        _thrustMeter = Thrust.transform.Find("ThrustMeter").GetComponent<Image>();
        // Maps thrust linearly onto 0..1: with min 5, max 30 and value 17.5, (12.5 * 100 / 25) /
        // 100 gives 0.5.
        _thrustMeter.fillAmount = ((Thrust.value - minThrust) * 100 / (maxThrust - minThrust))/100;

        _rotationValueText = Rotation.gameObject.GetComponentInChildren<InputField>();
        _rotationValueText.text = Rotation.value.ToString();
        _rotationArrow = Rotation.transform.Find("RotationPointer").GetChild(0).GetComponent<RectTransform>();
        // Z is the negated slider value, so a rotation of 30 sets the arrow's z angle to -30
        // (stored as 330).
        _rotationArrow.eulerAngles = new Vector3(_rotationArrow.eulerAngles.x, _rotationArrow.eulerAngles.y, -Rotation.value);

        // These children must exist under the control panel, or Find returns null and GetComponent
        // throws.
        launch = controlPanel.Find("Launch").GetComponent<Button>();
        retry = controlPanel.Find("Retry").GetComponent<Button>();
        howTo = controlPanel.Find("HowTo").GetComponent<Button>();
        learnMore = controlPanel.Find("LearnMore").GetComponent<Button>();
        missionText = controlPanel.Find("MissionText").GetComponent<Button>();
        // Captured before any highlight runs, so this is the color TurnOffRetryHighlight restores.
        retryBtnDefaultColor = retry.GetComponent<Image>().color;
        retryImg = retry.GetComponent<Image>();
    }

    private void Start()
    {
        Canvas.ForceUpdateCanvases();               //[HACK] nakon Awake za ispravni prikaz na dvije rezolucije

        // SetMenuPos must run first: it assigns menu and reads its height, which SetControlPos
        // also uses and which the forced update above brings up to date.
        SetMenuPos();
        SetControlPos();

        // MenuItems and OptionList are found under the menu, which SetMenuPos took as child 1 of
        // this canvas; the option list starts hidden.
        menuItems = menu.transform.Find("MenuItems").gameObject;
        optionList = menu.transform.Find("OptionList").gameObject;

        optionList.SetActive(false);

        hintManager = FindObjectOfType<Hint>();
        hint = transform.GetChild(0).Find("Hints").GetComponent<Button>();

        // Fills hintButtons in child order, one slot per direct child of hintsContainer.
        int i = 0;
        hintsContainer = transform.Find("hintsContainer");
        hintsContainerOrigin = hintsContainer.position;
        hintButtons = new Button[hintsContainer.childCount];
        foreach (Transform item in hintsContainer)
        {
            hintButtons[i] = item.GetComponent<Button>();
            i++;
        }
        hintsContainerRect = hintsContainer.GetComponent<RectTransform>();
        // Starts the container at the menu's hidden position; Update then eases it toward one of
        // two targets.
        hintsContainerRect.anchoredPosition = menuPosUp;
    }

    private void SetMenuPos()
    {
        menu = transform.GetChild(1).GetComponent<RectTransform>();

        menuPosUp = new Vector2(0, menu.rect.height);
        menuPosDown = Vector2.zero;
        menu.anchoredPosition = menuPosUp;
    }

    private void SetControlPos()
    {
        controlPosUp = Vector2.zero;
        controlPosDown = new Vector2(0, -menu.rect.height);

        controlPanel.anchoredPosition = controlPosDown;
    }

    private void Update()
    {
        CheckForTransition();

        if (highlightRetryButton)
        {
            // PingPong(Time.time * 2, 1) runs from 0 to 1 and back once a second, so the image
            // swings between its default color and full red.
            retryImg.color = Color.Lerp(retryBtnDefaultColor, Color.red, Mathf.PingPong(Time.time * 2, 1));
        }

        if (showHint)
        {
            // Shown target is 50 units above menuPosDown, hidden target 50 below menuPosUp: with a
            // 400-high menu these are (0, 50) and (0, 350). Unity's Vector2 comparison is
            // approximate, so easing stops once the container is very close.
            if (hintsContainerRect.anchoredPosition != menuPosDown + Vector2.up * 50f)
            {
                hintsContainerRect.anchoredPosition = Vector3.Lerp(hintsContainerRect.anchoredPosition, 
                    menuPosDown + Vector2.up * 50f, 
                    Time.deltaTime * menuTransitionSpeed);
            }
        }
        else
        {
            if (hintsContainerRect.anchoredPosition != menuPosUp - Vector2.up * 50f)
            {
                hintsContainerRect.anchoredPosition = Vector3.Lerp(hintsContainerRect.anchoredPosition, 
                    menuPosUp - Vector2.up * 50f, 
                    Time.deltaTime * menuTransitionSpeed);
            }
        }
    }

    /// <summary>
    /// With showMenu set, the menu is activated and eased to menuPosDown, and the control panel is
    /// eased down only while showControlPanel is false, otherwise deactivated at once. With
    /// showMenu clear, the menu eases to menuPosUp and is deactivated on arrival, while the control
    /// panel is activated and eased up if showControlPanel is set. The final step eases the panel
    /// down whenever showControlPanel is false, whatever the menu state.
    /// </summary>
    private void CheckForTransition()
    {
        if (showMenu)
        {
            menu.gameObject.SetActive(true);
            if (menu.anchoredPosition != menuPosDown)
            {
                menu.anchoredPosition = Vector3.Lerp(menu.anchoredPosition, menuPosDown, Time.deltaTime * menuTransitionSpeed);
            }

            if (controlPanel.anchoredPosition != controlPosDown && !showControlPanel)
            {
                controlPanel.anchoredPosition = Vector3.Lerp(controlPanel.anchoredPosition, controlPosDown, Time.deltaTime * menuTransitionSpeed);
            }
            else
            {
                controlPanel.gameObject.SetActive(false);
            }

        }
        else
        {
            if (menu.anchoredPosition != menuPosUp)
            {
                menu.anchoredPosition = Vector3.Lerp(menu.anchoredPosition, menuPosUp, Time.deltaTime * menuTransitionSpeed);
            }
            else
            {
                menu.gameObject.SetActive(false);
            }

            controlPanel.gameObject.SetActive(true);
            if (controlPanel.anchoredPosition != controlPosUp && showControlPanel)
            {
                controlPanel.anchoredPosition = Vector3.Lerp(controlPanel.anchoredPosition, controlPosUp, Time.deltaTime * menuTransitionSpeed);
            }
        }

        if (!showControlPanel)
        {
            controlPanel.anchoredPosition = Vector3.Lerp(controlPanel.anchoredPosition, controlPosDown, Time.deltaTime * menuTransitionSpeed);
        }
    }

    /// <summary>
    /// Control 0 handles thrust and 1 handles rotation; other values do nothing. The text, the
    /// meter or arrow, and the trajectory reset change only when the shown text differs from the
    /// slider value.
    /// </summary>
    public void SetTextFromSlider(int control)
    {
        switch (control)
        {
            case 0:
                if (_thrustText.text != Thrust.value.ToString())
                {
                    _thrustText.text = Thrust.value.ToString();
                    _thrustMeter.fillAmount = ((Thrust.value - minThrust) * 100 / (maxThrust - minThrust))/100;
                    hintManager.ResetTrajectory();
                }
                // Runs on every thrust call, even when the text did not change: thrust 10 with
                // lineRenderDistance 15 puts the end point at (0, 150, 0).
                directionLine.SetPosition(1, new Vector3(0, Thrust.value * lineRenderDistance, 0));
                break;
            case 1:
                if (_rotationValueText.text != Rotation.value.ToString())
                {
                    _rotationValueText.text = Rotation.value.ToString();
                    _rotationArrow.eulerAngles = new Vector3(_rotationArrow.eulerAngles.x, _rotationArrow.eulerAngles.y, -Rotation.value);
                    hintManager.ResetTrajectory();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called from input-field events; empty or non-numeric text gives the slider's value back.
    /// </summary>
    public void SetSliderValueFromText(int control)
    {
        switch (control)
        {
            case 0:
                // Bad text is swapped for the slider value first, so the float.Parse calls below
                // always get a number.
                if (!float.TryParse(_thrustText.text, out _))
                {
                    _thrustText.text = Thrust.value.ToString();
                }
                if (Thrust.value != float.Parse(_thrustText.text))
                {
                    // Out-of-range text is rewritten to the bound before it is applied: typing 45
                    // with maxThrust 30 leaves "30" in the field, the slider at 30 and the meter
                    // full.
                    if (float.Parse(_thrustText.text) < minThrust)
                    {
                        _thrustText.text = minThrust.ToString();
                    }
                    else if (float.Parse(_thrustText.text) > maxThrust)
                    {
                        _thrustText.text = maxThrust.ToString();
                    }
                    Thrust.value = float.Parse(_thrustText.text);
                    _thrustMeter.fillAmount = ((Thrust.value - minThrust) * 100 / (maxThrust - minThrust))/100;
                    hintManager.ResetTrajectory();
                }
                break;
            case 1:
                if (!float.TryParse(_rotationValueText.text, out _))
                {
                    _rotationValueText.text = Rotation.value.ToString();
                }
                if (Rotation.value != float.Parse(_rotationValueText.text))
                {
                    // Rotation text is clamped to -90..90 here, separately from the slider's own
                    // limits.
                    if (float.Parse(_rotationValueText.text) < -90)
                    {
                        _rotationValueText.text = "-90";
                    }
                    else if (float.Parse(_rotationValueText.text) > 90)
                    {
                        _rotationValueText.text = "90";
                    }
                    Rotation.value = float.Parse(_rotationValueText.text);
                    _rotationArrow.eulerAngles = new Vector3(_rotationArrow.eulerAngles.x, _rotationArrow.eulerAngles.y, -Rotation.value);
                    hintManager.ResetTrajectory();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The launch button and both sliders follow the first flag; retry follows the second.
    /// </summary>
    public void LaunchInteractive(bool valueForLaunch, bool valueForRetry)
    {
        launch.interactable = valueForLaunch;
        Thrust.interactable = valueForLaunch;
        Rotation.interactable = valueForLaunch;

        retry.interactable = valueForRetry;
    }

    /// <summary>
    /// Unlike ToggleButtonsOnHints, this includes the hint button and leaves launch, retry and the
    /// sliders alone.
    /// </summary>
    public void ToggleOtherButtons(bool value)
    {
        howTo.interactable = value;
        learnMore.interactable = value;
        missionText.interactable = value;
        hint.interactable = value;
    }

    /// <summary>
    /// Leaves the hint button as it is while switching the other buttons and both sliders.
    /// </summary>
    public void ToggleButtonsOnHints(bool value)
    {
        howTo.interactable = value;
        learnMore.interactable = value;
        missionText.interactable = value;

        launch.interactable = value;
        retry.interactable = value;
        Thrust.interactable = value;
        Rotation.interactable = value;
    }

    public RectTransform GetControlPanel()
    {
        return controlPanel;
    }

    /// <summary>
    /// The color is reset even if the highlight was already off.
    /// </summary>
    public void TurnOffRetryHighlight()
    {
        if (highlightRetryButton)
        {
            highlightRetryButton = false;
        }

        retryImg.color = retryBtnDefaultColor;
    }

    public void SetValuesForControls(float minValue, float maxValue)           //postavljanje vrijednosti prema levelu
    {
        minThrust = minValue;
        maxThrust = maxValue;

        // Max is set before min on the slider; Slider keeps its value inside whatever range
        // results.
        Thrust.maxValue = maxThrust;
        Thrust.minValue = minValue;

        // Random.Range with ints excludes the upper bound, so the start value is minThrust plus 1,
        // 2, 3 or 4.
        Thrust.value = minThrust + Random.Range(1, 5);
    }
}
