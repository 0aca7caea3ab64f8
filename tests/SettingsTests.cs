/*
 * Checks the saved settings, audio and background looks by driving the scene with SceneTest's text
 * commands and reading component state, PlayerPrefs and the printed lines. Each test starts from a
 * scene built by the base constructor, with PlayerPrefs cleared and the tutorial flag stored as 0.
 * Several tests call Scene.Build partway through to show that a value written to PlayerPrefs is
 * read back by a newly built scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The saved settings, sound, and the background's looks.
public class SettingsTests : SceneTest
{
    /// <summary>
    /// Returns the one AudioSource whose clip has this name; Single throws if no source or more
    /// than one matches, so a missing or duplicated clip fails here.
    /// </summary>
    static AudioSource Source(string clip)
    {
        return Resources.FindObjectsOfTypeAll<AudioSource>().Single(s => s.clip.name == clip);
    }

    [Fact]
    public void TutorialToggleIsSavedAndReadBackAtTheNextStart()
    {
        // Clicking Tutorial flips the 0 stored by the base constructor, so the saved value becomes
        // 1.
        Run("click Options", "click Tutorial");
        Assert.Equal(1, PlayerPrefs.GetInt("showTutorial"));
        // Rebuilding starts the scene again, so the Tutorial component and the toggle must take
        // their state from the saved preference.
        Scene.Build();
        Assert.True(Find<Tutorial>().showTut);
        Assert.True(Named<Toggle>("Tutorial").isOn);

        // A second click flips the saved value back to 0.
        Run("click Options", "click Tutorial");
        Assert.Equal(0, PlayerPrefs.GetInt("showTutorial"));
        Scene.Build();
        Assert.False(Find<Tutorial>().showTut);
        Assert.False(Named<Toggle>("Tutorial").isOn);
        // With the tutorial off, the same path into level one leaves the click hints hidden and
        // Launch usable at once, without the two Earth clicks StartTests needs.
        Run("click Start", "click Continue", "wait 6");
        Assert.False(Named<Transform>("ClickInfo").gameObject.activeSelf);
        Assert.True(Named<Button>("Launch").interactable);
    }

    [Fact]
    public void VolumeSetsEverySourceAndIsReadBackAtTheNextStart()
    {
        // Every source starts at the stored volume divided by 2.8: the default 0.5 gives about
        // 0.1786, compared to four decimal places.
        AudioSource[] sources = Resources.FindObjectsOfTypeAll<AudioSource>();
        Assert.All(sources, s => Assert.Equal(0.5f / 2.8f, s.volume, 4));
        // Setting 0.8 rescales the same source objects to 0.8 / 2.8, about 0.2857, while the raw
        // 0.8 is what gets saved.
        Run("click Options", "set Volume 0.8");
        Assert.All(sources, s => Assert.Equal(0.8f / 2.8f, s.volume, 4));
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("volume"));

        // The sources are looked up again after the rebuild; they and the slider must both read
        // 0.8 back.
        Scene.Build();
        Assert.All(Resources.FindObjectsOfTypeAll<AudioSource>(), s => Assert.Equal(0.8f / 2.8f, s.volume, 4));
        Run("click Options");
        Assert.Equal(0.8f, Named<Slider>("VolumeSlider").value);
    }

    [Fact]
    public void MusicPlaysAfterTheAmbientAndAnotherTrackFollowsItsEnd()
    {
        // At start the ambient track plays together with exactly one of the two music sources;
        // Single fails if both or neither play.
        Assert.True(Source("Ambient").isPlaying);
        AudioSource music = new[] { Source("Music1"), Source("Music2") }.Single(s => s.isPlaying);
        float length = music.clip.length;

        // Half a second past the clip's length the music has stopped but no new track has been
        // printed; within the next second Music1 or Music2 follows.
        Assert.DoesNotContain("Sound: Music", Run("wait " + (length + 0.5f)));
        Assert.False(music.isPlaying);
        Assert.Matches("Sound: Music[12]", Run("wait 1"));

        Assert.Contains("Sound: Click", Run("click Options"));
        // The console is redirected around this call alone, so the warning for an unknown sound
        // name is captured apart from the base class's output.
        var log = new System.IO.StringWriter();
        System.IO.TextWriter output = System.Console.Out;
        System.Console.SetOut(log);
        AudioManager.Instance.Play("Fanfare");
        System.Console.SetOut(output);
        Assert.Equal("Warning: Sound: Fanfare not found!", log.ToString().Trim());
    }

    [Fact]
    public void BackgroundCameraScrollsSteadilyAndTheDirectionReverts()
    {
        Transform camera = Named<CameraMovement>("BackgroundCamera").transform;
        Vector3 start = camera.position;
        Run("wait 5");
        float x5 = camera.position.x;
        // Forcing RightToLeft on the shared instance is reverted during the next wait, so the
        // camera keeps moving right at 6 to 8 units per second with y and z unchanged.
        SpaceManager.instance.scrollDirection = ScrollDirection.RightToLeft;
        Run("wait 5");
        Assert.Equal(ScrollDirection.LeftToRight, SpaceManager.instance.scrollDirection);
        Assert.True(x5 > start.x);
        Assert.InRange((camera.position.x - x5) / 5, 6, 8);
        Assert.Equal(start.y, camera.position.y);
        Assert.Equal(start.z, camera.position.z);

        // Right to left from x = 40: the camera scrolls on from there, not from -40.
        new GameObject("Space").AddComponent<SpaceManager>().scrollDirection = ScrollDirection.RightToLeft;
        // A new camera placed at x = 40 must be between 30 and 39 after one second, so it moves
        // left from where it was put.
        Transform second = new GameObject("Camera").AddComponent<CameraMovement>().transform;
        second.position = new Vector3(40, 0, -100);
        Run("wait 1");
        Assert.InRange(second.position.x, 30, 39);
    }

    [Fact]
    public void EachStarTakesItsLooksFromItsSets()
    {
        // A fixed seed makes the rebuilt scene's random choices repeat from run to run.
        Random.InitState(3);
        Scene.Build();
        RandomColor[] stars = Resources.FindObjectsOfTypeAll<RandomColor>();
        // Each star's up vector is kept to measure how far it turned during the one-second wait.
        Vector3[] before = stars.Select(s => s.transform.up).ToArray();
        Run("wait 1");
        float spun = 0;
        for (int i = 0; i < stars.Length; i++)
        {
            SpriteRenderer renderer = stars[i].GetComponent<SpriteRenderer>();
            // Color.clear is accepted besides the star's own colours.
            Assert.Contains(renderer.color, stars[i].colors.Append(Color.clear));
            Assert.Contains(renderer.sprite, stars[i].GetComponent<RandomSprite>().sprites);
            Vector3 scale = stars[i].transform.localScale;
            Assert.InRange(scale.x, 1, stars[i].GetComponent<RandomSize>().multiplierMax);
            Assert.Equal(scale.x, scale.y);
            // Min clamps a dot product that rounds slightly above 1, which would make Acos return
            // NaN; the turn in one second may exceed rotationSpeedMax by at most 0.1 degrees.
            float angle = (float)(System.Math.Acos(System.Math.Min(1, Vector3.Dot(before[i], stars[i].transform.up))) * 180 / System.Math.PI);
            Assert.InRange(angle, 0, stars[i].GetComponent<RandomRotation>().rotationSpeedMax + 0.1f);
            spun += angle;
        }
        // At least one star must have turned.
        Assert.True(spun > 0);
    }

    [Fact]
    public void ArrowBobsUpAndDownEveryTwoSeconds()
    {
        // The arrow bobs between -1 and 1 on a two-second period: near 0 at 0.5 s, at -1 at 1 s,
        // then at the opposite extreme each further second, with x held at 0.
        Transform arrow = Named<RepeatFromCode>("Arrow").transform;
        Run("wait 0.5");
        Assert.InRange(arrow.localPosition.y, -0.2f, 0.2f);
        Run("wait 0.5");
        Assert.Equal(-1, arrow.localPosition.y, 1);
        Run("wait 1");
        Assert.Equal(1, arrow.localPosition.y, 1);
        Run("wait 1");
        Assert.Equal(-1, arrow.localPosition.y, 1);
        Run("wait 1");
        Assert.Equal(1, arrow.localPosition.y, 1);
        Assert.Equal(0, arrow.localPosition.x);
    }

    [Fact]
    public void ArrowKeepsFacingTheMainCamera()
    {
        Transform arrow = Named<Billboard>("Arrow").transform;
        Transform camera = Camera.main.transform;
        foreach (string[] commands in new[] { new[] { "wait 0.1" }, new[] { "click Start", "wait 10" } })
        {
            Run(commands);
            Vector3 facing = arrow.rotation * Vector3.forward;
            // The arrow's forward axis must point at the main camera to within 0.01, both just
            // after start and after Start has moved the camera for 10 seconds.
            Assert.True(Vector3.Distance((camera.position - arrow.position).normalized, facing) < 0.01f);
        }
    }
}
