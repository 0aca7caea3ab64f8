/*
 * Tests the aids a player can use on a level: hint mode with its paid trajectory and field-line
 * hints, clicking a planet to focus the camera on it, the how-to and learn-more panels, and
 * reopening the level's intro. Each test starts a level and sends text commands through Run, using
 * Land to fly a known landing aim and reach the next level with XP in hand. Hints cost XP (20 for
 * the trajectory, 50 for field lines), and with too little XP the NeedMoreXP message shows
 * instead. The checks cover which buttons become usable, panel fades, camera position and whether
 * the level timer runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Hint mode, the trajectory and field-line hints, planet focus, the how-to and
// learn-more panels, the mission text.
public class HintTests : SceneTest
{
    // Flies the level's landing aim (player/Scene.cs), waits for the next level and its intro.
    void Land(int thrust, int rotation, int seconds)
    {
        // Worked case: from level 1, Land(14, -24, 14) lands on the Moon, waits for the summary
        // and level change, clicks Continue on level 2's intro and leaves the test on level 2 with
        // 25 XP.
        int level = Find<GameManager>().sceneIndex;
        Run("set Thrust " + thrust, "set Rotation " + rotation, "click Launch", "wait " + seconds, "click Continue", "wait 6");
        Assert.Equal(level + 1, Find<GameManager>().sceneIndex);
    }

    static bool Active(string name)
    {
        // Uses activeInHierarchy, so an object under a hidden parent counts as hidden.
        return Named<Transform>(name).gameObject.activeInHierarchy;
    }

    [Fact]
    public void HintsButtonEntersAndLeavesHintMode()
    {
        PlayLevel(1);
        SpriteRenderer fade = Named<SpriteRenderer>("FadePanel");
        // Hint mode makes the two hint buttons usable and locks Launch, Retry, the panels, the
        // mission text and the sliders, while the fade panel dims the scene above half opacity.
        Run("click Hints", "wait 2");
        Assert.True(Named<Button>("FieldLinesHint").interactable);
        Assert.True(Named<Button>("TrajectoryHint").interactable);
        foreach (string name in new[] { "Launch", "Retry", "HowTo", "LearnMore", "MissionText" })
        {
            Assert.False(Named<Button>(name).interactable);
        }
        Assert.False(Named<Slider>("Thrust").interactable);
        Assert.True(fade.color.a > 0.5f);
        // Planets cannot be focused in hint mode, so clicking one plays no transition.
        string printed = Run("click Moon");
        Assert.DoesNotContain("Sound: Transition", printed);
        Assert.False(Named<FocusOnPlanet>("Moon").focus);

        // Leaving hint mode undoes all of this within 3 s, letting the fade drop below 0.1
        // opacity.
        Run("click Hints", "wait 3");
        Assert.False(Named<Button>("FieldLinesHint").interactable);
        Assert.False(Named<Button>("TrajectoryHint").interactable);
        Assert.True(Named<Button>("Launch").interactable);
        Assert.True(Named<Slider>("Rotation").interactable);
        Assert.True(Named<FocusOnPlanet>("Moon").focusAvailable);
        Assert.True(fade.color.a < 0.1f);
    }

    [Fact]
    public void TrajectoryHintFliesTheProbeAlongTheAimForTwentyXP()
    {
        PlayLevel(1);
        PseudoRocket probe = Find<PseudoRocket>();
        // With 0 XP the trajectory hint only shows NeedMoreXP; it is still up 3 s after the click
        // and gone by 4 s, and the probe never appears.
        Run("click Hints", "wait 0.5", "click TrajectoryHint", "wait 2.5");
        Assert.True(Active("NeedMoreXP"));
        Assert.False(probe.gameObject.activeSelf);
        Run("wait 1");
        Assert.False(Active("NeedMoreXP"));
        Run("click Hints");

        Land(14, -24, 14);
        Assert.Equal(25, ScoreBoard.Instance.xp);
        Run("set Thrust 14", "set Rotation 3", "click Hints", "wait 0.5", "click TrajectoryHint", "wait 1");
        // On level 2 the trajectory hint takes 20 of the 25 XP.
        Assert.Equal(5, ScoreBoard.Instance.xp);
        Assert.True(probe._addThrust);
        Assert.False(Named<Button>("Hints").interactable);
        Rocket rocket = Find<Rocket>();
        // While the probe flies, the rocket stays kinematic and the Hints button is locked; within
        // 4 s the probe stops and turns kinematic, and the button is usable again.
        Assert.True(rocket.GetComponent<Rigidbody>().isKinematic);
        Run("wait 3");
        Assert.False(probe._addThrust);
        Assert.True(probe._rb.isKinematic);
        Assert.True(rocket.enabled);
        Assert.True(Named<Button>("Hints").interactable);
        TrailRenderer trail = probe.trail;
        // The probe's trail is copied into path here because the later aim change clears the
        // trail.
        Assert.True(trail.positionCount > 100);
        var path = new List<Vector3>();
        for (int i = 0; i < trail.positionCount; i++)
        {
            path.Add(trail.GetPosition(i));
        }

        // The aim changes only out of hint mode; a change clears the trail.
        Run("click Hints", "set Rotation 10");
        Assert.True(trail.positionCount <= 1);

        // The rocket launched with the same aim follows the predicted path.
        Run("set Rotation 3", "click Launch", "wait 1.5");
        Vector3 flying = rocket.transform.position;
        // The first check shows the rocket has left the start of the path; the second shows that
        // it lies within 0.5 of some predicted point.
        Assert.True(Vector3.Distance(flying, path[0]) > 10);
        Assert.Contains(path, point => Vector3.Distance(point, flying) < 0.5f);
    }

    [Fact]
    public void FieldLinesHintShowsTheLevelsMovingLinesForFiftyXP()
    {
        PlayLevel(1);
        Land(14, -24, 14);
        Run("click Hints", "wait 0.5", "click FieldLinesHint");
        // On level 2 with 25 XP the 50 XP field-lines hint is refused, the XP is kept and no lines
        // appear.
        Assert.True(Active("NeedMoreXP"));
        Assert.Equal(25, ScoreBoard.Instance.xp);
        Assert.False(Find<FLines>().gameObject.activeSelf);

        Run("wait 3", "click Hints");
        // Level 2's landing aim is thrust 14, rotation 3; landing it brings the XP to 50 and moves
        // on to level 3.
        Land(14, 3, 20);
        Assert.Equal(50, ScoreBoard.Instance.xp);
        Run("click Hints", "wait 0.5", "click FieldLinesHint", "wait 0.5");
        Assert.Equal(0, ScoreBoard.Instance.xp);
        string[] level3 = { "Earth", "Moon", "Mars", "Venus", "Sun", "Mercury" };
        var before = new List<Vector3>();
        foreach (string body in level3)
        {
            LineRenderer[] lines = Named<Attractor>(body).transform.Find("FLines").GetComponentsInChildren<LineRenderer>();
            // Each body in level 3 carries an FLines child with nine line renderers, each holding
            // more than two points.
            Assert.Equal(9, lines.Length);
            Assert.True(lines[0].positionCount > 2);
            before.Add(lines[0].GetPosition(1));
        }
        // Jupiter is not part of level 3, so its lines stay hidden.
        Assert.False(Named<Attractor>("Jupiter").transform.Find("FLines").gameObject.activeSelf);
        Run("wait 1");
        for (int i = 0; i < level3.Length; i++)
        {
            LineRenderer line = Named<Attractor>(level3[i]).transform.Find("FLines").GetComponentInChildren<LineRenderer>();
            // After one second the second point of each body's first line must have moved more
            // than 0.01, so the lines are animated, not drawn once.
            Assert.True(Vector3.Distance(before[i], line.GetPosition(1)) > 0.01f);
        }

        Run("click FieldLinesHint");
        // FindObjectsOfTypeAll also returns inactive objects, so every FLines in the scene is
        // checked to be hidden after the second click.
        foreach (FLines lines in Resources.FindObjectsOfTypeAll<FLines>())
        {
            Assert.False(lines.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ClickingAPlanetFocusesItUntilBackOrASecondClick()
    {
        PlayLevel(1);
        FocusOnPlanet moon = Named<FocusOnPlanet>("Moon");
        Text label = Named<Text>("Moon"), description = Named<Text>("MoonInfo"), earthLabel = Named<Text>("Earth");
        // The Back button is the first child of the Labels object.
        GameObject back = Named<Labels>("Labels").transform.GetChild(0).gameObject;
        Transform camera = Camera.main.transform;
        // The camera's resting place on level 1 is the second waypoint; Back must return the
        // camera there.
        Vector3 waypoint = Named<Waypoints>("Waypoints").transform.GetChild(1).position;

        string printed = Run("hover Moon", "click Moon", "wait 6");
        Assert.Contains("Sound: Transition", printed);
        Assert.True(moon.focus);
        // Six seconds after the click the camera is within 0.5 of the Moon's focal point, the
        // Moon's name and description are shown and the level timer is paused.
        Assert.True(Vector3.Distance(camera.position, moon.transform.Find("CamFocalPoint").position) < 0.5f);
        Assert.True(label.color.a > 0.7f);
        Assert.True(description.color.a > 0.5f);
        Assert.True(back.activeSelf);
        Assert.False(ScoreBoard.Instance.RunTimer);
        Assert.True(Named<FocusOnPlanet>("Earth").otherIsLocked);
        // With the Moon focused, Earth is locked, so hovering and clicking it neither starts a
        // transition nor fades in its label.
        printed = Run("hover Earth", "click Earth", "wait 1");
        Assert.DoesNotContain("Sound: Transition", printed);
        Assert.False(Named<FocusOnPlanet>("Earth").focus);
        Assert.True(earthLabel.color.a < 0.01f);

        Run("click Back", "wait 6");
        Assert.False(moon.focus);
        Assert.False(back.activeSelf);
        Assert.True(ScoreBoard.Instance.RunTimer);
        Assert.False(Named<FocusOnPlanet>("Earth").otherIsLocked);
        Assert.True(label.color.a < 0.02f);
        Assert.False(description.gameObject.activeSelf);
        Assert.True(Vector3.Distance(camera.position, waypoint) < 0.1f);

        // A second click on the focused Moon leaves the focus, like Back, and the timer runs
        // again.
        Run("hover Moon", "click Moon", "wait 1", "click Moon", "wait 1");
        Assert.False(moon.focus);
        Assert.False(back.activeSelf);
        Assert.True(ScoreBoard.Instance.RunTimer);

        // Hovering alone fades the label in above 0.7 within 5 s, and leaving fades it out within
        // 6 s.
        Run("leave Moon", "hover Earth", "wait 5");
        Assert.True(earthLabel.color.a > 0.7f);
        Run("leave Earth", "wait 6");
        Assert.True(earthLabel.color.a < 0.02f);
    }

    [Fact]
    public void HowToAndLearnMoreSlideUpOverTheFadeAndBack()
    {
        PlayLevel(1);
        SpriteRenderer fade = Named<SpriteRenderer>("FadePanel");
        RectTransform howTo = (RectTransform)Named<Transform>("HowToContainer");
        Image frames = Named<Image>("HowToAnim");
        Run("click HowTo", "wait 3");
        Assert.True(howTo.gameObject.activeSelf);
        // The panel slides up until its anchored height is above -0.1, while the fade panel, at
        // sorting order 20, dims the scene behind it and the timer is paused.
        Assert.True(howTo.anchoredPosition.y > -0.1f);
        Assert.True(fade.color.a > 0.5f);
        Assert.Equal(20, fade.sortingOrder);
        Assert.False(ScoreBoard.Instance.RunTimer);
        Sprite frame = frames.sprite;
        Run("wait 0.5");
        Assert.NotNull(frame);
        // The how-to animation swaps its sprite within half a second.
        Assert.NotEqual(frame, frames.sprite);

        // Closing may take up to 13 s before the panel is hidden and the fade is nearly clear.
        Run("click CloseHowTo", "wait 13");
        Assert.False(howTo.gameObject.activeSelf);
        Assert.True(ScoreBoard.Instance.RunTimer);
        Assert.True(fade.color.a < 0.05f);

        RectTransform learnMore = (RectTransform)Named<Transform>("LearnMoreContainer");
        Run("click LearnMore", "wait 3");
        Assert.True(learnMore.anchoredPosition.y > -0.1f);
        Assert.True(fade.color.a > 0.5f);
        Assert.False(ScoreBoard.Instance.RunTimer);
        Run("click CloseLearnMore", "wait 13");
        Assert.False(learnMore.gameObject.activeSelf);
        Assert.True(ScoreBoard.Instance.RunTimer);
    }

    [Fact]
    public void MissionTextShowsTheLevelsIntroAgain()
    {
        PlayLevel(2);
        Run("click MissionText", "wait 1");
        // Only the current level's intro reopens; until Continue and its 6 s wait, the timer stays
        // paused and Launch locked.
        Assert.True(Active("Info2"));
        Assert.False(Active("Info1"));
        Assert.False(ScoreBoard.Instance.RunTimer);
        Assert.False(Named<Button>("Launch").interactable);
        Run("click Continue", "wait 6");
        Assert.False(Active("Info2"));
        Assert.True(ScoreBoard.Instance.RunTimer);
        Assert.True(Named<Button>("Launch").interactable);
    }
}
