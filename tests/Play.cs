using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// The engine is static: the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example program does (1024x768, prefs in a file), with a fixed seed, and
/// runs typed commands, returning what they print.
/// </summary>
static class Play {
  public static string Start(string prefs = null, int seed = 1) {
    if(prefs == null) {
      prefs = Path.GetTempFileName();
      File.Delete(prefs);
    }
    Screen.SetDisplay(1024, 768);
    PlayerPrefs.SetPath(prefs);
    UnityEngine.Random.seed = seed;
    Capture(() => Program.Run(new StringReader("")));
    return prefs;
  }

  public static string Do(params string[] commands) {
    return Capture(() => {
      foreach(string command in commands) {
        Program.Command(command);
      }
    });
  }

  static string Capture(Action action) {
    TextWriter console = Console.Out;
    StringWriter output = new StringWriter();
    Console.SetOut(output);
    try {
      action();
    }
    finally {
      Console.SetOut(console);
    }
    return output.ToString();
  }

  /// <summary>The component T on the scene object of that name.</summary>
  public static T Get<T>(string name) where T : Component {
    foreach(GameObject o in Engine.objects) {
      if(o.name == name && o.GetComponent<T>() != null) {
        return o.GetComponent<T>();
      }
    }
    return null;
  }

  public static SaveDataScript Save {
    get { return Get<SaveDataScript>("GroupGlobal"); }
  }

  /// <summary>A private field of a script, read the way the test needs it.</summary>
  public static object Field(object script, string name) {
    return script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(script);
  }
}
