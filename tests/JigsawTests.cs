/*
 * Drives the game through Play's typed commands, from the title into a won hidden-object round,
 * its success screen and the jigsaw that the won pieces open, and checks the printed output, the
 * save data and scene objects. Player gives a test a fresh prefs file with a chosen piece count
 * and unlocked patchworks. Piece, Point and Pixel turn a board cell into the screen pixel that
 * drag and click commands need, computed anew each time because the puzzle camera turns. Target
 * gives a piece's cell and turn when the picture lies turned, and Solve uses both to finish a
 * board. Every test first calls Play.Start, because the engine's state is shared and kept between
 * calls.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The success screen, the pieces won there and the jigsaw they open.</summary>
public class JigsawTests {
  /// <summary>A fresh player with these pieces (and more patchworks unlocked) at the title.</summary>
  static SaveDataScript Player(int pieces, params string[] unlocked) {
    // With no prefs argument Start uses a new, empty prefs file, so earlier tests leave nothing
    // behind; the short wait runs the game before its save object is read and edited.
    Play.Start();
    Play.Do("wait 0.1");
    SaveDataScript save = Play.Save;
    foreach(string name in unlocked) {
      save.UnlockPatchwork(name);
    }
    // The count is set after any unlocks and written with Save, so the screens that follow start
    // from exactly this many pieces.
    save.playerData.puzzlePieces = pieces;
    save.Save();
    return save;
  }

  /// <summary>
  /// A piece is named by the cell it belongs on when the picture is unturned: Solve drags Piece(x,
  /// y) to Target(x, y, 0), whose x and y are the same.
  /// </summary>
  static PuzzleGamePieceScript Piece(int x, int y) {
    return Play.Get<PuzzleGamePieceScript>("Piece " + x + " " + y);
  }

  /// <summary>The screen pixel of a board cell, as the turning puzzle camera shows it now.</summary>
  static Vector3 Point(PosRot cell) {
    // dim, the board's side in pieces, is a private field, so it is read through Play.Field.
    GroupPuzzleGameControllerScript g = Play.Jigsaw;
    int dim = (int)Play.Field(g, "dim");
    float s = g.screenSize / dim;
    // The cell centre on the board is 2s·i − (dim − 1)·s per axis. With dim 2 and s 1.5 this gives
    // −1.5 and 1.5, the 3x − 1.5 that the swap test expects. The point then goes through the
    // board's transform and the camera's current pose, so a camera still turning gives the pixel
    // where the cell shows now.
    return g.puzzleCamera.WorldToScreenPoint(g.board.TransformPoint(new Vector3(2 * s * cell.x - (dim - 1) * s, 2 * s * cell.y - (dim - 1) * s, 0f)));
  }

  static string Pixel(PosRot cell) {
    Vector3 p = Point(cell);
    // Rounded so that the drag and click command text carries whole pixel numbers.
    return Math.Round(p.x) + " " + Math.Round(p.y);
  }

  /// <summary>Where piece (x, y) belongs when the whole picture lies turned k quarters.</summary>
  static PosRot Target(int x, int y, int k) {
    // d is the highest cell index. The tables map the home cell (x, y) for k quarters: k 0 gives
    // (x, y), k 1 gives (y, d−x), k 2 gives (d−x, d−y) and k 3 gives (d−y, x). With d 1, piece (1,
    // 0) goes to (0, 0), (0, 1) and (1, 1) for k 1 to 3. A k outside 0 to 3 throws, because it
    // indexes the arrays.
    int d = (int)Play.Field(Play.Jigsaw, "dim") - 1;
    int[] cx = { x, y, d - x, d - y }, cy = { y, d - x, d - y, x };
    return new PosRot { x = cx[k], y = cy[k], rot = k };
  }

  /// <summary>Drags each piece onto its cell (swapping), then clicks it round to its turn.</summary>
  static string Solve() {
    string output = "";
    int dim = (int)Play.Field(Play.Jigsaw, "dim");
    // Pieces are handled in home-cell order. Each earlier piece already sits on its own target, so
    // a drag that swaps out whatever is on the current target never moves one of them.
    for(int i = 0; i < dim * dim; i++) {
      PuzzleGamePieceScript piece = Piece(i % dim, i / dim);
      PosRot target = Target(i % dim, i / dim, 0);
      if(piece.currentPosRot.x != target.x || piece.currentPosRot.y != target.y) {
        // Only a piece that is off its cell is dragged; the wait lets the drop finish before
        // positions are read again.
        output += Play.Do("drag " + Pixel(piece.currentPosRot) + " " + Pixel(target), "wait 0.3");
      }
      // Clicks until the turn reads 0, taking the pixel from the piece's current cell on every
      // pass.
      while(piece.currentPosRot.rot != 0) {
        output += Play.Do("click " + Pixel(piece.currentPosRot));
      }
    }
    return output;
  }

  [Fact]
  public void WonRoundShowsTheResultAndItsPieceFliesIntoTheCounter() {
    // The prefs path is kept so that the game can be restarted on the same file later, which shows
    // whether the won piece was saved.
    string prefs = Play.Start();
    // The title takes a few seconds; eight seconds into the round, Play.Find taps every listed
    // object at its box, winning at once.
    Play.Do("wait 6", "press ButtonPlay", "wait 8");
    Play.Find();
    string output = Play.Do("wait 6", "show");
    Assert.Contains("[audio] success", output);
    Assert.Contains("TextResult (512, 584) \"Well done!\"", output);
    // The time must be a single digit of seconds, since every object was found right after the
    // round began.
    Assert.Matches("TextTime .* \"Time 0:0\\d\"", output);
    Assert.Contains("\"Mistakes 0\"", output);
    Assert.Contains("\"Hints 0\"", output);
    Assert.Contains("ButtonNext", output);
    Assert.DoesNotContain("ButtonJigsaw", output);
    Assert.Contains("BigPuzzle", output);
    // The counter still reads 0/4 on the success screen; the won piece is counted only after
    // ButtonNext, as the next show checks.
    Assert.Contains("\"0/4\"", output);
    Assert.True(Play.Get<FireworksParticleScript>("Fireworks").gameObject.active);
    // A new player's countdown is 3, as PlayersDoNotShareProgress checks, so a single won round
    // takes it to 2.
    Assert.Equal(2, Play.Save.playerData.tutorialCountdown);
    output += Play.Do("press ButtonNext", "wait 1", "show");
    // output now holds two shows; Shown keeps only the last one, so text that has since vanished
    // cannot match.
    Assert.Contains("\"1/4\"", Play.Shown(output));
    Assert.DoesNotContain("BigPuzzle", Play.Shown(output));
    output = Play.Do("wait 12", "show");
    Assert.Contains("[audio] puzzle", output);
    Assert.Contains("ButtonHint", output);
    Assert.DoesNotContain("TextResult", output);
    Assert.False(Play.Get<FireworksParticleScript>("Fireworks").gameObject.active);
    // Restarting on the same prefs file shows that the count of 1/4 came from the saved data.
    Play.Start(prefs);
    output += Play.Do("wait 6", "show");
    Assert.Contains("\"1/4\"", output);
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void FourthPieceOpensTheJigsawFromSuccessAndSolvingItUnlocksHarbour() {
    // Three pieces held, so this win brings the fourth a 2x2 board needs, and the success screen
    // offers ButtonJigsaw.
    SaveDataScript save = Player(3);
    Play.Do("wait 6", "press ButtonPlay", "wait 8");
    Play.Find();
    string output = Play.Do("wait 6", "show");
    Assert.Contains("ButtonJigsaw", output);
    Assert.Contains("BigPuzzle", output);
    output = Play.Do("press ButtonJigsaw", "wait 9", "show");
    Assert.Equal(4, save.playerData.puzzlePieces);
    Assert.Contains("[audio] jigsaw", output);
    Assert.Contains("ButtonBack", output);
    // Piece 1 1 and no Piece 2 0 means a 2x2 board for four pieces.
    Assert.Contains("Piece 1 1", output);
    Assert.DoesNotContain("Piece 2 0", output);
    Assert.DoesNotContain("TextPuzzleCount", output);
    Assert.DoesNotContain("Patchwork0", output);
    output = Solve() + Play.Do("show");
    Assert.True(Play.Get<FlashScreenScript>("FlashScreen").gameObject.active);
    Assert.Contains("ButtonSolved", output);
    Assert.DoesNotContain("ButtonBack", output);
    Assert.Contains("harbour", save.playerData.patchworksUnlocked);
    Assert.Equal("final", save.nextPatchworkToUnlock.patchworkName);
    // Solving spends the pieces and moves the next unlock on from harbour to final.
    Assert.Equal(0, save.playerData.puzzlePieces);
    output += Play.Do("wait 4");
    Assert.Equal(17.65f, Play.Jigsaw.puzzleCamera.orthographicSize, 2);
    // Four seconds after solving, the puzzle camera is expected to have turned back upright: its
    // up vector matches the main camera's within 0.01.
    Assert.True(Vector3.Distance(Camera.main.transform.rotation * Vector3.up, Play.Jigsaw.puzzleCamera.transform.rotation * Vector3.up) < 0.01f);
    output += Play.Do("press ButtonSolved", "wait 12", "show");
    Assert.Equal("harbour", Play.Flow.lastPlayedPatchwork);
    Assert.Contains("[audio] puzzle", output);
    Assert.Contains("ButtonHint", Play.Shown(output));
    Assert.DoesNotContain("Piece", Play.Shown(output));
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void FinalJigsawFromTheTitleKeepsItsPiecesOnBackAndEndsAtTheTitle() {
    // Nine pieces and harbour unlocked, so the next patchwork is final, whose jigsaw is 3x3 (Piece
    // 2 2) and can be opened from the title.
    SaveDataScript save = Player(9, "harbour");
    string output = Play.Do("wait 6", "show", "press ButtonJigsaw", "wait 3", "show");
    Assert.Contains("\"9/9\"", output);
    Assert.Contains("Piece 2 2", output);
    output = Play.Do("press ButtonBack", "wait 3", "show");
    Assert.Contains("[audio] theme", output);
    Assert.Contains("ButtonJigsaw", output);
    Assert.Contains("\"9/9\"", output);
    Assert.DoesNotContain("Piece", output);
    // Leaving the board with ButtonBack spends no pieces.
    Assert.Equal(9, save.playerData.puzzlePieces);
    output = Play.Do("press ButtonJigsaw", "wait 3") + Solve() + Play.Do("press ButtonSolved", "wait 3", "show");
    string title = Play.Shown(output);
    Assert.Contains("\"Patchworks 4/4\"", title);
    Assert.Contains("ButtonPlay", title);
    Assert.DoesNotContain("ButtonJigsaw", title);
    Assert.DoesNotContain("TextPuzzleCount", title);
    Assert.DoesNotContain("Piece", title);
    // Once the last patchwork is won, nothing is left to unlock, so the next patchwork's name is
    // null and the title hides the jigsaw button and the counter.
    Assert.Null(save.nextPatchworkToUnlock.patchworkName);
    Assert.DoesNotContain("Error", output);
  }

  /// <summary>
  /// Piece (0, 0) two quarters short, the others (in the order 0 0, 1 0, 0 1, 1 1) where the
  /// turns put them: the first click does not solve it, the second does only for one turn.
  /// </summary>
  [Theory]
  [InlineData("0000", true)]
  [InlineData("1111", true)]
  [InlineData("2222", true)]
  [InlineData("3333", true)]
  [InlineData("0301", false)]
  public void SolvedOnlyWhenEveryPieceSitsRightInOneBoardTurn(string turns, bool solved) {
    // For "0301", piece (0, 0) goes to (0, 0) turned 2, (1, 0) to (1, 1) turned 3, (0, 1) to (0,
    // 1) turned 0 and (1, 1) to (1, 0) turned 1. Every cell is filled, but the turns differ, so
    // two clicks do not solve it.
    SaveDataScript save = Player(4);
    Play.Do("wait 6", "press ButtonJigsaw", "wait 2");
    for(int i = 0; i < 4; i++) {
      PuzzleGamePieceScript piece = Piece(i % 2, i / 2);
      // currentPosRot is written directly rather than by drags; the digit, minus '0', is the turn
      // k for this piece.
      piece.currentPosRot = Target(i % 2, i / 2, turns[i] - '0');
      // Only the first piece gets two extra quarters, kept in 0 to 3 by % 4, so it is two clicks
      // from its turn.
      piece.currentPosRot.rot = (piece.currentPosRot.rot + (i == 0 ? 2 : 0)) % 4;
      piece.UpdateInitialRotation();
      piece.SpringBack();
    }
    // The wait lets the placed pieces settle before the click; the pixel is read from the piece's
    // cell as it stands.
    string output = Play.Do("wait 0.6", "click " + Pixel(Piece(0, 0).currentPosRot), "show");
    Assert.DoesNotContain("ButtonSolved", output);
    Assert.DoesNotContain("harbour", save.playerData.patchworksUnlocked);
    output = Play.Do("click " + Pixel(Piece(0, 0).currentPosRot), "show");
    Assert.Equal(solved, output.Contains("ButtonSolved"));
    Assert.Equal(solved, save.playerData.patchworksUnlocked.Contains("harbour"));
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void DropOnAnotherCellSwapsBothAndOneOutOfReachSpringsBack() {
    Player(4);
    Play.Do("wait 6", "press ButtonJigsaw", "wait 2");
    PuzzleGamePieceScript a = Piece(0, 0);
    // to is the other column in the same row; its rot is left at 0, because only x and y are used
    // as a cell.
    PosRot from = a.currentPosRot, to = new PosRot { x = 1 - from.x, y = from.y };
    // b starts as Piece(0, 0) and becomes whichever of the other three reports IsHover on the
    // target cell.
    PuzzleGamePieceScript b = Piece(0, 0);
    foreach(PuzzleGamePieceScript other in new[] { Piece(1, 0), Piece(0, 1), Piece(1, 1) }) {
      b = other.IsHover(to.x, to.y) ? other : b;
    }
    // b's turn is taken before the drag so that the swap can be checked to keep it.
    int bRot = b.currentPosRot.rot;
    // Held halfway: the highlight rides on the dragged piece.
    Vector3 p = Point(from), q = Point(to);
    Input.SetMousePosition(p);
    // The button is pressed and one frame is run at the start pixel before the mouse moves, so the
    // press begins on piece a.
    Input.SetMouseButton(0, true);
    Program.Frame();
    Input.SetMousePosition(Vector3.Lerp(p, q, 0.5f));
    Play.Do("wait 0.2");
    GameObject highlight = Play.Jigsaw.highlightPiece;
    Assert.True(highlight.active);
    Assert.True(Vector3.Distance(a.transform.position, highlight.transform.position) < 0.2f);
    // Halfway between the columns, the board's local x is 0 (cells at −1.5 and 1.5), while y stays
    // on a's row.
    Assert.True(Vector3.Distance(a.transform.position, Play.Jigsaw.board.TransformPoint(new Vector3(0f, 3f * from.y - 1.5f, 0f))) < 0.2f);
    Input.SetMousePosition(q);
    Play.Do("wait 0.1");
    Input.SetMouseButton(0, false);
    Play.Do("wait 0.6");
    Assert.False(highlight.active);
    // The swap keeps each piece's turn: a takes the target cell with its own rot, and b takes a's
    // old cell with bRot.
    Assert.Equal(new PosRot { x = to.x, y = to.y, rot = from.rot }, a.currentPosRot);
    Assert.Equal(new PosRot { x = from.x, y = from.y, rot = bRot }, b.currentPosRot);
    // A drop at pixel 1010 700 must leave both pieces where they were, and a must return exactly
    // to its cell's local position.
    string output = Play.Do("drag " + Pixel(to) + " 1010 700", "wait 0.6");
    Assert.Equal(new PosRot { x = to.x, y = to.y, rot = from.rot }, a.currentPosRot);
    Assert.Equal(new PosRot { x = from.x, y = from.y, rot = bRot }, b.currentPosRot);
    Assert.True(Vector3.Distance(new Vector3(3f * to.x - 1.5f, 3f * to.y - 1.5f, 0f), a.transform.localPosition) < 1e-4f);
    Assert.DoesNotContain("Error", output);
  }

  /// <summary>No piece for a speed round run out, nor once the pieces suffice or nothing is left to unlock.</summary>
  [Theory]
  [InlineData(0, false, "Time's up!", false, true)]
  [InlineData(4, false, "Well done!", true, true)]
  [InlineData(0, true, "Well done!", false, false)]
  public void PieceIsEarnedOnlyByAWonRoundWhileOneIsNeeded(int pieces, bool allUnlocked, string result, bool jigsaw, bool counter) {
    // Unlocking harbour and final leaves nothing to unlock.
    SaveDataScript save = allUnlocked ? Player(pieces, "harbour", "final") : Player(pieces);
    // The countdown is set for each case before the round starts.
    save.playerData.tutorialCountdown = result == "Time's up!" ? 1 : 3;
    Play.Do("wait 6", "press ButtonPlay", "wait 8");
    // Only the winning case finds the objects; otherwise the 92-second wait lets the time run out.
    if(result == "Well done!") {
      Play.Find();
    }
    string output = Play.Do("wait 92", "show");
    Assert.Contains("\"" + result + "\"", output);
    Assert.Equal(result == "Well done!", Play.Get<FireworksParticleScript>("Fireworks").gameObject.active);
    // None of the three rows earns a piece: winPuzzle stays false and BigPuzzle never shows. The
    // jigsaw button appears only when the pieces already suffice, and the counter is hidden once
    // nothing is left to unlock.
    Assert.False(save.temporaryPlayerData.winPuzzle);
    Assert.DoesNotContain("BigPuzzle", output);
    Assert.Equal(jigsaw, output.Contains("ButtonJigsaw"));
    Assert.Equal(counter, output.Contains("TextPuzzleCount"));
    output += Play.Do("press ButtonNext", "wait 3");
    // The piece count is unchanged in every row, even after ButtonNext.
    Assert.Equal(pieces, save.playerData.puzzlePieces);
    Assert.DoesNotContain("Error", output);
  }
}
