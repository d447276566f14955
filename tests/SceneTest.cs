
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

    protected static Vector3 Position { get { return Player.transform.position; } }

    // The speed (line 0) or the field of view (line 2) that the speed text shows.
    protected static float Shown(int line)
    {
        string value = Text("SpeedText").Split('\n')[line].Split(' ')[1];
        return float.Parse(value.TrimEnd('°'), CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Turns the view onto the point with the mouse, at this many degrees a unit, then shoots.
    /// </summary>
    protected static void ShootAt(Vector3 point, Transform body, Transform view, float sensitivity)
    {
        Vector3 d = point - view.position;
        float yaw = Mathf.Rad2Deg * System.MathF.Atan2(d.x, d.z) - body.rotation.eulerAngles.y;
        float pitch = Mathf.Rad2Deg * System.MathF.Atan2(d.y, new Vector2(d.x, d.z).magnitude) + Signed(view.localRotation.eulerAngles.x);
        Run(string.Format(CultureInfo.InvariantCulture, "mouse:{0},{1}", Signed(yaw) / sensitivity, pitch / sensitivity), "Mouse0");
    }

    protected static float Signed(float degrees) { return (degrees + 540) % 360 - 180; }
}
