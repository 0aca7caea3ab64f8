/*
 * Drives the built scene through text commands given to Run (set a slider, click a button, wait
 * some seconds or one frame) and checks component state, PlayerPrefs and what the commands
 * printed, such as sound cues. Most tests start a level with PlayLevel, launch with Launch and
 * step frame by frame with FlyUntil until the rocket lands, disappears or the level changes.
 * Paired waits pin each delayed event from both sides: a level change that has not happened after
 * 9.8 s but has after a further 0.3 s must fall between those two times.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Launch, landing, retry, the black hole, the wormhole, the last level,
// skipping, the score board. Aims from player/Scene.cs's top comment.
public class FlightTests : SceneTest
{
    /// <summary>
    /// Looked up on every use, so it always gives the rocket the scene holds at that moment.
    /// </summary>
    GameObject Rocket { get { return Find<Rocket>().gameObject; } }

    /// <summary>
    /// Sets the Thrust slider to the launch speed and the Rotation slider to the aim, then clicks
    /// Launch, returning all three commands' output; a rotation of -24 gives the aim Euler(0, 0,
    /// 24) * up, so the aim angle is the slider value with its sign flipped.
    /// </summary>
    string Launch(float thrust, float rotation)
    {
        return Run("set Thrust " + thrust, "set Rotation " + rotation, "click Launch");
    }

    // One frame at a time until done (at most that many seconds); what the frames printed.
    string FlyUntil(Func<bool> done, float seconds = 15)
    {
        string printed = "";
        // With the default 15 seconds this allows 900 single-frame waits; done is tested before
        // every frame, so nothing runs if it already holds.
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            printed += Run("wait 0");
        }
        // Fails the test if the condition never held within the limit; done runs once more here,
        // so a done that throws gets one more chance to throw.
        Assert.True(done());
        return printed;
    }

    /// <summary>
    /// Parked on pad N means active, kinematic and exactly at the transform named PadN; in these
    /// tests each level's pad has the index one below the level number.
    /// </summary>
    bool OnPad(int pad)
    {
        return Rocket.activeSelf && Rocket.GetComponent<Rigidbody>().isKinematic
            && Rocket.transform.position == Named<Transform>("Pad" + pad).position;
    }

    static float Angle(Vector3 a, Vector3 b)
    {
        // Angle in degrees from the arccosine of the dot product of the two unit vectors;
        // perpendicular vectors give 90 and parallel ones give 0.
        return (float)(Math.Acos(Vector3.Dot(a.normalized, b.normalized)) * 180 / Math.PI);
    }

    [Fact]
    public void LaunchSendsTheRocketAlongItsAimBentByThePlanets()
    {
        PlayLevel(1);
        string printed = Launch(14, -24);
        Rigidbody rb = Rocket.GetComponent<Rigidbody>();
        Vector3 aim = Quaternion.Euler(0, 0, 24) * Vector3.up;
        Assert.Contains("Sound: Launch", printed);
        Assert.False(rb.isKinematic);
        // Just after launch the velocity must be within 3 degrees of the aim and within 0.5 of the
        // thrust, 14, so the thrust value is the launch speed.
        Assert.True(Angle(rb.velocity, aim) < 3 && Mathf.Abs(rb.velocity.magnitude - 14) < 0.5f);
        Assert.False(Named<Button>("Launch").interactable);
        Assert.False(Named<Slider>("Thrust").interactable);
        Assert.True(Named<Button>("Retry").interactable);
        Run("wait 1");
        // A second later the heading must have turned more than 5 degrees, which only the planets'
        // pull can cause.
        Assert.True(Angle(rb.velocity, aim) > 5);
    }

    [Fact]
    public void LandingShowsTheSummaryThenTheNextLevelStartsFromThePadJustLeft()
    {
        PlayLevel(1);
        Launch(14, -24);
        // ScoreBoard's private time is read through reflection because nothing public exposes it.
        FieldInfo timeField = typeof(ScoreBoard).GetField("time", BindingFlags.Instance | BindingFlags.NonPublic);
        string printed = "";
        float t = 0;
        for (int i = 0; i < 600 && !printed.Contains("Sound: Completed"); i++)
        {
            // Read before each frame, so when Completed first appears, t holds the timer from just
            // before the landing frame, the value the summary must show.
            t = (float)timeField.GetValue(ScoreBoard.Instance);
            printed += Run("wait 0");
        }
        Assert.Contains("Sound: Completed", printed);
        // Worked case: t = 12.347 gives rounded 12.35, score Round(25 / 0.12347) = Round(202.48) =
        // 202, and a time label of 12.3, cut one digit after the point.
        float rounded = Mathf.Round(t * 100) / 100;
        float score = Mathf.Round(25 / (t / 100));
        string seconds = t.ToString(CultureInfo.InvariantCulture);

        Assert.Equal(Color.green, Named<Attractor>("Moon").transform.Find("Station").GetComponent<SpriteRenderer>().color);
        // One landed station is worth 25 XP, and the same 25 is saved as XP1.
        Assert.Equal(25, ScoreBoard.Instance.xp);
        Assert.True(Named<Transform>("MissionCompleted").gameObject.activeSelf);
        Assert.Equal("Total XP: 25", Named<Text>("XP").text);
        Assert.Equal("Time Taken: " + seconds.Substring(0, seconds.IndexOf('.') + 2), Named<Text>("Time").text);
        Assert.Equal("Score: " + score, Named<Text>("Score").text);
        Assert.Equal("New Hi-Score: " + score, Named<Text>("HighScore").text);
        Assert.Equal("Best Time:" + rounded, Named<Text>("BestTime").text);
        Assert.Equal("XP Gained: 25", Named<Text>("CurrentXP").text);
        Assert.Equal(rounded, PlayerPrefs.GetFloat("Time1"));
        Assert.Equal(25, PlayerPrefs.GetFloat("XP1"));
        Assert.Equal(score, PlayerPrefs.GetFloat("Score1"));
        Assert.Equal(score, PlayerPrefs.GetFloat("HighScore1"));
        Assert.Equal(rounded, PlayerPrefs.GetFloat("BestTime1"));

        // The next level starts between 9.8 and 10.1 seconds after the landing and hides the
        // summary.
        Run("wait 9.8");
        Assert.Equal(1, Find<GameManager>().sceneIndex);
        Run("wait 0.3");
        Assert.Equal(2, Find<GameManager>().sceneIndex);
        Assert.False(Named<Transform>("MissionCompleted").gameObject.activeSelf);
        // Level 2 starts with the rocket parked on Pad1, and its thrust slider runs from 12 to 16.
        Assert.True(OnPad(1));
        Assert.Equal(12, Named<Slider>("Thrust").minValue);
        Assert.Equal(16, Named<Slider>("Thrust").maxValue);
    }

    [Fact]
    public void RetryClearsTheStationsAndStopsTheLongFlightPulse()
    {
        // On level 7 this aim lands on Pluto only; RulesTests shows that level also needs Haumea.
        PlayLevel(7);
        Station pluto = Named<Attractor>("Pluto").transform.Find("Station").GetComponent<Station>();
        Launch(20, 18);
        FlyUntil(() => pluto.rocketLanded);
        string printed = Run("click Retry");
        Assert.False(pluto.rocketLanded);
        // Retry resets the Pluto station's landed flag and gives its sprite back its white colour.
        Assert.Equal(Color.white, pluto.sprite.color);
        Assert.True(OnPad(6));
        Assert.Contains("Sound: Respawn", printed);

        Image retry = Named<Image>("Retry");
        Color normal = retry.color;
        // This aim keeps the rocket in flight for more than ten seconds.
        Launch(23, -90);
        Run("wait 9.5");
        // The Retry image keeps its colour at 9.5 s but is pulsing by 10.5 s, changing from one
        // frame to the next.
        Assert.Equal(normal, retry.color);
        Run("wait 1");
        Color pulse = retry.color;
        Run("wait 0");
        Assert.NotEqual(pulse, retry.color);
        Run("click Retry", "wait 1");
        // Retry must turn the highlight off and restore the colour, and the rocket must be back on
        // the pad.
        Assert.False(Find<CanvasManager>().highlightRetryButton);
        Assert.Equal(normal, retry.color);
        Assert.True(OnPad(6));
    }

    [Fact]
    public void BlackHoleShowsItselfAndPutsTheRocketBackTwoSecondsLater()
    {
        PlayLevel(1);
        SpriteRenderer hole = Named<BlackHole>("BlackHole").GetComponent<SpriteRenderer>();
        Assert.False(hole.enabled);
        // Rotation 20 on level 1 steers into the black hole, whose sprite stays hidden until the
        // rocket is swallowed.
        Launch(14, 20);
        FlyUntil(() => !Rocket.activeSelf);
        Assert.True(hole.enabled);
        Assert.Equal(1, Find<GameManager>().sceneIndex);
        // The rocket is still gone at 1.9 s and back on Pad0 by 2.1 s, with a respawn sound and
        // Launch usable again.
        Run("wait 1.9");
        Assert.False(Rocket.activeSelf);
        string printed = Run("wait 0.2");
        Assert.True(OnPad(0));
        Assert.Contains("Sound: Respawn", printed);
        Assert.True(Named<Button>("Launch").interactable);
    }

    [Fact]
    public void WormholeStartsTheNextLevelAtOnce()
    {
        PlayLevel(9);
        Launch(14, 20);
        // The rocket never stays hidden past the frame it enters.
        string printed = FlyUntil(() => Rocket.activeSelf ? Find<GameManager>().sceneIndex == 10 : throw new Exception("rocket hidden"));
        Assert.True(OnPad(9));
        Assert.True(Named<Text>("Info10").gameObject.activeSelf);
        Assert.Equal(15, Named<Slider>("Thrust").minValue);
        // A wormhole jump gives no completion summary and no XP.
        Assert.DoesNotContain("Completed", printed);
        Assert.Equal(0, ScoreBoard.Instance.xp);
    }

    [Fact]
    public void FinishingTheLastLevelReturnsToTheMenuWithoutXP()
    {
        PlayLevel(10);
        Launch(17, -64);
        FlyUntil(() => !Rocket.activeSelf);
        // Landing on level 10 still adds 25 XP, but it is gone once the game returns to the menu.
        Assert.Equal(25, ScoreBoard.Instance.xp);
        Run("wait 9.8");
        Assert.Equal(10, Find<GameManager>().sceneIndex);
        Run("wait 0.3");
        Assert.Equal(0, Find<GameManager>().sceneIndex);
        Assert.Equal(0, ScoreBoard.Instance.xp);
        Assert.True(OnPad(0));
        // Returning to the menu puts the rocket back on Pad0 and hides the Sun and Mercury, which
        // belong to the last level.
        Assert.False(Named<Attractor>("Sun").gameObject.activeSelf || Named<Attractor>("Mercury").gameObject.activeSelf);
        Run("wait 1");
        Assert.True(Named<Transform>("Menu").gameObject.activeSelf);
        Assert.True(Named<Button>("Start").interactable);
    }

    [Fact]
    public void SkipStartsTheNextLevelAndAtTheLastGoesToTheMenu()
    {
        // Start then Continue opens level 1's intro; the 6 s wait lets it close before Skip is
        // clicked.
        Run("click Start", "click Continue", "wait 6");
        string printed = Run("click Skip");
        Assert.Equal(2, Find<GameManager>().sceneIndex);
        Assert.True(OnPad(1));
        Assert.True(Named<Text>("Info2").gameObject.activeSelf);
        Assert.Contains("Sound: Radio", printed);
        // Each pass skips one level, so after the eight passes the game is on level 10.
        for (int k = 3; k <= 10; k++)
        {
            Run("click Continue", "wait 6", "click Skip");
        }
        // Skipping from level 10 keeps that level for at least 0.8 s, then reaches the menu within
        // the next 0.3 s.
        Run("click Continue", "wait 6", "click Skip", "wait 0.8");
        Assert.Equal(10, Find<GameManager>().sceneIndex);
        Run("wait 0.3");
        Assert.Equal(0, Find<GameManager>().sceneIndex);
        Assert.True(Named<Transform>("Menu").gameObject.activeSelf);
    }

    [Fact]
    public void TimerAndXPShowOnlyWhileTheTimerRuns()
    {
        // On a device that writes a comma for the decimal point.
        CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        // The decimal separator is set to a comma so the check below proves the time label uses a
        // point whatever the current culture says.
        CultureInfo.CurrentCulture = comma;
        GameObject timer = Named<Text>("Timer").gameObject;
        Text experience = Named<Text>("Experience");
        Run("click Start", "click Continue");
        Assert.False(timer.activeSelf || experience.gameObject.activeSelf);
        Run("wait 6");
        Assert.True(timer.activeSelf);
        Assert.Equal("XP: 0", experience.text);
        int shown = int.Parse(timer.GetComponent<Text>().text);
        Run("wait 2");
        // The timer shows whole seconds, counting up by one per second of waiting.
        Assert.Equal(shown + 2, int.Parse(timer.GetComponent<Text>().text));
        Launch(14, -24);
        Assert.DoesNotContain("Exception", FlyUntil(() => !Rocket.activeSelf));
        Assert.Matches(@"^Time Taken: \d+\.\d$", Named<Text>("Time").text);
        Run("wait 0");
        // One frame after the landing both the timer and the XP label are hidden.
        Assert.False(timer.activeSelf || experience.gameObject.activeSelf);
        Run("wait 10.5", "click Continue", "wait 4");
        Assert.False(timer.activeSelf);
        Run("wait 2");
        // On level 2 the timer and XP stay hidden for at least 4 s after Continue and are shown
        // again by 6 s, now with the level 1 XP.
        Assert.True(timer.activeSelf && experience.gameObject.activeSelf);
        Assert.Equal("XP: 25", experience.text);
        CultureInfo.CurrentCulture = culture;
    }
}
