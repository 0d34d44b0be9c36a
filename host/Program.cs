// The start: loads the scene, then types each line of standard input into the dev console; the end
// of input quits.
using System;

public static class Program
{
    public static int Main()
    {
        var scene = GameScene.Load();
        string line;
        while ((line = Console.ReadLine()) != null)
            scene.Type(line);
        scene.Quit();
        return 0;
    }
}
