/*
 * Test harness: each test plays the game from the start, on the scenes host/ builds and through its typed
 * commands, with a saves file of its own and a seeded Random; what the game prints is kept (Log).
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("game-test").FullName;
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();

    public Game(int seed = 1)
    {
        Console.SetOut(log);
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(dir, "test.prefs"));
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        SceneManager.LoadScene("Scene_Title");
    }

    // runs typed commands, returns what they printed
    public string Do(params string[] lines)
    {
        StringWriter o = new StringWriter();
        foreach (string line in lines)
        {
            Commands.Execute(line, o);
        }
        return o.ToString();
    }

    // no strikes: runs the game until done (a minute at most)
    public void Idle(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            Do("wait 0.1");
        }
    }

    // a first start: title, English, the cartoon's pages, then the main menu
    public Game ToMenu()
    {
        Do("click TitleButton", "click SelectEnglish", "click CartoonNext", "click CartoonNext", "click CartoonNext", "click CartoonNext", "wait 1");
        return this;
    }

    // what the game printed so far: a logged exception is a line "Exception: ..."
    public string Log => log.ToString();

    public static GameObject Obj(string name)
    {
        return Engine.SceneObjects.First(g => g.name == name);
    }

    public static T Get<T>(string name) where T : Component
    {
        return Obj(name).GetComponent<T>();
    }

    // the coroutines that owner still runs under that name (read from the engine stand-in's list)
    public static int Running(MonoBehaviour owner, string method)
    {
        BindingFlags f = BindingFlags.NonPublic | BindingFlags.Instance;
        FieldInfo o = typeof(Coroutine).GetField("owner", f), m = typeof(Coroutine).GetField("method", f), d = typeof(Coroutine).GetField("done", f);
        var all = (System.Collections.IEnumerable)typeof(Engine).GetField("routines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return all.Cast<Coroutine>().Count(c => o.GetValue(c) == (object)owner && (string)m.GetValue(c) == method && !(bool)d.GetValue(c));
    }

    public static T Find<T>() where T : Component
    {
        return Engine.SceneObjects.Select(g => g.GetComponent<T>()).First(c => c != null);
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        Directory.Delete(dir, true);
    }
}
