using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. Registers the three scenes as build indices 0, 1 and 2,
/// loads one and runs the frame loop, printing once a simulated second what a player would see.
/// Usage: dotnet run --project example -- [scene] [frames]
/// </summary>
public static class Program
{
    public static void Register()
    {
        Engine.RegisterScene(0, MenuScene.Build);
        Engine.RegisterScene(1, GameScene.Build);
        Engine.RegisterScene(2, EditorScene.Build);
    }

    public static void Main(string[] args)
    {
        int scene = args.Length > 0 ? int.Parse(args[0]) : 1;
        int frames = args.Length > 1 ? int.Parse(args[1]) : 600;
        Register();
        Engine.LoadScene(scene);
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 1; frame <= frames && !Engine.quit; frame++)
        {
            Engine.Frame();
            // Frames keep to real time, 0.02 s each, as the engine's would.
            int ahead = (int)(frame * 20 - clock.ElapsedMilliseconds);
            if (ahead > 0)
                Thread.Sleep(ahead);
            // The player's part: Play in the menu, the first biome in the editor.
            if (frame == 50 && Engine.activeScene == 0)
                Click("Play");
            if (frame == 50 && Engine.activeScene == 2)
                Click("GrassLands");
            if (frame % 50 == 0)
                Console.WriteLine(Screen());
        }
        Engine.Unload();
    }

    static void Click(string button)
    {
        UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == button).onClick.Invoke();
    }

    /// <summary>
    /// One line of what is on screen.
    /// </summary>
    public static string Screen()
    {
        string line = "t " + Engine.time.ToString("0.0") + "s | scene " + Engine.activeScene;
        if (Engine.activeScene == 1 && VoxelPlayerController.current != null)
        {
            VoxelPlayerController VPC = VoxelPlayerController.current;
            Health health = VPC.GetComponent<Health>();
            Item held = VPC.inventory.HotbarSelectedSlot.item;
            line += " | pos " + VPC.transform.position
                + " | biome " + PlayerController.current.biome
                + " | " + (VPC.loadingScreen.activeSelf ? VPC.loadingScreen.transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text : VPC.paused ? "paused" : "playing")
                + " | chunks rendered " + World.current.chunkByPos.Values.Count(c => c.rendered)
                + " | health " + health.value + "/" + health.startingValue
                + " | stamina " + PlayerController.current.stamina.value.ToString("0.0")
                + " | holding " + (held != null ? held.name : VPC.toolDefault.name);
        }
        else if (Engine.activeScene == 2 && EditorController.current != null)
            line += " | editing " + EditorController.current.biomeName + " | fields " + EditorController.current.content.childCount;
        else if (Engine.activeScene == 0)
            line += " | main menu";
        return line;
    }
}
