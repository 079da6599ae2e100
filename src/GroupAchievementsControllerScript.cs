/*
 * Shows the achievements screen: Show activates each achievement button one per frame and then the
 * OK and leaderboard buttons, while Hide sends Hide to the buttons, one achievement button per
 * frame, and switches off every title, description and progress text. Pressing an achievement
 * fills those texts; OK returns to the title by sending JumpToTitle with this object's name, and
 * leaderboard opens the leaderboard UI through Social.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GroupAchievementsControllerScript : MonoBehaviour {
  public Transform groupGlobal;

  public GameObject buttonOK;
  public GameObject buttonLeaderboard;
  public GameObject[] buttonAchievement;

  public GameObject lastPressedButton;

  public tk2dTextMesh[] textAchievementTitle;
  public tk2dTextMesh[] textAchievementProgress;
  public tk2dTextMesh[] textAchievementDescription;
  
  public IEnumerator Show() {
    // Cleared so the first press of this visit has no earlier button to scale back.
    lastPressedButton = null;
    foreach(GameObject button in buttonAchievement) {
      button.SetActiveRecursively(true);
      yield return null;
    }

    yield return null;

    //now show the basic buttons those are on the control link
    buttonOK.SetActiveRecursively(true);
    buttonLeaderboard.SetActiveRecursively(true);
  }

  public IEnumerator Hide() {

    // OK and leaderboard are told to hide only when OK is active, which holds once Show has run to
    // its end.
    if(buttonOK.active) {
      buttonOK.SendMessage("Hide");
      buttonLeaderboard.SendMessage("Hide");
    }

    foreach(GameObject button in buttonAchievement) {
      button.SendMessage("Hide");
      yield return null;
    }
    
    foreach(tk2dTextMesh textMesh in textAchievementTitle) {
      textMesh.gameObject.active = false;
    }

    foreach(tk2dTextMesh textMesh in textAchievementDescription) {
      textMesh.gameObject.active = false;
    }

    foreach(tk2dTextMesh textMesh in textAchievementProgress) {
      textMesh.gameObject.active = false;
    }

    yield return null;
  }

  void PressedOK() {
    groupGlobal.SendMessage("JumpToTitle", this.transform.name);
  }

  void PressedLeaderboard() {
    Social.ShowLeaderboardUI();
  }

  /// <summary>
  /// Enlarges the pressed button to 1.2 and returns the previous one to 1; keys are ACHT_ plus the
  /// key for the title, and ACHP_ when complete or ACHD_ otherwise for the description, so key X
  /// when complete shows ACHT_X and ACHP_X.
  /// </summary>
  public void PressedAchievementButton(GameObject buttonGameObject, string languageKey, string progress, bool complete) {
    if(lastPressedButton != null) {
      lastPressedButton.transform.localScale = Vector3.one;
    }
    buttonGameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
    lastPressedButton = buttonGameObject;

    foreach(tk2dTextMesh textMesh in textAchievementTitle) {
      textMesh.gameObject.active = true;
      textMesh.text = Language.Get("ACHT_" + languageKey);
      textMesh.Commit();
    }

    foreach(tk2dTextMesh textMesh in textAchievementDescription) {
      textMesh.gameObject.active = true;

      if(complete) {
        textMesh.text = Language.Get("ACHP_" + languageKey);
      }
      else {
        textMesh.text = Language.Get("ACHD_" + languageKey);
      }
      
      textMesh.Commit();
    }
    
    foreach(tk2dTextMesh textMesh in textAchievementProgress) {
      textMesh.gameObject.active = true;
      textMesh.text = progress;
      textMesh.Commit();
    }
  }

}
