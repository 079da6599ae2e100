/*
 * Runs the title screen: the logo with the progress text, the menu buttons, and the sliding
 * background picture, which is handed on to SlideTitleBackgroundScript. The logo scales in and out
 * through the shared logoShown flag, so a later show or hide takes over a running scale from its
 * current size. Button presses ask the global group to jump to another screen, passing this
 * object's name.
 */
using UnityEngine;
using System.Collections;

public class GroupTitleControllerScript : MonoBehaviour {
  public Transform groupGlobal;
  public GameObject logo;
  public GameObject textProgress;
  public GameObject buttonPlay;
  public GameObject buttonJigsaw;
  public GameObject buttonOptions;
  public GameObject buttonAchievements;
  public GameObject buttonPlayer;
  public SlideTitleBackgroundScript titleBackground;

  SaveDataScript saveDataScript;
  /// <summary>
  /// The scene size, which ShowLogo scales up to.
  /// </summary>
  Vector3 logoScale;
  bool logoShown;

  void Awake() {
    saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
    logoScale = logo.transform.localScale;
  }

  public IEnumerator ShowLogo() {
    // An inactive logo grows from nothing; an already visible one continues from its current size,
    // as after an interrupted hide.
    if(!logo.active) {
      logo.transform.localScale = Vector3.zero;
    }
    logoShown = true;
    logo.SetActiveRecursively(true);
    textProgress.SetActiveRecursively(true);
    saveDataScript.UpdateProgressText(true);
    yield return StartCoroutine(ScaleLogo(true));
  }

  public IEnumerator HideLogo() {
    if(logo.active) {
      logoShown = false;
      yield return StartCoroutine(ScaleLogo(false));
      // A ShowLogo during the shrink sets logoShown again, and then the logo and text stay active.
      if(!logoShown) {
        logo.SetActiveRecursively(false);
        textProgress.SetActiveRecursively(false);
      }
    }
  }

  /// <summary>
  /// A quarter-second scale from the current size. A later ShowLogo or HideLogo takes over: this
  /// one stops once logoShown no longer matches.
  /// </summary>
  IEnumerator ScaleLogo(bool show) {
    Vector3 from = logo.transform.localScale;
    Vector3 to = show ? logoScale : Vector3.zero;
    float timer = 0f;
    while(timer < 1f && logoShown == show) {
      // At 60 frames a second, each step adds about 0.067, so the scale finishes in 15 frames.
      timer = Mathf.Min(1f, timer + Time.deltaTime * 4f);
      logo.transform.localScale = Vector3.Lerp(from, to, GlobalScripts.EaseInOut(timer));
      yield return null;
    }
  }

  public void ShowButtons() {
    buttonPlay.SetActiveRecursively(true);
    FlowControllerScript.PatchworkUnlockInfo next = saveDataScript.nextPatchworkToUnlock;
    // The jigsaw button appears only while a patchwork is waiting and the player owns enough
    // pieces for it.
    if(next.patchworkName != null && saveDataScript.playerData.puzzlePieces >= next.puzzlePieces) {
      buttonJigsaw.SetActiveRecursively(true);
    }
    buttonOptions.SetActiveRecursively(true);
    buttonAchievements.SetActiveRecursively(true);
    buttonPlayer.SetActiveRecursively(true);
  }

  public void HideButtons() {
    foreach(GameObject button in new GameObject[] { buttonPlay, buttonJigsaw, buttonOptions, buttonAchievements, buttonPlayer }) {
      // Inactive buttons are skipped, since the jigsaw button may never have been shown.
      if(button.active) {
        button.SendMessage("Hide");
      }
    }
  }

  public IEnumerator ShowBackground() {
    return titleBackground.Show();
  }

  public IEnumerator HideBackground() {
    return titleBackground.Hide();
  }

  public IEnumerator NewPatchwork(string patchworkName, float speed) {
    return titleBackground.SlideTo(patchworkName, speed);
  }

  public IEnumerator NoPatchwork(float speed) {
    return titleBackground.SlideBack(speed);
  }

  void PressedPlay() {
    groupGlobal.SendMessage("JumpToGame", transform.name);
  }

  void PressedJigsaw() {
    groupGlobal.SendMessage("JumpToPuzzleGame", transform.name);
  }

  void PressedOptions() {
    groupGlobal.SendMessage("JumpToOptions", transform.name);
  }

  void PressedAchievements() {
    groupGlobal.SendMessage("JumpToAchievements", transform.name);
  }

  void PressedPlayer() {
    groupGlobal.SendMessage("JumpToPlayer", transform.name);
  }
}
