/*
 * Runs the language picker: Show activates the header and each language button one per frame, then
 * sets groupActive; Hide clears it first and sends Hide to each button per frame. Each two-letter
 * handler switches Language to its code and calls Done, which reloads the matching font, refreshes
 * progress text and returns to the title with this object's name as caller.
 */
using UnityEngine;
using System.Collections;

public class GroupLanguageControllerScript : MonoBehaviour {
  public Transform groupGlobal;
  public GameObject textHeader;
  public GameObject[] buttonLanguage;
  bool groupActive = false;

  public IEnumerator Show() {
    textHeader.SetActiveRecursively(true);
    foreach(GameObject button in buttonLanguage) {
      button.SetActiveRecursively(true);
      yield return null;
    }

    groupActive = true;
  }

  public IEnumerator Hide() {
    groupActive = false;

    foreach(GameObject button in buttonLanguage) {
      button.SendMessage("Hide");
      yield return null;
    }
    
    textHeader.SetActiveRecursively(false);
  }

  void EN() {
    Language.SwitchLanguage("EN");
    Done();
  }

  void FR() {
    Language.SwitchLanguage("FR");
    Done();
  }

  void ES() {
    Language.SwitchLanguage("ES");
    Done();
  }

  void DE() {
    Language.SwitchLanguage("DE");
    Done();
  }

  void IT() {
    Language.SwitchLanguage("IT");
    Done();
  }

  void NL() {
    Language.SwitchLanguage("NL");
    Done();
  }

  void ZH() {
    Language.SwitchLanguage("ZH");
    Done();
  }

  void JA() {
    Language.SwitchLanguage("JA");
    Done();
  }

  void KO() {
    Language.SwitchLanguage("KO");
    Done();
  }

  void RU() {
    Language.SwitchLanguage("RU");
    Done();
  }

  void PL() {
    Language.SwitchLanguage("PL");
    Done();
  }

  void PT() {
    Language.SwitchLanguage("PT");
    Done();
  }
  
  void Done() {
    groupGlobal.GetComponent<FontCacheScript>().GetCurrentFont();
    
    groupGlobal.gameObject.GetComponent<SaveDataScript>().UpdateProgressText(true);
    groupGlobal.SendMessage("JumpToTitle", this.transform.name);
  }

  void Update() {
    // Escape works only while the screen is fully shown, and calls Done without switching, so the
    // current language stays.
    if(groupActive && Input.GetKeyDown("escape")) {
      DebugM.Log("Triggered via escape:" + this);
      Done();
    }
  }
}
