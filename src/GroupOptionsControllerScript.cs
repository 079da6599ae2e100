/*
 * Runs the options screen: Show relabels the sound toggle and activates the four buttons one per
 * frame, and Hide asks each active one to hide, also a frame apiece. The press handlers flip and
 * save the sound setting, or ask the global group to jump to the language, credits or title
 * screen, passing this object's name.
 */
using UnityEngine;
using System.Collections;

public class GroupOptionsControllerScript : MonoBehaviour {
  public Transform groupGlobal;
  public GameObject buttonSfx;
  public GameObject buttonLanguage;
  public GameObject buttonCredits;
  public GameObject buttonOK;
  public tk2dTextMesh textSfx;

  SaveDataScript saveDataScript;

  void Awake() {
    saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
  }

  GameObject[] Buttons() {
    return new GameObject[] { buttonSfx, buttonLanguage, buttonCredits, buttonOK };
  }

  /// <summary>
  /// Buttons are activated one per frame; textSfx is a child of buttonSfx and shows with it.
  /// </summary>
  public IEnumerator Show() {
    UpdateSfxText();
    foreach(GameObject button in Buttons()) {
      button.SetActiveRecursively(true);
      yield return null;
    }
  }

  public IEnumerator Hide() {
    foreach(GameObject button in Buttons()) {
      if(button.active) {
        button.SendMessage("Hide");
      }
      yield return null;
    }
  }

  void UpdateSfxText() {
    textSfx.text = Language.Get(saveDataScript.playerData.sfx ? "SFX_ON" : "SFX_OFF");
    textSfx.Commit();
  }

  void PressedSfx() {
    // Saved at once, so the choice lasts beyond this session; the label then reads the new value.
    saveDataScript.playerData.sfx = !saveDataScript.playerData.sfx;
    saveDataScript.Save();
    UpdateSfxText();
  }

  void PressedLanguage() {
    groupGlobal.SendMessage("JumpToLanguage", transform.name);
  }

  void PressedCredits() {
    groupGlobal.SendMessage("JumpToCredits", transform.name);
  }

  void PressedOK() {
    groupGlobal.SendMessage("JumpToTitle", transform.name);
  }
}
