/*
 * Shows the jigsaw-piece counter, pieces owned over pieces the waiting patchwork needs, and
 * animates a big piece being won into it. The counter fades through a shared fade value and the
 * countShown flag, so a hide begun during a show, or the reverse, takes over from the current
 * alpha. ShowBigPuzzle grows the piece at its scene place; CollectBigPuzzle halts that, flies it
 * to the icon, then adds one piece to the player's data, saves and recounts.
 */
using UnityEngine;
using System.Collections;

public class GroupPuzzleCountControllerScript : MonoBehaviour {
  public Transform groupGlobal;
  public tk2dTextMesh textCount;
  public GameObject puzzleIcon;
  public GameObject bigPuzzle;

  SaveDataScript saveDataScript;
  /// <summary>
  /// Scene values, so each ShowBigPuzzle starts from the same place and full size after a collect
  /// has moved and shrunk the piece.
  /// </summary>
  Vector3 bigPuzzlePosition;
  Vector3 bigPuzzleScale;
  float fade;
  bool countShown;
  bool bigPuzzleShown;

  void Awake() {
    saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
    bigPuzzlePosition = bigPuzzle.transform.localPosition;
    bigPuzzleScale = bigPuzzle.transform.localScale;
  }

  void UpdateCount() {
    // With 3 pieces owned of 9 needed, this reads 3/9.
    textCount.text = saveDataScript.playerData.puzzlePieces + "/" + saveDataScript.nextPatchworkToUnlock.puzzlePieces;
    textCount.Commit();
  }

  /// <summary>
  /// Nothing is shown when every patchwork is unlocked.
  /// </summary>
  public IEnumerator ShowPuzzleCount() {
    if(saveDataScript.nextPatchworkToUnlock.patchworkName == null) {
      yield break;
    }
    UpdateCount();
    countShown = true;
    puzzleIcon.active = true;
    textCount.gameObject.active = true;
    yield return StartCoroutine(FadeCount(true));
  }

  public IEnumerator HidePuzzleCount() {
    if(puzzleIcon.active) {
      countShown = false;
      yield return StartCoroutine(FadeCount(false));
      // A ShowPuzzleCount during the fade sets countShown again, and then the icon and text stay
      // active.
      if(!countShown) {
        puzzleIcon.active = false;
        textCount.gameObject.active = false;
      }
    }
  }

  /// <summary>
  /// Fades over half a second from the current alpha. A later Show or Hide takes over: this one
  /// stops once countShown no longer matches.
  /// </summary>
  IEnumerator FadeCount(bool show) {
    float target = show ? 1f : 0f;
    while(fade != target && countShown == show) {
      fade = Mathf.MoveTowards(fade, target, Time.deltaTime * 2f);
      puzzleIcon.SendMessage("Fade", fade);
      Color color = textCount.color;
      color.a = fade;
      textCount.color = color;
      textCount.Commit();
      yield return null;
    }
  }

  public IEnumerator ShowBigPuzzle() {
    bigPuzzleShown = true;
    bigPuzzle.transform.localPosition = bigPuzzlePosition;
    bigPuzzle.transform.localScale = Vector3.zero;
    bigPuzzle.SetActiveRecursively(true);
    float timer = 0f;
    while(timer < 1f && bigPuzzleShown) {
      // Half a second to full size; a collect in between clears bigPuzzleShown and halts this.
      timer = Mathf.Min(1f, timer + Time.deltaTime * 2f);
      bigPuzzle.transform.localScale = bigPuzzleScale * GlobalScripts.EaseInOut(timer);
      yield return null;
    }
  }

  /// <summary>
  /// The piece flies into the counter's icon and shrinks away over 0.75 seconds, then counts.
  /// </summary>
  public IEnumerator CollectBigPuzzle() {
    bigPuzzleShown = false;
    Vector3 from = bigPuzzle.transform.position;
    Vector3 fromScale = bigPuzzle.transform.localScale;
    float timer = 0f;
    while(timer < 1f) {
      timer = Mathf.Min(1f, timer + Time.deltaTime / 0.75f);
      float curve = GlobalScripts.EaseInOut(timer);
      bigPuzzle.transform.position = Vector3.Lerp(from, puzzleIcon.transform.position, curve);
      bigPuzzle.transform.localScale = Vector3.Lerp(fromScale, Vector3.zero, curve);
      yield return null;
    }
    bigPuzzle.SetActiveRecursively(false);

    saveDataScript.playerData.puzzlePieces++;
    saveDataScript.Save();
    UpdateCount();
  }
}
