using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a game's scene as its example builds it, in a new play session, and gives it console commands.
/// </summary>
static class Scene
{
    static StringWriter output;

    public static string Start(Action build, int seed = 1)
    {
        Engine.Reset(typeof(Unit).Assembly);
        UnityEngine.Random.InitState(seed);
        return Load(build);
    }

    // The scene loaded again in the same play session: its objects go, the static fields stay.
    public static string Load(Action build)
    {
        Engine.Unload();
        Engine.Out = output = new StringWriter();
        build();
        Engine.Run(new StringReader(""));
        return output.ToString();
    }

    // What the console printed for the commands.
    public static string Do(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
            Engine.Command(command);
        return output.ToString();
    }
}
