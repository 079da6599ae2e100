/*
 * Starts the game through Play, drives it with scripted commands, and checks that the screen size
 * and the player's data go into the prefs file whose path Play.Start returns and come back when
 * Play.Start is given that path again. Text from every "show" is added to one output string, and
 * each test ends by checking that string for "Error".
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The screen's size and the player's progress, kept from one start to the next.</summary>
public class ResolutionTests {
  [Fact]
  public void HoldingRResetsTo800x600AndTheAnchorsFollow() {
    string prefs = Play.Start();
    // Holding R for 0.5 s leaves the 1024-wide full screen as it is. Holding it for 2.5 s further
    // down switches to 800x600 windowed.
    string output = Play.Do("wait 6", "press ButtonPlay", "wait 8", "key R 0.5", "wait 2", "show");
    Assert.True(Screen.fullScreen);
    Assert.Equal(1024, Screen.width);
    Assert.Contains("screenwidth=1024", File.ReadAllText(prefs));
    Assert.Contains("ButtonBack (903, 40)", output);
    output += Play.Do("key R 2.5", "show");
    Assert.Equal(600, Screen.height);
    Assert.False(Screen.fullScreen);
    Assert.Contains("screenwidth=800\nscreenheight=600\nfullscreen=0", File.ReadAllText(prefs).Replace("\r", ""));
    // The buttons' positions after the switch are checked against the new screen size.
    Assert.Contains("ButtonBack (705, 31)", output);
    Assert.Contains("ButtonZoom (94, 31)", output);
    // cameraZoomMin is a non-public field read through Play.Field. It is the screen height over
    // 640, so 600 px gives 0.9375.
    Assert.Equal(600f / 640f, (float)Play.Field(Camera.main.GetComponent<CameraDragScript>(), "cameraZoomMin"));
    // Restarting with the same prefs path must read back the 800x600 windowed setting.
    Play.Start(prefs);
    output += Play.Do("wait 6", "show");
    Assert.Equal(800, Screen.width);
    Assert.False(Screen.fullScreen);
    Assert.Contains("PuzzleIcon (760, 568)", output);
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void ASecondStartKeepsTheCurrentPlayersProgress() {
    string prefs = Play.Start();
    string output = Play.Do("wait 6", "press ButtonPlayer", "wait 1", "press ButtonPlayer2", "wait 2", "press ButtonOptions", "wait 1",
      "press ButtonSfx", "press ButtonLanguage", "wait 1", "press ButtonPL", "wait 2");
    // As a solved jigsaw does.
    Play.Save.UnlockPatchwork("harbour");
    // The round's found count is kept in found and compared below with the progress that survives
    // the restart.
    output += Play.Do("press ButtonPlay", "wait 8") + Play.Find(100) + Play.Do("wait 1");
    int found = Play.Temporary.objectsFound;
    output += Play.Do("wait 6", "press ButtonNext", "wait 3");
    Play.Start(prefs);
    output += Play.Do("wait 6", "show");
    Assert.Contains("\"Patchworki 3/4\"", output);
    Assert.Contains("\"1/9\"", output);
    SaveDataScript save = Play.Save;
    // ButtonPlayer2 was chosen above, and the saved index for it is 1.
    Assert.Equal(1, save.currentPlayer);
    Assert.Equal(2, save.playerData.tutorialCountdown);
    Assert.Equal(found, save.playerData.achievementProgress["ObjectsFound"]);
    Assert.Contains("PatchworksUnlocked", save.playerData.achievementsComplete);
    output += Play.Do("press ButtonOptions", "wait 1", "show");
    Assert.Contains("\"Efekty dźwiękowe: wył.\"", output);
    Assert.DoesNotContain("Error", output);
  }
}
