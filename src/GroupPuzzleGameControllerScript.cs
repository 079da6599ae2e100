/*
 * Runs the jigsaw that unlocks the waiting patchwork. Show builds the pieces from that patchwork's
 * title picture, shuffles them into an unsolved layout and starts play; Update drags a pressed
 * piece and swaps it with the one on the drop cell, a single click turns a piece, and each change
 * goes through CheckSolved. Solving unlocks the patchwork, turns the camera to the background and
 * offers the solved button; Hide removes the pieces and frees the texture and material that Show
 * made.
 */
using UnityEngine;
using System.Collections;

public class GroupPuzzleGameControllerScript : MonoBehaviour {
  public Transform groupGlobal;
  public Camera puzzleCamera;
  public Transform board;
  public Transform piecePrefab;
  public GameObject highlightPiece;
  public GameObject buttonBack;
  public GameObject buttonSolved;
  public float screenSize;

  SaveDataScript saveDataScript;
  RotatePuzzleCameraScript rotatePuzzleCameraScript;
  float cameraSize;
  Quaternion cameraRotation;
  Transform highlightParent;

  string patchworkName;
  int dim;
  Material material;
  PuzzleGamePieceScript[] pieces;
  PuzzleGamePieceScript draggedPiece;
  Vector3 dragStart;
  bool playing;
  /// <summary>
  /// Counts the buttons now holding the pointer, from ButtonScript's capture and release events; a
  /// drag starts only at zero, so pressing a button grabs no piece.
  /// </summary>
  int buttonCaptureCount;

  void Awake() {
    saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
    rotatePuzzleCameraScript = puzzleCamera.GetComponent<RotatePuzzleCameraScript>();
    // Matching the background leaves the camera turned and zoomed out; the next jigsaw starts
    // from the scene's values again.
    cameraSize = puzzleCamera.orthographicSize;
    cameraRotation = puzzleCamera.transform.localRotation;
    highlightParent = highlightPiece.transform.parent;
  }

  void OnEnable() {
    ButtonScript.buttonCaptureEvent += onButtonCaptureEvent;
    ButtonScript.buttonReleaseEvent += onButtonReleaseEvent;
    ClickInputScript.singleClickEvent += onSingleClickEvent;
  }

  void OnDisable() {
    ButtonScript.buttonCaptureEvent -= onButtonCaptureEvent;
    ButtonScript.buttonReleaseEvent -= onButtonReleaseEvent;
    ClickInputScript.singleClickEvent -= onSingleClickEvent;
  }

  void onButtonCaptureEvent(ButtonScript source) {
    buttonCaptureCount++;
  }

  void onButtonReleaseEvent(ButtonScript source) {
    buttonCaptureCount--;
  }

  /// <summary>
  /// The jigsaw of the waiting patchwork's title picture, dim by dim pieces, shuffled in cells
  /// and quarter turns; each piece springs from its own cell to its shuffled one.
  /// </summary>
  public IEnumerator Show() {
    FlowControllerScript.PatchworkUnlockInfo next = saveDataScript.nextPatchworkToUnlock;
    patchworkName = next.patchworkName;
    // 9 pieces give dim 3; a count that is not square is truncated, so 10 also gives 3.
    dim = (int)Mathf.Sqrt(next.puzzlePieces);

    Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, true);
    TextAsset textAsset = (TextAsset)Resources.Load("TitlePNG/title-" + patchworkName + ".png", typeof(TextAsset));
    texture.LoadImage(textAsset.bytes);
    texture.wrapMode = TextureWrapMode.Clamp;
    material = new Material(Shader.Find("Unlit/Texture"));
    material.mainTexture = texture;

    puzzleCamera.orthographicSize = cameraSize;
    puzzleCamera.transform.localRotation = cameraRotation;
    puzzleCamera.gameObject.active = true;

    pieces = new PuzzleGamePieceScript[dim * dim];
    for(int y = 0; y < dim; y++) {
      for(int x = 0; x < dim; x++) {
        Transform piece = Instantiate(piecePrefab, board.position, board.rotation) as Transform;
        piece.parent = board;
        piece.name = "Piece " + x + " " + y;
        PuzzleGamePieceScript pieceScript = piece.GetComponent<PuzzleGamePieceScript>();
        pieceScript.highlightPiece = highlightPiece;
        pieceScript.guiCamera = puzzleCamera;
        pieceScript.Init(dim, screenSize, x, y, material);
        // Index y*dim+x is the home cell: with dim 3, the piece at x 1, y 2 is index 7.
        pieces[y * dim + x] = pieceScript;
      }
    }

    int[] cells = new int[pieces.Length];
    // Shuffles the cell numbers (Fisher–Yates, with j from 0 to i because the int Range excludes
    // its maximum). Piece i then gets cells[i], with column cells[i]%dim and row cells[i]/dim,
    // plus a turn of 0 to 3. All of this repeats while the layout happens to be solved.
    do {
      for(int i = 0; i < cells.Length; i++) {
        cells[i] = i;
      }
      for(int i = cells.Length - 1; i > 0; i--) {
        int j = Random.Range(0, i + 1);
        int cell = cells[i];
        cells[i] = cells[j];
        cells[j] = cell;
      }
      for(int i = 0; i < pieces.Length; i++) {
        pieces[i].currentPosRot.x = cells[i] % dim;
        pieces[i].currentPosRot.y = cells[i] / dim;
        pieces[i].currentPosRot.rot = Random.Range(0, 4);
        pieces[i].UpdateInitialRotation();
      }
    } while(IsSolved());

    foreach(PuzzleGamePieceScript piece in pieces) {
      piece.SpringBack();
    }

    highlightPiece.GetComponent<PuzzleGameHighlightScript>().Init(dim, screenSize);
    highlightPiece.active = false;

