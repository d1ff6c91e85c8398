using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's level afresh on the engine stand-in and plays it.
/// </summary>
static class Game
{
    public static void Load()
    {
        Engine.Reset();
        SceneManager.AddScene(0, Level.Build);
        Level.Build();
        Engine.RunFrame();
    }

    public static void Frames(int count, params KeyCode[] keys)
    {
        for (int i = 0; i < count; i++) Engine.RunFrame(keys);
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    public static Rigidbody2D Body<T>() where T : Component => Find<T>().GetComponent<Rigidbody2D>();
    public static void Place<T>(float x, float y) where T : Component => Find<T>().transform.position = new Vector3(x, y, 0);

    /// <summary>
    /// Adds a box of this layer and size to the level at (x, y).
    /// </summary>
    public static BoxCollider2D Obstacle(int layer, float x, float y, Vector2 size)
    {
        GameObject obstacle = new GameObject("Obstacle") { layer = layer };
        obstacle.transform.position = new Vector3(x, y, 0);
        BoxCollider2D box = obstacle.AddComponent<BoxCollider2D>();
        box.size = size;
        return box;
    }

    /// <summary>
    /// What Debug.Log printed while play ran.
    /// </summary>
    public static string Log(System.Action play)
    {
        TextWriter console = System.Console.Out;
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        try { play(); }
        finally { System.Console.SetOut(console); }
        return log.ToString();
    }
}
