using System;
using System.IO;
using System.Linq;
using CommandTerminal;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the program's own scene in a clean world, with its data folder in a fresh temporary folder.
public static class TestScene
{
    public static GameScene Load(string dataPath = null)
    {
        // The console and the log also print to the standard streams; the tests read the buffer.
        Console.SetOut(TextWriter.Null);
        Console.SetError(TextWriter.Null);
        // The old scene goes first, so what it saves on the way out stays in its own folder.
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath ?? NewDataPath());
        return GameScene.Load();
    }

    public static string NewDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }

    // The console lines logged since the given buffer position.
    public static string Output(int from)
    {
        return string.Join("\n", Terminal.Shell.Buffer.Skip(from).Select(item => item.message));
    }

    public static void Step(float dt = GameScene.FrameTime)
    {
        EngineLoop.Step(dt);
    }

    // One frame with the Rewired button down, then one with it let go.
    public static void Press(int action)
    {
        var input = Rewired.ReInput.players.GetPlayer(0);
        input.SetButton(action, true);
        Step();
        input.SetButton(action, false);
        Step();
    }

    // Frames with the key held down; it is let go after the last.
    public static void PressKey(KeyCode key, int frames = 1)
    {
        Input.SetKey(key, true);
        for (int i = 0; i < frames; i++)
            Step();
        Input.SetKey(key, false);
    }

    // The owner's part of the given name, found among its children.
    public static T Part<T>(Component owner, string name) where T : Component
    {
        return owner.GetComponentsInChildren<T>(true).First(part => part.name == name);
    }

    public static int Id(string resourceName)
    {
        return GameDefines.instance.resources.Find(r => r.name == resourceName).uniqueID;
    }

    public static T Def<T>(string name) where T : BuilderInfo
    {
        return (T)GameDefines.instance.buildableResources.First(b => b.name == name);
    }

    // Builds the machine at (x, 0, 0) through its definition's build call.
    public static GenericMachineInstanceRef Build(BuilderInfo info, int x, int yaw = 0, int variant = -1)
    {
        return info.BuildGenericHelper(yaw, new Vector3Int(x, 0, 0), GenericMachinePlopper.GetNextIDForInstance(), variationIndex: variant);
    }
}

// Runs lines through the console's own dispatch, on a freshly loaded scene.
public abstract class ConsoleTest
{
    protected readonly GameScene scene = TestScene.Load();

    protected static string Run(string line)
    {
        var from = CommandTerminal.Terminal.Shell.Buffer.Count;
        CommandTerminal.Terminal.Shell.RunCommand(line);
        UnityEngine.EngineLoop.Step(GameScene.FrameTime);
        return TestScene.Output(from);
    }

    protected static int Count(string resourceName)
    {
        return PlayerInventory.Instance.playerInventory.GetResourceCount(TestScene.Id(resourceName));
    }
}
