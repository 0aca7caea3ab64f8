using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine state is shared, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the player's scene afresh and acts through the player's commands, reading what
/// they print (sounds, logs, show) and the scene's state.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected SceneTest(bool tutorial = false)
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("showTutorial", tutorial ? 1 : 0);
        Scene.Build();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    // Runs the commands and returns what they printed.
    protected string Run(params string[] lines)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
        return output.ToString().Substring(from);
    }

    // From the menu into the given level, past its intro, with the controls free.
    protected void PlayLevel(int level)
    {
        Run("click Start", "click Continue", "wait 6");
        for (int k = 2; k <= level; k++)
        {
            Run("click Skip", "click Continue", "wait 6");
        }
    }

    protected static T Find<T>() where T : Component
    {
        return Resources.FindObjectsOfTypeAll<T>()[0];
    }

    // The T on the first object of that name that has one, active or not.
    protected static T Named<T>(string name) where T : Component
    {
        foreach (GameObject go in Engine.Objects)
        {
            if (go.name == name && go.GetComponent<T>() != null)
            {
                return go.GetComponent<T>();
            }
        }
        throw new ArgumentException("no " + typeof(T).Name + " named " + name);
    }
}