    yield return null;

    buttonBack.SetActiveRecursively(true);
    playing = true;
  }

  Vector3 BoardPoint(Vector3 screenPoint) {
    // Converts screen pixels to board-local coordinates through the puzzle camera, so hit tests
    // follow the board however it is placed or turned.
    return board.InverseTransformPoint(puzzleCamera.ScreenToWorldPoint(screenPoint));
  }

  /// <summary>
  /// The board spans -screenSize..screenSize on both axes, dim cells a side; outside it gives a
  /// cell no piece is on.
  /// </summary>
  int Cell(float boardCoordinate) {
    // With screenSize 1 and dim 3, coordinate 0 gives floor(1 × 3 / 2) = 1, the middle cell, and
    // -1 gives 0.
    return Mathf.FloorToInt((boardCoordinate + screenSize) * dim / (2f * screenSize));
  }

  void Update() {
    // A drag under way always ends on release, so every grab event gets its release.
    if(draggedPiece != null) {
      if(Input.GetMouseButton(0)) {
        draggedPiece.Drag(BoardPoint(Input.mousePosition) - dragStart);
      }
      else {
        EndDrag();
      }
    }
    else if(playing && buttonCaptureCount == 0 && Input.GetMouseButtonDown(0)) {
      dragStart = BoardPoint(Input.mousePosition);
      // The first piece that StartDrag accepts at the pressed cell is taken; if none accepts, no
      // drag starts.
      foreach(PuzzleGamePieceScript piece in pieces) {
        if(piece.StartDrag(Cell(dragStart.x), Cell(dragStart.y))) {
          draggedPiece = piece;
          piece.Highlight(true);
          break;
        }
      }
    }
  }

  /// <summary>
  /// Dropped on another cell, the dragged piece and the piece there swap cells; turns stay.
  /// </summary>
  void EndDrag() {
    // drop is read as the cell under the release, while currentPosRot still holds the cell the
    // piece left.
    PosRot drop = draggedPiece.DragEnd();
    PosRot from = draggedPiece.currentPosRot;
    if(drop.x != from.x || drop.y != from.y) {
      foreach(PuzzleGamePieceScript piece in pieces) {
        // The piece on the drop cell, if any, takes the vacated cell; if none is found, only the
        // dragged piece moves.
        if(piece.IsHover(drop.x, drop.y)) {
          piece.currentPosRot.x = from.x;
          piece.currentPosRot.y = from.y;
          piece.SpringBack();
          break;
        }
      }
      draggedPiece.currentPosRot.x = drop.x;
      draggedPiece.currentPosRot.y = drop.y;
    }
    draggedPiece.SpringBack();
    draggedPiece.Highlight(false);
    draggedPiece = null;
    CheckSolved();
  }

  void onSingleClickEvent(Vector3 position) {
    if(!playing) {
      return;
    }
    Vector3 point = BoardPoint(position);
    foreach(PuzzleGamePieceScript piece in pieces) {
      if(piece.IsHover(Cell(point.x), Cell(point.y))) {
        piece.Rotate();
        CheckSolved();
        break;
      }
    }
  }

  /// <summary>
  /// Solved when every piece is in the same one of its four accepted placements, so the whole
  /// picture may lie turned.
  /// </summary>
  bool IsSolved() {
    foreach(PuzzleGamePieceScript piece in pieces) {
      if(piece.isInCorrectPosition < 0 || piece.isInCorrectPosition != pieces[0].isInCorrectPosition) {
        return false;
      }
    }
    return true;
  }

  void CheckSolved() {
    if(!playing || !IsSolved()) {
      return;
    }
    // playing is cleared first, so later drops and clicks cannot solve it again; UnlockPatchwork
    // also sets the player's piece count back to 0.
    playing = false;
    saveDataScript.UnlockPatchwork(patchworkName);
    groupGlobal.SendMessage("Flash");
    // Started on the camera's script, so the turn belongs to that object rather than to this
    // group's coroutines.
    rotatePuzzleCameraScript.StartCoroutine(rotatePuzzleCameraScript.MatchBackgroundRotation());
    buttonBack.SendMessage("Hide");
    buttonSolved.SetActiveRecursively(true);
  }

  public IEnumerator Hide() {
    playing = false;
    if(buttonBack.active) {
      buttonBack.SendMessage("Hide");
    }
    if(buttonSolved.active) {
      buttonSolved.SendMessage("Hide");
    }

    // The highlight may hang under a piece; it is taken back before the pieces go.
    highlightPiece.transform.parent = highlightParent;
    highlightPiece.active = false;

    // All pieces hide together, and only the last coroutine started is awaited before they are
    // destroyed.
    Coroutine hide = null;
    foreach(PuzzleGamePieceScript piece in pieces) {
      hide = StartCoroutine(piece.Hide());
    }
    yield return hide;

    foreach(PuzzleGamePieceScript piece in pieces) {
      Destroy(piece.gameObject);
    }
    pieces = null;
    // Show created these at run time rather than loading them, so they must be destroyed here or
    // they stay in memory.
    Destroy(material.mainTexture);
    Destroy(material);
    puzzleCamera.gameObject.active = false;
  }

  public IEnumerator HideSolved() {
    return Hide();
  }

  void PressedSolved() {
    // The "final" patchwork returns to the title with a fixed sender name instead of starting
    // another round.
    if(patchworkName == "final") {
      groupGlobal.SendMessage("JumpToTitle", "GroupPuzzleGameFinal");
    }
    else {
      groupGlobal.SendMessage("JumpToGame", transform.name);
    }
  }

  void PressedBack() {
    groupGlobal.SendMessage("JumpToTitle", transform.name);
  }
}
