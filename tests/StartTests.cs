using UnityEngine;
using Xunit;

public class StartTests {
  [Fact]
  public void StartShowsTheTitle() {
    string prefs = Play.Start();
    string output = Play.Do("wait 6", "show");
    Assert.Contains("[audio] theme", output);
    Assert.Contains("\"Patchworks 2/4\"", output);
    Assert.Contains("ButtonPlay", output);
    Assert.Contains("ButtonOptions", output);
    Assert.Contains("ButtonAchievements", output);
    Assert.Contains("ButtonPlayer", output);
    Assert.Contains("\"0/4\"", output);
    Assert.DoesNotContain("ButtonJigsaw", output);
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void DraggingTheTitleSpinsIt() {
    Play.Start();
    Play.Do("wait 6");
    Transform camera = Camera.main.transform;

    // A quarter turn around the screen's centre, from its right to its top; the title follows
    // the pointer, so the camera turns the other way.
    float before = camera.eulerAngles.z;
    Hold(new Vector3(800, 384, 0), new Vector3(512, 650, 0));
    Assert.InRange(Turn(before, camera.eulerAngles.z), -92f, -88f);
    Input.SetMouseButton(0, false);
    Program.Frame();
    before = camera.eulerAngles.z;
    Program.Wait(0.5f);
    Assert.True(Turn(before, camera.eulerAngles.z) < -2.5f);

    // A hold that starts on a button leaves the title to its own slow spin.
    Play.Do("wait 10");
    before = camera.eulerAngles.z;
    Hold(new Vector3(512, 434, 0), new Vector3(800, 384, 0));
    Input.SetMouseButton(0, false);
    Program.Frame();
    Assert.InRange(Turn(before, camera.eulerAngles.z), -2f, 2f);
  }

  static void Hold(Vector3 from, Vector3 to) {
    Input.SetMousePosition(from);
    Input.SetMouseButton(0, true);
    Program.Frame();
    for(int i = 1; i <= 10; i++) {
      Input.SetMousePosition(Vector3.Lerp(from, to, i / 10f));
      Program.Frame();
    }
  }

  static float Turn(float from, float to) {
    return ((to - from) % 360f + 540f) % 360f - 180f;
  }
}
