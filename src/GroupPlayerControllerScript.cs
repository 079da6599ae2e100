/*
 * Runs the player-select screen: Show activates and labels each slot button a frame apart, Hide
 * asks the active ones to hide, and each press switches SaveDataScript to that slot, reloading its
 * data, before jumping back to the title.
 */
using UnityEngine;
using System.Collections;

public class GroupPlayerControllerScript : MonoBehaviour {
  public Transform groupGlobal;
  public GameObject[] buttonPlayer;

  SaveDataScript saveDataScript;

  void Awake() {
    saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
  }

  /// <summary>
  /// One button a player, one per frame; the current player's is marked with "> ".
  /// </summary>
  public IEnumerator Show() {
    for(int i = 0; i < buttonPlayer.Length; i++) {
      buttonPlayer[i].SetActiveRecursively(true);
      tk2dTextMesh text = buttonPlayer[i].GetComponent<tk2dTextMesh>();
      // With currentPlayer 1, the second button reads "> ", the localized PLAYER word, a space and
      // 2.
      text.text = (i == saveDataScript.currentPlayer ? "> " : "") + Language.Get("PLAYER") + " " + (i + 1);
      text.Commit();
      yield return null;
    }
  }

  public IEnumerator Hide() {
    foreach(GameObject button in buttonPlayer) {
      if(button.active) {
        button.SendMessage("Hide");
      }
      yield return null;
    }
  }

  void SwitchPlayer(int player) {
    saveDataScript.SwitchPlayer(player);
    groupGlobal.SendMessage("JumpToTitle", transform.name);
  }

  void PressedPlayer1() {
    SwitchPlayer(0);
  }

  void PressedPlayer2() {
    SwitchPlayer(1);
  }

  void PressedPlayer3() {
    SwitchPlayer(2);
  }
}
