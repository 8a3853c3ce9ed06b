using System;
using UnityEngine;
using Xunit;

// The stand-in keeps the engine's state in statics, as Unity does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scenes on the stand-in and runs frames with inputs held, as the example does.
/// </summary>
public static class Play
{
    static Play()
    {
        Scenes.register();
    }

    public static void load(string scene)
    {
        UnityEngine.Random.InitState(4);
        Engine.loadScene(scene);
    }

    public static GameHandler game(int numPlayers = 1)
    {
        GameHandler.numPlayers = numPlayers;
        load("Game");
        return GameHandler.instance;
    }

    /// <summary>
    /// Holds each input ("name" a button or key, "name=value" an axis) for the seconds given.
    /// </summary>
    public static void hold(float seconds, params string[] inputs)
    {
        foreach (string input in inputs)
        {
            string[] axis = input.Split('=');
            if (axis.Length == 2)
                Input.setAxis(axis[0], float.Parse(axis[1]));
            else Input.hold(input);
        }
        Engine.run(seconds);
        Input.releaseAll();
    }

    public static void until(Func<bool> done)
    {
        for (int i = 0; i < 20000 && !done(); i++)
            Engine.frame();
        Assert.True(done());
    }

    public static void near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    }

    public static Transform find(string name)
    {
        return GameObject.Find(name).transform;
    }
}
