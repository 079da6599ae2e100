/*
 * Shows the end-of-round screen. It judges the round from SaveDataScript's round data, writes the
 * result, time, mistakes and hints, and starts fireworks on a win. It then slides the four lines
 * in and offers the next-round button, plus the jigsaw button once enough pieces are owned or
 * about to be. No piece is added here; winPuzzle only records that one was earned.
 */
using UnityEngine;
using System.Collections;

public class GroupSuccessControllerScript : MonoBehaviour {
  public Transform groupGlobal;
  public PatchworkInstantiateScript patchworkInstantiateScript;
  public tk2dTextMesh textResult;
  public tk2dTextMesh textTime;
  public tk2dTextMesh textMistakes;
  public tk2dTextMesh textHints;
  public GameObject fireworks;
  public GameObject buttonNext;
  public GameObject buttonJigsaw;

  SaveDataScript saveDataScript;

  void Awake() {
    saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
  }

  tk2dTextMesh[] Items() {
    return new tk2dTextMesh[] { textResult, textTime, textMistakes, textHints };
  }

  /// <summary>
  /// A round is won unless it was a speed round that ran out of time. A won round earns a jigsaw
  /// piece while the waiting patchwork still lacks some.
  /// </summary>
  public IEnumerator Show() {
    SaveDataScript.TemporaryPlayerData round = saveDataScript.temporaryPlayerData;
    SaveDataScript.PlayerData player = saveDataScript.playerData;
    FlowControllerScript.PatchworkUnlockInfo next = saveDataScript.nextPatchworkToUnlock;

    // With a limit of 60, a speed round taking 59.9 seconds is won and one taking 60 is lost;
    // rounds in other modes are always won.
    bool won = !(round.gameMode == GameMode.Speed && round.gameTimeTaken >= patchworkInstantiateScript.speedStageTimerInSeconds);
    round.winPuzzle = won && next.patchworkName != null && player.puzzlePieces < next.puzzlePieces;

    // Each finished round, won or lost, counts the tutorial down by one until it reaches zero,
    // saving only when the value changed.
    if(player.tutorialCountdown > 0) {
      player.tutorialCountdown--;
      saveDataScript.Save();
    }

    int seconds = (int)round.gameTimeTaken;
    textResult.text = Language.Get(won ? "RESULT_WIN" : "RESULT_TIMEUP");
    // Whole seconds shown as m:ss, so 125.7 seconds shows 2:05.
    textTime.text = Language.Get("TIME") + " " + string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    textMistakes.text = Language.Get("MISTAKES") + " " + round.mistakesMade;
    textHints.text = Language.Get("HINTS") + " " + round.hintsUsed;

    if(won) {
      fireworks.SetActiveRecursively(true);
      ParticleSystem ps = fireworks.GetComponent<ParticleSystem>();
      ps.loop = true;
      ps.Clear();
      ps.Play();
    }

    // The items slide on 0.3 seconds apart; the last one is awaited.
    tk2dTextMesh[] items = Items();
    Coroutine slide = null;
    for(int i = 0; i < items.Length; i++) {
      items[i].gameObject.active = true;
      items[i].Commit();
      slide = StartCoroutine(items[i].GetComponent<SlideSuccessItemScript>().SlideOn(0.3f * i));
    }
    yield return slide;

    buttonNext.SetActiveRecursively(true);
    // Counts the piece won this round before it is added, so the jigsaw button already shows on
    // the round that completes the set.
    if(next.patchworkName != null && player.puzzlePieces + (round.winPuzzle ? 1 : 0) >= next.puzzlePieces) {
      buttonJigsaw.SetActiveRecursively(true);
    }
  }

  public IEnumerator Hide() {
    if(buttonNext.active) {
      buttonNext.SendMessage("Hide");
    }
    if(buttonJigsaw.active) {
      buttonJigsaw.SendMessage("Hide");
    }
    if(fireworks.active) {
      fireworks.GetComponent<FireworksParticleScript>().StopParticles();
    }

    tk2dTextMesh[] items = Items();
    Coroutine slide = null;
    foreach(tk2dTextMesh item in items) {
      slide = StartCoroutine(item.GetComponent<SlideSuccessItemScript>().SlideOff());
    }
    yield return slide;

    foreach(tk2dTextMesh item in items) {
      item.gameObject.active = false;
    }
  }

  void PressedNext() {
    groupGlobal.SendMessage("JumpToGame", transform.name);
  }

  void PressedJigsaw() {
    groupGlobal.SendMessage("JumpToPuzzleGame", transform.name);
  }
}
