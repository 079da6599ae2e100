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

  public static FlowControllerScript Flow {
    get { return Get<FlowControllerScript>("GroupGlobal"); }
  }

  /// <summary>The current round's mode, finds, mistakes and hints.</summary>
  public static SaveDataScript.TemporaryPlayerData Temporary {
    get { return Save.temporaryPlayerData; }
  }

  /// <summary>The hidden-object round on GroupGame.</summary>
  public static PatchworkInstantiateScript Round {
    get { return Get<PatchworkInstantiateScript>("GroupGame"); }
  }

  public static GroupPuzzleGameControllerScript Jigsaw {
    get { return Get<GroupPuzzleGameControllerScript>("GroupPuzzleGame"); }
  }

  /// <summary>What the round asks for, in list order.</summary>
  public static PatchworkInstantiateScript.ObjectToFind[] ToFind {
    get { return (PatchworkInstantiateScript.ObjectToFind[])Field(Round, "objectsToFind"); }
  }

  /// <summary>Every copy on the round's patchwork (name, count, box), by id.</summary>
  public static CollisionData.PatchworkObject[] Objects {
    get { return ((CollisionData)Field(Round, "collisionData")).patchworks[(int)Field(Round, "currentPatchworkId")].objects; }
  }

  /// <summary>The middle of one copy's box on the patchwork.</summary>
  public static Vector3 Box(int id) {
    Vector2Serializable[] b = Objects[id].boundingbox;
    return new Vector3((b[0].x + b[1].x) / 2, (b[0].y + b[1].y) / 2, 0f);
  }

  /// <summary>Finds up to n (by default all) unfound copies at their boxes in list order, as taps would; returns what was printed.</summary>
  public static string Find(int n = int.MaxValue) {
    return Capture(() => {
      foreach(PatchworkInstantiateScript.ObjectToFind o in ToFind) {
        for(int j = 0; j < o.count && n > 0; j++) {
          n -= Round.TouchObjectDetect(Box(o.id + j)) ? 1 : 0;
        }
      }
    });
  }

  /// <summary>What the last show printed.</summary>
  public static string Shown(string output) {
    return output.Substring(output.LastIndexOf("> show"));
  }

  /// <summary>A private field of a script, read the way the test needs it.</summary>
  public static object Field(object script, string name) {
    return script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(script);
  }
}
