/*
 * Checks the main menu, the level-one intro and the aiming controls, starting from a scene built
 * with the tutorial enabled so the click hints appear. Each test drives the scene with SceneTest's
 * text commands (click, wait, set, type, hover, leave) and then inspects named objects, the
 * GameManager and the printed sound lines.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu, the level intro, aiming.
public class StartTests : SceneTest
{
    /// <summary>
    /// Stores the tutorial flag as 1 before the scene is built.
    /// </summary>
    public StartTests() : base(tutorial: true) { }

    [Fact]
    public void StartGameOpensLevelOneWithItsIntro()
    {
        Transform camera = Camera.main.transform;
        Vector3 waypoint = Named<Waypoints>("Waypoints").transform.GetChild(1).position;
        // After one second the camera must be closer to the second waypoint and the menu must have
        // slid upward; after ten seconds in all, the menu is hidden.
        float before = Vector3.Distance(camera.position, waypoint);
        string printed = Run("click Start", "wait 1");

        // Level one shows Earth and the Moon with its Station but not Mars, bounds thrust to
        // 12..17, and keeps Launch off during the intro.
        Assert.Equal(1, Find<GameManager>().sceneIndex);
        Assert.True(Named<Attractor>("Moon").gameObject.activeSelf);
        Assert.True(Named<Attractor>("Earth").gameObject.activeSelf);
        Assert.True(Named<Attractor>("Moon").transform.Find("Station").gameObject.activeSelf);
        Assert.False(Named<Attractor>("Mars").gameObject.activeSelf);
        Assert.True(Named<Text>("Info1").gameObject.activeSelf);
        Assert.False(Named<Button>("Launch").interactable);
        Slider thrust = Named<Slider>("Thrust");
        Assert.Equal(12, thrust.minValue);
        Assert.Equal(17, thrust.maxValue);
        Assert.Contains("Sound: Radio", printed);
        Assert.Contains("Sound: Click", printed);
        Assert.True(Vector3.Distance(camera.position, waypoint) < before);
        Assert.True(((RectTransform)Named<Transform>("Menu")).anchoredPosition.y > 1);
        Run("wait 9");
        Assert.False(Named<Transform>("Menu").gameObject.activeSelf);
    }

    [Fact]
    public void OptionsSwapsTheMenuItemsForTheOptionListAndBack()
    {
        Run("click Options");
        Assert.True(Named<Transform>("OptionList").gameObject.activeSelf);
        Assert.False(Named<Transform>("MenuItems").gameObject.activeSelf);
        Run("click Back");
        Assert.True(Named<Transform>("MenuItems").gameObject.activeSelf);
        Assert.False(Named<Transform>("OptionList").gameObject.activeSelf);
    }

    [Fact]
    public void QuitPlaysClickAndEndsThePlayer()
    {
        string printed = Run("click Quit");
        Assert.Contains("Sound: Click", printed);
        // Once Quit has run, further commands are refused and Commands.Run returns false.
        Assert.False(Commands.Run("click Quit"));
    }

    [Fact]
    public void IntroHidesAfterFiveSecondsThenTheClickInfoFollowsEarthClicks()
    {
        // The intro text is still up at 4 seconds and gone by 6; the first Earth click swaps
        // ClickEarth for ClickAgain, and the second hides the hints, enables Launch and starts the
        // score timer.
        Run("click Start", "click Continue", "wait 4");
        Assert.True(Named<Text>("Info1").gameObject.activeSelf);
        Run("wait 2");
        Assert.False(Named<Text>("Info1").gameObject.activeSelf);
        Assert.True(Named<FocusOnPlanet>("Moon").focusAvailable);
        Assert.True(Named<Text>("ClickEarth").gameObject.activeInHierarchy);
        Run("click Earth");
        Assert.False(Named<Text>("ClickEarth").gameObject.activeInHierarchy);
        Assert.True(Named<Text>("ClickAgain").gameObject.activeInHierarchy);
        Run("click Earth");
        Assert.False(Named<Transform>("ClickInfo").gameObject.activeSelf);
        Assert.True(Named<Button>("Launch").interactable);
        Assert.True(ScoreBoard.Instance.RunTimer);
    }

    [Fact]
    public void AimFollowsTheSlidersAndClampsTypedValues()
    {
        // With the tutorial on, two Earth clicks are needed before the controls are free.
        Run("click Start", "click Continue", "wait 6", "click Earth", "click Earth");
        Run("set Thrust 17", "set Rotation 30");
        Assert.Equal("17", Named<InputField>("ThrustInput").text);
        Assert.Equal(1f, Named<Image>("ThrustMeter").fillAmount, 3);
        Assert.Equal("30", Named<InputField>("RotationInput").text);
        // A rotation of 30 shows as Euler z 330 on both the pointer and the rocket, a turn of -30
        // degrees; thrust 17 is the slider maximum, so the meter is full.
        Assert.Equal(330, Named<Image>("PointerArrow").transform.eulerAngles.z, 1);
        Assert.Equal(330, Find<Rocket>().transform.eulerAngles.z, 1);
        Assert.Equal(255, Find<Rocket>().GetComponentInChildren<LineRenderer>().GetPosition(1).y, 1);

        // Typed values are clamped to the slider ranges: 5 becomes the thrust minimum 12, and -100
        // becomes the rotation minimum -90, with the rotation field rewritten to match.
        Run("type ThrustInput 5", "type RotationInput -100");
        Assert.Equal(12, Named<Slider>("Thrust").value);
        Assert.Equal("-90", Named<InputField>("RotationInput").text);
        Assert.Equal(-90, Named<Slider>("Rotation").value);

        // An empty thrust entry and non-numeric rotation text must neither throw nor change the
        // values, and the thrust field is refilled with the current 12.
        string printed = Run("type ThrustInput", "type RotationInput abc");
        Assert.DoesNotContain("Exception", printed);
        Assert.Equal(12, Named<Slider>("Thrust").value);
        Assert.Equal("12", Named<InputField>("ThrustInput").text);
        Assert.Equal("-90", Named<InputField>("RotationInput").text);
    }

    [Fact]
    public void DirectionLineShowsWhileTheControlPanelIsHovered()
    {
        Run("click Start", "click Continue", "wait 6");
        LineRenderer line = Find<Rocket>().GetComponentInChildren<LineRenderer>();
        // The rocket's direction line is shown only while the pointer is over the control panel.
        Assert.False(line.enabled);
        Run("hover ControlPanel");
        Assert.True(line.enabled);
        Run("leave ControlPanel");
        Assert.False(line.enabled);
    }
}
