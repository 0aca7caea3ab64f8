/*
 * Checks two rules of scoring: a level is only completed when every active station on it has been
 * landed on, each landing adding 25 XP, and the saved hi-score and best time are only replaced by
 * better ones. Both tests fly known landing aims and read PlayerPrefs and the summary labels.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the flight jobs rest on: every active station must be landed, and the saved
// hi-score and best time only give way to better ones.
public class RulesTests : SceneTest
{
    [Fact]
    public void LevelEndsOnlyWhenEveryActiveStationIsLanded()
    {
        PlayLevel(7);
        Station pluto = Named<Attractor>("Pluto").transform.Find("Station").GetComponent<Station>();
        Station haumea = Named<Attractor>("Haumea").transform.Find("Station").GetComponent<Station>();
        string printed = Run("set Thrust 20", "set Rotation 18", "click Launch");
        // On level 7 this aim lands on Pluto first, then Haumea; the first landing alone gives 25
        // XP without completing the level.
        for (int i = 0; i < 600 && !pluto.rocketLanded; i++)
        {
            printed += Run("wait 0");
        }
        Assert.False(haumea.rocketLanded);
        Assert.DoesNotContain("Sound: Completed", printed);
        Assert.Equal(25, ScoreBoard.Instance.xp);
        for (int i = 0; i < 600 && !haumea.rocketLanded; i++)
        {
            printed += Run("wait 0");
        }
        Assert.Contains("Sound: Completed", printed);
        Assert.Equal(50, ScoreBoard.Instance.xp);
    }

    [Fact]
    public void ASlowerFinishKeepsTheSavedHiScoreAndBestTime()
    {
        PlayLevel(1);
        Run("set Thrust 14", "set Rotation -24", "click Launch", "wait 5");
        float highScore = PlayerPrefs.GetFloat("HighScore1");
        float bestTime = PlayerPrefs.GetFloat("BestTime1");

        // The scene is rebuilt, and the test relies on PlayerPrefs keeping the first run's saved
        // values through the rebuild.
        Scene.Build();
        PlayLevel(1);
        // Waiting 3 s before launching makes this run's time longer and its score lower, so
        // neither saved best may change and the labels show the old ones.
        Run("wait 3", "set Thrust 14", "set Rotation -24", "click Launch", "wait 5");
        Assert.True(PlayerPrefs.GetFloat("Score1") < highScore);
        Assert.True(PlayerPrefs.GetFloat("Time1") > bestTime);
        Assert.Equal(highScore, PlayerPrefs.GetFloat("HighScore1"));
        Assert.Equal(bestTime, PlayerPrefs.GetFloat("BestTime1"));
        Assert.Equal("Hi-Score: " + highScore, Named<Text>("HighScore").text);
        Assert.Equal("Best Time:" + bestTime, Named<Text>("BestTime").text);
    }
}
