/*
 * Picks the tk2d font whose name equals the localized FONTGROUP string into static currentFont, in
 * Awake and on each call; no match keeps the old font.
 */
using UnityEngine;

public class FontCacheScript : MonoBehaviour {

  public tk2dFont[] fonts;

  public static tk2dFont currentFont;

  void Awake() {
    GetCurrentFont();
  }

  public void GetCurrentFont() {
    string fontGroup = Language.Get("FONTGROUP");

    for(int i = 0; i < fonts.Length; i++) {
      if(fontGroup == fonts[i].name) {
        DebugM.Log("Switching current font to " + fontGroup);
        currentFont = fonts[i];
      }
    }
  }

}
