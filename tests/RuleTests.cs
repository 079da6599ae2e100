using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>The rules the game's classes rest on, on the real objects of the started scene.</summary>
public class RuleTests {
  /// <summary>A piece of a 4x4 jigsaw (3 units a half board, so cells 1.5 apart), made from the scene's prefab.</summary>
  static PuzzleGamePieceScript Piece(int x, int y) {
    Play.Start();
    Play.Do("wait 0.1");
    Transform prefab = Play.Jigsaw.piecePrefab;
    PuzzleGamePieceScript piece = ((Transform)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity)).GetComponent<PuzzleGamePieceScript>();
    piece.Init(4, 3f, x, y, null);
    return piece;
  }

  static Vector3 Centre(int x, int y) {
    return new Vector3(1.5f * x - 2.25f, 1.5f * y - 2.25f, 0f);
  }

  [Theory]
  [InlineData(0)]
  [InlineData(1)]
  [InlineData(2)]
  [InlineData(3)]
  public void PieceCountsAsPlacedOnlyWhereTheTurnedBoardPutsIt(int rot) {
    PuzzleGamePieceScript piece = Piece(1, 0);
    Vector3 home = piece.transform.localPosition;
    piece.currentPosRot.rot = rot;
    piece.UpdateInitialRotation();
    // The whole board turned as the piece is turned carries its home cell here.
    Vector3 turned = piece.transform.localRotation * home;
    int placed = 0;
    for(int x = 0; x < 4; x++) {
      for(int y = 0; y < 4; y++) {
        piece.currentPosRot = new PosRot { x = x, y = y, rot = rot };
        piece.UpdateInitialRotation();
        bool there = Vector3.Distance(turned, Centre(x, y)) < 0.01f;
        Assert.Equal(there ? rot : -1, piece.isInCorrectPosition);
        placed += there ? 1 : 0;
      }
    }
    Assert.Equal(1, placed);
  }

  [Theory]
  [InlineData(1.4f, 0.1f, 2, 1)]   // by the next cell: snaps there
  [InlineData(0.3f, 0.8f, 1, 2)]   // past half a cell, within sqrt(size^2+0.25): snaps
  [InlineData(0.85f, 0.85f, 1, 1)] // near a corner, out of every cell's reach: stays
  [InlineData(-3f, 0f, 1, 1)]      // off the board: stays
  public void DropSnapsToTheNearestCellOnlyWithinReachAndSpringsThere(float dx, float dy, int x, int y) {
    PuzzleGamePieceScript piece = Piece(1, 1);
    piece.currentPosRot.rot = 3;
    int grabs = 0, releases = 0;
    PuzzleGamePieceScript.PuzzleHandlerDelegate grab = () => grabs++, release = () => releases++;
    PuzzleGamePieceScript.puzzleGrabEvent += grab;
    PuzzleGamePieceScript.puzzleReleaseEvent += release;
    try {
      Assert.False(piece.StartDrag(2, 1));
      Assert.True(piece.StartDrag(1, 1));
      for(int i = 0; i < 30; i++) {
        piece.Drag(new Vector3(dx, dy, 0f));
      }
      PosRot drop = piece.DragEnd();
      Assert.Equal(new PosRot { x = x, y = y, rot = 3 }, drop);
      Assert.Equal(new PosRot { x = 1, y = 1, rot = 3 }, piece.currentPosRot);
      Assert.Equal(piece.currentPosRot, piece.DragEnd());
      Assert.Equal(1, grabs);
      Assert.Equal(1, releases);
    }
    finally {
      PuzzleGamePieceScript.puzzleGrabEvent -= grab;
      PuzzleGamePieceScript.puzzleReleaseEvent -= release;
    }
    piece.currentPosRot.x = x;
    piece.currentPosRot.y = y;
    piece.SpringBack();
    Play.Do("wait 0.6");
    // EaseInOut ends at 1, so the piece ends exactly on its cell at its own size.
    Assert.True(Vector3.Distance(Centre(x, y), piece.transform.localPosition) < 1e-5f);
    Assert.True(Vector3.Distance(Vector3.one, piece.transform.localScale) < 1e-5f);
  }

  [Fact]
  public void AchievementAddsOrSetsAndCompletesOnceAtItsTarget() {
    Play.Start();
    Play.Do("wait 0.1");
    SaveDataScript save = Play.Save;
    Queue pops = Play.Get<GroupAchievementPopControllerScript>("GroupAchievementPop").achievementQueue;
    save.AchievementProgress("ObjectsFound", 5, false);
    save.AchievementProgress("ObjectsFound", 5, false);
    Assert.Equal(10, save.playerData.achievementProgress["ObjectsFound"]);
    save.AchievementProgress("ObjectsFound", 12, true);
    Assert.Equal(12, save.playerData.achievementProgress["ObjectsFound"]);
    Assert.Empty(save.playerData.achievementsComplete);
    Assert.Empty(pops);
    save.AchievementProgress("ObjectsFound", 30, false);
    save.AchievementProgress("ObjectsFound", 1, false);
    save.AchievementProgress("ObjectsFound", 5, true);
    save.AchievementProgress("NoSuchAchievement", 1, false);
    Assert.Equal(20, save.playerData.achievementProgress["ObjectsFound"]);
    Assert.Equal(new[] { "ObjectsFound" }, save.playerData.achievementsComplete);
    Assert.Equal(new object[] { "ObjectsFound" }, pops.ToArray());
  }

  [Fact]
  public void ButtonSendsOnlyWhenReleasedOverItAndEveryCaptureIsReleasedOnce() {
    Play.Start();
    Play.Do("wait 6");
    int captures = 0, releases = 0;
    ButtonScript.ButtonHandlerDelegate capture = b => captures++, release = b => releases++;
    ButtonScript.buttonCaptureEvent += capture;
    ButtonScript.buttonReleaseEvent += release;
    try {
      // ButtonOptions is at (512, 294): pressed and dragged off, then pressed off and dragged on.
      string output = Play.Do("drag 512 294 900 400", "drag 900 400 512 294", "show");
      Assert.Equal(1, captures);
      Assert.Equal(1, releases);
      Assert.Contains("ButtonOptions", output);
      // Held while it hides: the hiding releases it, the mouse up sends nothing.
      Input.SetMousePosition(new Vector3(512f, 294f, 0f));
      Input.SetMouseButton(0, true);
      Program.Frame();
      Play.Get<ButtonScript>("ButtonOptions").SendMessage("Hide");
      Assert.Equal(2, releases);
      Input.SetMouseButton(0, false);
      output = Play.Do("wait 1", "show");
      Assert.Equal(2, captures);
      Assert.Equal(2, releases);
      Assert.DoesNotContain("ButtonOptions", output);
      Assert.DoesNotContain("ButtonSfx", output);
      output = Play.Do("press ButtonPlayer", "wait 2", "show");
      Assert.Equal(3, captures);
      Assert.Equal(3, releases);
      Assert.Contains("ButtonPlayer2", output);
      Assert.DoesNotContain("Error", output);
    }
    finally {
      ButtonScript.buttonCaptureEvent -= capture;
      ButtonScript.buttonReleaseEvent -= release;
    }
  }
}
