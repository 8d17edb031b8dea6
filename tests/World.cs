using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Velsavel;
using Velsavel.Application;
using Velsavel.Application.Misc;
using Xunit;

// The engine stand-in is one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets the scene the start builds, over its own empty saved-settings file, and drives
/// it with the start's frames, taps and touches.
/// </summary>
public abstract class World : IDisposable
{
    protected Controller controller;
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected World()
    {
        Host.Clear();
        PlayerPrefs.path = prefs;
        AdsManager.Instance = new AdsManager();
        Console.SetOut(output);
    }

    /// <summary>Builds the scene and runs the first frames; the daily reward counts as taken
    /// today unless it is due.</summary>
    protected void Start(bool rewardDue = false, int level = 0)
    {
        if (!rewardDue)
        {
            Storage.SetInt("promotion.time", Times.Now());
        }
        if (Storage.GetInt("missions.0") == 0)
        {
            // A saved mission that no test completes by chance.
            SaveMission(Mission.Type.JUMP, Mission.Behaviour.PROGRESSIVE, 1000);
        }
        if (level > 0)
        {
            Storage.SetInt("values.level", level);
        }
        controller = Scene.Build();
        Frames(2);
    }

    /// <summary>The first mission, as a saved game holds it.</summary>
    protected static void SaveMission(Mission.Type type, Mission.Behaviour behaviour, int complete, int games = 0, int currency = 0)
    {
        Storage.SetInt("missions.0", 1);
        Storage.SetInt("missions.0.state", (int)Mission.State.NORMAL);
        Storage.SetInt("missions.0.type", (int)type);
        Storage.SetInt("missions.0.behaviour", (int)behaviour);
        Storage.SetInt("missions.0.values.complete", complete);
        Storage.SetInt("missions.0.values.games", games);
        Storage.SetInt("missions.0.values.currency", currency);
    }

    /// <summary>Quits and starts the program again over the same saved settings.</summary>
    protected void Restart()
    {
        Host.Clear();
        PlayerPrefs.path = prefs;
        controller = Scene.Build();
        Frames(2);
    }

    protected void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame();
        }
    }

    protected void Tap(string name)
    {
        Assert.Equal("tapped " + name, Scene.Tap(name));
    }

    protected void Touch(string tag, bool enter = true)
    {
        Assert.StartsWith(enter ? "touching" : "left", Scene.Touch(controller, tag, enter));
    }

    /// <summary>Starts a run from the menu; the menu takes half a second to hide.</summary>
    protected void Play()
    {
        Tap("start");
        Frames(40);
        Assert.Equal(Controller.State.GAME, controller.state);
    }

    protected void RunUntil(Func<bool> done, int frames = 3000)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            Host.Frame();
        }
        Assert.True(done());
    }

    /// <summary>The ball drops far below the track at distance z, as a missed plate ends.</summary>
    protected void Fall(float z = 0)
    {
        controller.character.SetPosition(0, -100000, z);
        Frames(1);
    }

    /// <summary>Builds the track on to the given distance ahead.</summary>
    protected void Build(float distance)
    {
        controller.generator.distance = distance;
        controller.generator.UpdateComponents();
    }

    protected int Live(Elements.Pool pool)
    {
        return pool.GetElements().Count(e => e.states.create);
    }

    protected string Text(Component node)
    {
        return node.GetComponent<UnityEngine.UI.Text>().text;
    }

    protected bool Shown(Component node)
    {
        return node.gameObject.activeInHierarchy;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Host.Clear();
        File.Delete(prefs);
    }
}
