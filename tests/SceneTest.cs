using System.Globalization;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Opens a scene of the example with a fixed seed and plays typed lines in it, as a player would.
/// </summary>
public abstract class SceneTest
{
    protected static void Open(string scene, int seed = 1)
    {
        Scenes.Register();
        Random.InitState(seed);
        Engine.Load(scene);
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Play.Run(line);
        }
    }

    protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
    protected static string Text(string name) { return Find<TextMeshProUGUI>(name).text; }
    protected static FPSController Player { get { return Object.FindFirstObjectByType<FPSController>(); } }

    // The speed and the field of view that the speed text shows.
    protected static float Shown(int line)
    {
        string value = Text("SpeedText").Split('\n')[line].Split(' ')[1];
        return float.Parse(value.TrimEnd('°'), CultureInfo.CurrentCulture);
    }
}
