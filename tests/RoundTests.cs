/*
 * Plays hidden-object rounds through Play's scripted commands and checks the round script
 * (Play.Round), the flow controller (Play.Flow), the temporary counters and the save data. The
 * helpers turn world points into screen-pixel text, tap world points, tap every unfound copy, and
 * build the expected list text. Some tests force a chosen object list or patchwork by setting
 * non-public fields or calling a non-public method through reflection. Output is searched for
 * names, pixel positions, quoted texts and "[audio]" lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>A hidden-object round, from the title to the success screen or back.</summary>
public class RoundTests {
  /// <summary>
  /// Starts a fresh game and waits out the title (6 s) and the sliding picture (8 s), so the round
  /// can be tapped. Returns the command output.
  /// </summary>
  static string StartRound() {
    Play.Start();
    return Play.Do("wait 6", "press ButtonPlay", "wait 8");
  }

  /// <summary>
  /// Gives a world point's screen pixel in the "(x, y)" form that "show" prints. Math.Round rounds
  /// halves to even, so 412.5 gives 412.
  /// </summary>
  static string Pixel(Vector3 p) {
    Vector3 s = Camera.main.WorldToScreenPoint(p);
    return "(" + Math.Round(s.x) + ", " + Math.Round(s.y) + ")";
  }

  /// <summary>
  /// InvariantCulture keeps a dot as the decimal separator whatever the current culture.
  /// </summary>
  static string Tap(Vector3 p) => Play.Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));

  /// <summary>Taps every copy still to find, in list order, then shows the success screen.</summary>
  static string FindAll() {
    string output = "";
    foreach(PatchworkInstantiateScript.ObjectToFind o in Play.ToFind) {
      for(int j = 0; j < o.count; j++) {
        // Copy j of an object sits at Box(o.id + j). Copies already found are skipped, since a
        // second tap on a found copy is not detected.
        output += o.foundmulti[j] ? "" : Tap(Play.Box(o.id + j));
      }
    }
    // The 5 s wait lets the success screen appear before it is shown.
    return output + Play.Do("wait 5", "show");
  }

  static string List() {
    string list = "";
    foreach(PatchworkInstantiateScript.ObjectToFind o in Play.ToFind) {
      // Each line is the localized name, then " x N" when there are several copies, then a literal
      // backslash-n pair as "show" prints newlines. Two entries with counts 3 and 1 give "A x
      // 3\nB".
      list += Language.Get(o.name) + (o.count > 1 ? " x " + o.count : "") + "\\n";
    }
    // The last two characters are the trailing backslash-n pair, which is dropped before the text
    // is quoted.
    return "\"" + list.Substring(0, list.Length - 2) + "\"";
  }

  [Fact]
  public void PlayShowsARandomPatchworkAndTheThirdRoundIsASpeedRound() {
    Play.Start();
    // At 1.5 s into the slide, the picked patchwork's object layer is on screen; 6.5 s later it is
    // gone.
    string sliding = Play.Do("wait 6", "press ButtonPlay", "wait 1.5", "show");
    string output = Play.Do("wait 6.5", "show");
    Assert.Contains("object-" + Play.Flow.lastPlayedPatchwork, sliding);
    Assert.DoesNotContain("object-", output);
    foreach(GameObject tile in Play.Round.patchworkMeshX4Objects) {
      Assert.Contains(tile.name, output);
      Assert.Equal("patchwork", tile.renderer.material.mainTexture.name);
    }
    Assert.Contains(List(), output);
    Assert.DoesNotContain("Timer", output);
    string played = Play.Flow.lastPlayedPatchwork;
    // Rounds 1 and 2 are played to the end here, and each Next must load a different patchwork
    // from the one before. The loop variable names the round that follows.
    for(int round = 2; round <= 3; round++) {
      Assert.Equal(GameMode.Regular, Play.Temporary.gameMode);
      FindAll();
      output = Play.Do("press ButtonNext", "wait 10", "show");
      Assert.NotEqual(played, Play.Flow.lastPlayedPatchwork);
      played = Play.Flow.lastPlayedPatchwork;
    }
    Assert.Equal(GameMode.Speed, Play.Temporary.gameMode);
    // A Speed round lists only the first object, so only the first line is expected, followed by
    // the closing quote.
    Assert.Contains(List().Split("\\n")[0] + "\"", output);
    Assert.Contains("\"1:30\"", output);
    Assert.Contains("\"1:29\"", Play.Do("wait 1", "show"));
    // 1 s plus 79 s after 1:30 leaves 0:10, when the timer turns red.
    Assert.Contains("\"0:10\"", Play.Do("wait 79", "show"));
    Assert.Equal(Color.red, Play.Round.timerTextMesh.color);
    Assert.Contains("\"0:09\"", Play.Do("wait 1", "show"));
    Assert.Equal(Color.white, Play.Round.timerTextMesh.color);
    // 11 more seconds run past 0:00, and the round ends on "Time's up!".
    output = Play.Do("wait 11", "show");
    Assert.Contains("[audio] success", output);
    Assert.Contains("\"Time's up!\"", output);
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void TappingAnObjectFindsItAndTheLastOneOpensTheSuccessScreen() {
    StartRound();
    Vector3 box = Play.Box(Play.ToFind[0].id);
    string output = Tap(box) + Play.Do("show");
    Assert.Contains("[audio] found", output);
    Assert.DoesNotContain(Language.Get(Play.ToFind[0].name), output);
    // The particle sits at the found box, one unit toward the camera.
    Assert.Equal(box + Vector3.back, Play.Round.foundObjectParticle.transform.position);
    Assert.True(Play.Round.foundObjectParticle.isPlaying);
    Assert.Single(GameObject.FindGameObjectsWithTag("FoundParticle"));
    Assert.Equal(1, Play.Save.playerData.achievementProgress["ObjectsFound"]);
    output = FindAll();
    Assert.Contains("[audio] found-final", output);
    Assert.Contains("\"Well done!\"", output);
    Assert.Contains("\"Mistakes 0\"", output);
    Assert.Contains("ButtonNext", output);
    // The round's copies add up to six here, and all were tapped.
    Assert.Equal(6, Play.Temporary.objectsFound);
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void TappingEmptyPictureMarksAMistakeThereForASecond() {
    StartRound();
    // World point (0, 0) shows at pixel (512, 384), the centre of the 1024x768 view with the
    // camera at the origin.
    string output = Play.Do("tap 0 0", "show");
    Assert.Contains("MistakeMark (512, 384) [mistake]", output);
    Assert.DoesNotContain("[audio]", output);
    Assert.Equal(1, Play.Temporary.mistakesMade);
    Assert.DoesNotContain("MistakeMark", Play.Do("wait 1", "show"));
  }

  [Fact]
  public void HintMarksTheNextUnfoundObjectUntilItIsFound() {
    StartRound();
    // The second press adds no hint while one is already marked, so hintsUsed stays at 1.
    string output = Play.Do("press ButtonHint", "press ButtonHint", "show");
    Assert.Contains("HintMark " + Pixel(Play.Box(Play.ToFind[0].id)), output);
    Assert.Equal(1, Play.Temporary.hintsUsed);
    Assert.DoesNotContain("HintMark", Tap(Play.Box(Play.ToFind[0].id)) + Play.Do("show"));
    Assert.Contains("HintMark " + Pixel(Play.Box(Play.ToFind[1].id)), Play.Do("press ButtonHint", "show"));
    Assert.Equal(2, Play.Temporary.hintsUsed);
  }

  /// <summary>In English a list line speaks and is no mistake; else the tap falls on the picture.</summary>
  [Theory]
  [InlineData("EN", 0)]
  [InlineData("FR", 1)]
  public void ClickingALineOfTheListSpeaksThatObjectInEnglish(string language, int mistakes) {
    Play.Start();
    // The short wait lets the scene start before the language is switched.
    Play.Do("wait 0.1");
    Language.SwitchLanguage(language);
    Play.Do("wait 6", "press ButtonPlay", "wait 8");
    // The middle of the last line.
    tk2dTextMesh list = Play.Round.objectGUIListTextMesh;
    int last = Play.ToFind.Length - 1;
    // 0.2 units into the text and (last + 0.5) line heights down is the middle of the last line.
    // With six lines that is 5.5 heights below the list's origin. The point is converted with the
    // list's own camera from Program.CameraOf.
    Vector3 line = Program.CameraOf(list.gameObject).WorldToScreenPoint(list.transform.position + new Vector3(0.2f, -(last + 0.5f) * list.GetComponent<ObjectListScript>().lineHeight, 0f));
    string output = Play.Do("click " + Math.Round(line.x) + " " + Math.Round(line.y));
    // The object's key name is heard only when the language is English.
    Assert.Equal(language == "EN", output.Contains("[audio] " + Play.ToFind[last].name));
    Assert.Equal(mistakes, Play.Temporary.mistakesMade);
  }

  [Fact]
  public void DragPansInsideTheEdgesScrollDoubleClickAndButtonZoomZoom() {
    StartRound();
    Camera camera = Camera.main;
    // World units per pixel: 3.68 is half the view height, spread over 768 px, so about 0.00958.
    float unit = 2f * 3.68f / 768f;
    Assert.Equal(3.68f, camera.orthographicSize, 3);
    // A 200 px drag to the left moves the camera 200 px worth to the right.
    Play.Do("drag 500 400 300 400", "wait 1");
    Assert.Equal(200f * unit, camera.transform.position.x, 2);
    // A further 500 px to the right would put x near 6.7, but it stops at the edge, 3.2. The 200
    // px in y is within the edge.
    Play.Do("drag 600 300 100 100", "wait 1");
    Assert.Equal(3.2f, camera.transform.position.x, 2);
    Assert.Equal(200f * unit, camera.transform.position.y, 2);
    // Each scroll step scales the size by 0.65.
    Play.Do("scroll 1", "wait 1");
    Assert.Equal(3.68f * 0.65f, camera.orthographicSize, 3);
    // Five more steps would go below the minimum, so the size stops at 768/640 = 1.2.
    Play.Do("scroll 5", "wait 1");
    Assert.Equal(768f / 640f, camera.orthographicSize, 3);
    Play.Do("scroll -10", "wait 1");
    Assert.Equal(3.68f, camera.orthographicSize, 3);
    // A double click (two within 0.15 s) zooms in on the clicked point.
    Play.Do("dclick 412 284", "wait 1.5");
    Assert.Equal(768f / 640f, camera.orthographicSize, 3);
    Assert.Equal(3.2f - 100f * unit, camera.transform.position.x, 2);
    Play.Do("press ButtonZoom", "wait 1.5");
    Assert.Equal(3.68f, camera.orthographicSize, 3);
    Assert.Equal(Vector3.zero, camera.transform.position);
    // None of the drags, scrolls or clicks counts as a mistake.
    Assert.Equal(0, Play.Temporary.mistakesMade);
  }

  [Fact]
  public void BackCoversThePictureAndReturnsToTheSpinningTitle() {
    StartRound();
    Assert.Equal(0f, Camera.main.transform.eulerAngles.z);
    // Half a second after Back, the picture is still up, with the Patchwork0 cover over it.
    string covered = Play.Do("press ButtonBack", "wait 0.5", "show");
    Assert.Contains("object-" + Play.Flow.lastPlayedPatchwork, covered);
    Assert.Contains("Patchwork0", covered);
    string output = Play.Do("wait 6", "show");
    Assert.Contains("[audio] theme", output);
    Assert.Contains("ButtonPlay", output);
    Assert.DoesNotContain("Patchwork0", output);
    Assert.DoesNotContain("ObjectList", output);
    foreach(GameObject tile in Play.Round.patchworkMeshX4Objects) {
      Assert.False(tile.active);
      Assert.Null(tile.renderer.material.mainTexture);
    }
    // No Texture2D named "patchwork" is left once the round has been left.
    Assert.DoesNotContain(Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(Texture2D)), t => t.name), n => n == "patchwork");
    float angle = Camera.main.transform.eulerAngles.z;
    Play.Do("wait 1");
    // The title spins 5 degrees per second. Adding 360 before the modulo keeps the change positive
    // when the angle wraps.
    Assert.Equal(5f, (Camera.main.transform.eulerAngles.z - angle + 360f) % 360f, 1);
    Assert.DoesNotContain("Error", output);
  }

  /// <summary>New players' first rounds are Regular, the last tutorial one Speed, then one in five is Speed.</summary>
  [Theory]
  [InlineData(3, "R")]
  [InlineData(1, "S")]
  [InlineData(0, "RS")]
  public void PickingFollowsTheTutorialCountAndTheMode(int countdown, string modes) {
    Play.Start();
    Play.Do("wait 0.1");
    // The countdown is set after the start, so it takes effect from the first pick below.
    Play.Save.playerData.tutorialCountdown = countdown;
    string seen = "";
    for(int seed = 0; seed < 40; seed++) {
      // Seeds 0 to 39 make the 40 picks the same on every run.
      UnityEngine.Random.seed = seed;
      Play.Round.NewPatchwork("kitchen");
      int total = 0, multiples = 0;
      HashSet<string> names = new HashSet<string>();
      foreach(PatchworkInstantiateScript.ObjectToFind o in Play.ToFind) {
        Assert.True(names.Add(o.name));
        total += o.count;
        multiples += o.count > 1 ? 1 : 0;
      }
      if(Play.Temporary.gameMode == GameMode.Regular) {
        // A Regular round is either six single objects or one object with several copies.
        Assert.True(multiples == 0 ? total == 6 : Play.ToFind.Length == 1);
      }
      else {
        // In Speed, the copies before the last object stay at 19 or fewer, and the last object
        // brings the total to at least 20.
        Assert.InRange(total - Play.ToFind[Play.ToFind.Length - 1].count, 0, 19);
        Assert.True(total >= 20);
      }
      seen += Play.Temporary.gameMode == GameMode.Regular ? "R" : "S";
    }
    // The modes seen are reduced to "R", "S" or "RS" in that order, whatever order they appeared
    // in.
    Assert.Equal(modes, (seen.Contains("R") ? "R" : "") + (seen.Contains("S") ? "S" : ""));
  }

  [Fact]
  public void ARandomPatchworkIsNeverFinalNorTheOneJustPlayedUnlessItIsTheOnlyOne() {
    StartRound();
    Play.Save.playerData.patchworksUnlocked = new List<string> { "garden", "kitchen", "harbour", "final" };
    // NewRandomPatchwork is a non-public coroutine; one MoveNext runs it up to its first yield.
    MethodInfo pick = typeof(FlowControllerScript).GetMethod("NewRandomPatchwork", BindingFlags.Instance | BindingFlags.NonPublic);
    HashSet<string> seen = new HashSet<string>();
    for(int i = 0; i < 30; i++) {
      Play.Flow.lastPlayedPatchwork = "garden";
      ((IEnumerator)pick.Invoke(Play.Flow, new object[] { false })).MoveNext();
      seen.Add(Play.Flow.lastPlayedPatchwork);
    }
    // Starting from "garden" each time, 30 picks reach only the other two, never "final" or
    // "garden".
    Assert.Equal(new HashSet<string> { "kitchen", "harbour" }, seen);
    Play.Save.playerData.patchworksUnlocked = new List<string> { "garden", "final" };
    Play.Flow.lastPlayedPatchwork = "garden";
    // With no other choice the pick must still return. The 5000 ms wait fails the test rather than
    // letting it hang, and "garden" is kept.
    Assert.True(Task.Run(() => ((IEnumerator)pick.Invoke(Play.Flow, new object[] { false })).MoveNext()).Wait(5000));
    Assert.Equal("garden", Play.Flow.lastPlayedPatchwork);
  }

  /// <summary>A multiple, then a single: each copy counts once, the list and hint follow, Speed sees the first only.</summary>
  [Theory]
  [InlineData(GameMode.Regular)]
  [InlineData(GameMode.Speed)]
  public void ATapFindsEachCopyOnceAndSpeedLooksAtTheFirstObjectOnly(GameMode mode) {
    StartRound();
    // These are the first object with several copies and the first with one.
    int multiple = Array.FindIndex(Play.Objects, o => o.count > 1), single = Array.FindIndex(Play.Objects, o => o.count == 1);
    PatchworkInstantiateScript.ObjectToFind[] find = Array.ConvertAll(new[] { multiple, single }, id => new PatchworkInstantiateScript.ObjectToFind { id = id, name = Play.Objects[id].name, count = Play.Objects[id].count, foundmulti = new bool[Play.Objects[id].count] });
    // Sets the non-public list and its count so that the round has just these two entries.
    foreach(object[] f in new[] { new object[] { "objectsToFind", find }, new object[] { "findObjectsCount", 2 } }) {
      typeof(PatchworkInstantiateScript).GetField((string)f[0], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Play.Round, f[1]);
    }
    Play.Temporary.gameMode = mode;
    string first = Language.Get(find[0].name) + " x ";
    Play.Round.UpdateGUIList();
    Assert.Equal(first + find[0].count + "\n" + (mode == GameMode.Regular ? Language.Get(find[1].name) + "\n" : ""), Play.Round.objectGUIListTextMesh.text);
    // In Speed only the first entry can be found, so the single one is not detected yet.
    Assert.Equal(mode == GameMode.Regular, Play.Round.TouchObjectDetect(Play.Box(single)));
    Assert.True(Play.Round.TouchObjectDetect(Play.Box(multiple)));
    Assert.False(Play.Round.TouchObjectDetect(Play.Box(multiple)));
    // One copy found lowers the count shown: two copies give "x 1". In Regular the single one was
    // found at 307 and has left the list.
    Assert.Equal(first + (find[0].count - 1) + "\n", Play.Round.objectGUIListTextMesh.text);
    Play.Round.SendMessage("Hint");
    // The hint moves to the next unfound copy, multiple + 1.
    Assert.Equal(Play.Box(multiple + 1) + Vector3.back, Play.Round.hintObject.transform.position);
    for(int j = 1; j < find[0].count; j++) {
      Assert.True(Play.Round.TouchObjectDetect(Play.Box(multiple + j)));
    }
    // Once the multiple is done, Speed lets the single one be found. In Regular it was found
    // already, so this is false.
    Assert.Equal(mode == GameMode.Speed, Play.Round.TouchObjectDetect(Play.Box(single)));
  }
}
