// The example host: Unity's part. Builds the scene, runs frames of 1/60 s and feeds mouse and keys
// from typed commands, one a line (see README.md). Pixels count from the lower-left corner.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program {
  const float FrameTime = 1f / 60f;
  static readonly Dictionary<string, int> Arguments = new Dictionary<string, int> {
    ["wait"] = 1, ["click"] = 2, ["dclick"] = 2, ["tap"] = 2, ["drag"] = 4, ["key"] = 2, ["scroll"] = 1, ["show"] = 0
  };

  public static void Main() {
    Screen.SetDisplay(1024, 768);
    PlayerPrefs.SetPath("playerprefs.txt");
    Run(Console.In);
  }

  /// <summary>Resets the engine, builds the scene and runs every command line until the end of input.</summary>
  public static void Run(TextReader input) {
    Engine.Reset();
    Scene.Build();
    for(string line = input.ReadLine(); line != null; line = input.ReadLine()) {
      if(line.Trim().Length > 0) {
        Command(line.Trim());
      }
    }
  }

  public static void Command(string line) {
    Console.WriteLine("> " + line);
    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if(a[0] == "press") {
      Press(line.Substring(5).Trim());
      return;
    }
    if(!Arguments.TryGetValue(a[0], out int count)) {
      Console.WriteLine("unknown command: " + a[0]);
      return;
    }
    float[] n = new float[count];
    KeyCode key = KeyCode.R;
    bool ok = a.Length == count + 1 && (a[0] != "key" || Enum.TryParse(a[1], true, out key));
    for(int i = a[0] == "key" ? 1 : 0; ok && i < count; i++) {
      ok = float.TryParse(a[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]);
    }
    if(!ok) {
      Console.WriteLine("bad arguments: " + line);
      return;
    }
    switch(a[0]) {
      case "wait": Wait(n[0]); break;
      case "click": Click(new Vector3(n[0], n[1], 0f)); break;
      case "dclick": Click(new Vector3(n[0], n[1], 0f), 2); break;
      case "tap": Click(Camera.main.WorldToScreenPoint(new Vector3(n[0], n[1], 0f))); break;
      case "drag": Drag(new Vector3(n[0], n[1], 0f), new Vector3(n[2], n[3], 0f)); break;
      case "key": Key(key, n[1]); break;
      case "scroll": Input.SetAxis("Mouse ScrollWheel", n[0]); Frame(); break;
      case "show": Show(); break;
    }
  }

  public static void Frame() {
    Engine.Frame(FrameTime);
  }

  public static void Wait(float seconds) {
    for(int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) {
      Frame();
    }
  }

  /// <summary>
  /// Mouse down for one frame, up the next (twice for a double click), then 0.3 s for
  /// ClickInputScript's delayed single click.
  /// </summary>
  public static void Click(Vector3 pixel, int clicks = 1) {
    Input.SetMousePosition(pixel);
    for(int i = 0; i < clicks; i++) {
      Input.SetMouseButton(0, true);
      Frame();
      Input.SetMouseButton(0, false);
      Frame();
    }
    Wait(0.3f);
  }

  public static void Drag(Vector3 from, Vector3 to) {
    Input.SetMousePosition(from);
    Input.SetMouseButton(0, true);
    Frame();
    for(int i = 1; i <= 10; i++) {
      Input.SetMousePosition(Vector3.Lerp(from, to, i / 10f));
      Frame();
    }
    Input.SetMouseButton(0, false);
    Frame();
    Wait(0.3f);
  }

  public static void Key(KeyCode key, float seconds) {
    Input.SetKey(key, true);
    Frame();
    Wait(seconds - FrameTime);
    Input.SetKey(key, false);
    Frame();
  }

  /// <summary>Clicks the centre of the first active object of that name, as its camera sees it.</summary>
  public static void Press(string name) {
    GameObject target = null;
    foreach(GameObject o in Engine.objects) {
      if(target == null && o.active && o.name == name && CameraOf(o) != null) {
        target = o;
      }
    }
    if(target == null) {
      Console.WriteLine("no active object named " + name);
      return;
    }
    Click(CameraOf(target).WorldToScreenPoint(Centre(target)));
  }

  /// <summary>The first active camera whose culling mask holds the object's layer.</summary>
  public static Camera CameraOf(GameObject o) {
    foreach(GameObject g in Engine.objects) {
      Camera c = g.GetComponent<Camera>();
      if(g.active && c != null && c.enabled && (c.cullingMask & (1 << o.layer)) != 0) {
        return c;
      }
    }
    return null;
  }

  /// <summary>The collider's centre, else the mesh's middle, else the position.</summary>
  public static Vector3 Centre(GameObject o) {
    BoxCollider box = o.GetComponent<BoxCollider>();
    if(box != null) {
      return box.bounds.center;
    }
    MeshFilter filter = o.GetComponent<MeshFilter>();
    if(filter != null && filter.mesh.vertices.Length > 0) {
      Vector3 sum = Vector3.zero;
      foreach(Vector3 v in filter.mesh.vertices) {
        sum += v;
      }
      return o.transform.TransformPoint(sum / filter.mesh.vertices.Length);
    }
    return o.transform.position;
  }

  /// <summary>Whether the point, or for a mesh any of its corners' box, lies on the screen.</summary>
  static bool OnScreen(Camera c, GameObject o, Vector3 p) {
    Vector3 min = p, max = p;
    MeshFilter filter = o.GetComponent<MeshFilter>();
    if(filter != null) {
      foreach(Vector3 v in filter.mesh.vertices) {
        Vector3 q = c.WorldToScreenPoint(o.transform.TransformPoint(v));
        min = Vector3.Min(min, q);
        max = Vector3.Max(max, q);
      }
    }
    return max.x >= 0f && max.y >= 0f && min.x <= Screen.width && min.y <= Screen.height;
  }

  /// <summary>
  /// The main camera's turn while the title spins, then one line for each active object a player
  /// sees on screen (text, button, sprite or mesh): name, pixel, angle when turned, sprite name, text.
  /// </summary>
  public static void Show() {
    int turn = (int)Math.Round(Camera.main.transform.eulerAngles.z) % 360;
    if(turn != 0) {
      Console.WriteLine("Main Camera turned " + turn);
    }
    foreach(GameObject o in Engine.objects) {
      if(!o.active) {
        continue;
      }
      tk2dTextMesh text = o.GetComponent<tk2dTextMesh>();
      tk2dSprite sprite = o.GetComponent<tk2dSprite>();
      MeshRenderer mesh = o.GetComponent<MeshRenderer>();
      bool hasText = text != null && text.text != "" && text.color.a > 0f;
      bool seen = hasText || o.GetComponent<ButtonScript>() != null || (sprite != null && sprite.color.a > 0f) || (mesh != null && mesh.enabled && mesh.material.color.a > 0f);
      Camera c = CameraOf(o);
      if(!seen || c == null) {
        continue;
      }
      Vector3 p = c.WorldToScreenPoint(Centre(o));
      if(!OnScreen(c, o, p)) {
        continue;
      }
      int angle = (int)Math.Round(o.transform.eulerAngles.z) % 360;
      Console.WriteLine(o.name + " (" + Math.Round(p.x) + ", " + Math.Round(p.y) + ")"
        + (angle != 0 ? " turned " + angle : "")
        + (sprite != null ? " [" + sprite.CurrentSpriteName + "]" : "")
        + (hasText ? " \"" + text.text.TrimEnd('\n').Replace("\n", "\\n") + "\"" : ""));
    }
  }
}
