/*
 * Drives the game's screen flow: each JumpTo coroutine hides the screen named by its caller
 * string, changes camera and music, and shows the next screen, waiting on some group coroutines
 * and letting others run alongside. Callers pass their own object name, as the shown groups do
 * through SendMessage, so the strings compared here must match those names. Awake caches every
 * group controller before Start opens the title through the "init" path. Patchwork choice goes
 * through NewRandomPatchwork or NewPatchworkPostJigsaw, which share lastPlayedPatchwork, and
 * gamePauseEvent pauses listeners on leaving play and resumes them once a new patchwork is ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class FlowControllerScript : MonoBehaviour {
  public PatchworkUnlockInfo[] patchworkUnlockOrder;

  public GameObject groupSuccessObject;
  GroupSuccessControllerScript groupSuccessControllerScript;

  public GameObject groupGameObject;
  GroupGameControllerScript groupGameControllerScript;

  public GameObject groupTitleObject;
  GroupTitleControllerScript groupTitleControllerScript;

  public GameObject groupOptionsObject;
  GroupOptionsControllerScript groupOptionsControllerScript;

  public GameObject groupLanguageObject;
  GroupLanguageControllerScript groupLanguageControllerScript;
  
  public GameObject groupPlayerObject;
  GroupPlayerControllerScript groupPlayerControllerScript;

  public GameObject groupCreditsObject;
  GroupCreditsControllerScript groupCreditsControllerScript;

  public GameObject groupAchievementsObject;
  GroupAchievementsControllerScript groupAchievementsControllerScript;

  public GameObject groupPuzzleCountObject;
  GroupPuzzleCountControllerScript groupPuzzleCountControllerScript;

  public GameObject groupPuzzleGameObject;
  GroupPuzzleGameControllerScript groupPuzzleGameControllerScript;

  public GameObject flashScreenObject;
  
  public GameObject loadingText;

  SaveDataScript saveDataScript;
  
  public AudioSource musicSource;
  MusicScript musicSourceScript;

  public float gameTimePatchwork = 0;
  /// <summary>
  /// Name of the patchwork last started; NewRandomPatchwork avoids repeating it, and the init and
  /// GroupPlayer title paths reset it to empty so the next pick has nothing to avoid.
  /// </summary>
  public string lastPlayedPatchwork = string.Empty;

  public delegate void GamePauseHandlerDelegate(bool pause);

  /// <summary>
  /// Static so listeners subscribe without a reference to this object; raised with true when play
  /// is left for the title or success screen and with false at the end of JumpToGame. Each raise
  /// checks for null because an event with no subscribers is null.
  /// </summary>
  public static event GamePauseHandlerDelegate gamePauseEvent;

  /// <summary>
  /// Every group object and the music source must be assigned, or these lookups throw; doing this
  /// in Awake has the cache ready before Start begins the title sequence.
  /// </summary>
  void Awake() {
    musicSourceScript = musicSource.GetComponent<MusicScript>();
    groupGameControllerScript = groupGameObject.GetComponent<GroupGameControllerScript>();
    groupSuccessControllerScript = groupSuccessObject.GetComponent<GroupSuccessControllerScript>();
    groupTitleControllerScript = groupTitleObject.GetComponent<GroupTitleControllerScript>();
    groupOptionsControllerScript = groupOptionsObject.GetComponent<GroupOptionsControllerScript>();
    groupLanguageControllerScript = groupLanguageObject.GetComponent<GroupLanguageControllerScript>();
    groupPlayerControllerScript = groupPlayerObject.GetComponent<GroupPlayerControllerScript>();
    groupCreditsControllerScript = groupCreditsObject.GetComponent<GroupCreditsControllerScript>();
    groupAchievementsControllerScript = groupAchievementsObject.GetComponent<GroupAchievementsControllerScript>();
    groupPuzzleCountControllerScript = groupPuzzleCountObject.GetComponent<GroupPuzzleCountControllerScript>();
    groupPuzzleGameControllerScript = groupPuzzleGameObject.GetComponent<GroupPuzzleGameControllerScript>();
    saveDataScript = gameObject.GetComponent<SaveDataScript>();
  }
  
  void Start() {
    StartCoroutine(JumpToTitle("init"));
  }

  void Flash() {
    flashScreenObject.active = true;
  }

  IEnumerator NewRandomPatchwork(bool zoomOutIn) {
    string newPatchworkName;
    // The patchwork just played is skipped only while another non-final one is unlocked.
    int choices = saveDataScript.playerData.patchworksUnlocked.Count - (saveDataScript.playerData.patchworksUnlocked.Contains("final") ? 1 : 0);

    // Example: unlocked {a, b, final} gives choices 2, so a draw equal to the last played is
    // rejected and redrawn; unlocked {a, final} gives choices 1, so a may repeat. A draw of
    // "final" is rejected in every case.
    do {
      // Range with int bounds excludes the upper bound, so this draws 0..Count; a draw of Count is
      // moved to Count-1, so the last unlocked entry has twice the weight of the others (with
      // three entries, index 2 comes up two times in four).
      int patchworkNumber = Random.Range(0, saveDataScript.playerData.patchworksUnlocked.Count + 1);
      if(patchworkNumber == saveDataScript.playerData.patchworksUnlocked.Count) {
        patchworkNumber--;
      }
      newPatchworkName = saveDataScript.playerData.patchworksUnlocked[patchworkNumber] as string;
    } while((newPatchworkName == lastPlayedPatchwork && choices > 1) || newPatchworkName == "final");

    lastPlayedPatchwork = newPatchworkName;
    groupGameControllerScript.NewPatchwork(newPatchworkName);
    yield return null;
    // The path from the success screen pairs ZoomOutInSlow with 0.25 for the title controller; the
    // path from the title pairs ZoomOutSlow with 0.5.
    if(zoomOutIn) {
      groupGameControllerScript.ZoomOutInSlow();
      yield return StartCoroutine(groupTitleControllerScript.NewPatchwork(newPatchworkName, 0.25f));
    } else {
      groupGameControllerScript.ZoomOutSlow();
      yield return StartCoroutine(groupTitleControllerScript.NewPatchwork(newPatchworkName, 0.5f));
    }
  }

  /// <summary>
  /// Used after a jigsaw: plays the given name without a random draw, but still records it as last
  /// played so a later random pick avoids it.
  /// </summary>
  IEnumerator NewPatchworkPostJigsaw(string newPatchworkName) {
    groupGameControllerScript.NewPatchwork(newPatchworkName);
    lastPlayedPatchwork = newPatchworkName;
    groupGameControllerScript.ZoomOutSlow();
    yield return StartCoroutine(groupTitleControllerScript.NewPatchwork(newPatchworkName, 0.5f));
  }
  
  //options is accessible from all

  IEnumerator JumpToTitle(string caller) {
    
    // The init path runs from Start: the camera zooms to the title, then theme music and
    // background follow at timed steps.
    if(caller == "init") {
      Camera.main.transform.SendMessage("ZoomTitleSlow");
      yield return new WaitForSeconds(1f);
      musicSourceScript.PlayThemeMusic();
      yield return new WaitForSeconds(1.3f);
      StartCoroutine(groupTitleControllerScript.ShowBackground());
      yield return new WaitForSeconds(1f);
      lastPlayedPatchwork = string.Empty;
    }
    else if(caller == "GroupGame") {
      Camera.main.transform.SendMessage("ZoomOut");
      musicSourceScript.StopMusic(0.55f);

      if (gamePauseEvent != null) {
        gamePauseEvent(true);
      }

      groupGameControllerScript.HideButtons();
      yield return StartCoroutine(groupTitleControllerScript.ShowBackground());
      yield return StartCoroutine(groupGameControllerScript.HidePatchwork());
      musicSourceScript.PlayThemeMusic();
      Camera.main.transform.SendMessage("RotateStart");
      Camera.main.transform.SendMessage("ZoomTitle");
      yield return StartCoroutine(groupTitleControllerScript.NoPatchwork(0.5f));
    }
    else if(caller == "GroupOptions") {
      yield return StartCoroutine(groupOptionsControllerScript.Hide());
    }
    else if(caller == "GroupLanguage") {
      yield return StartCoroutine(groupLanguageControllerScript.Hide());
    }
    else if(caller == "GroupPlayer") {
      yield return StartCoroutine(groupPlayerControllerScript.Hide());
      // Cleared after the player screen so the next random pick has nothing to avoid.
      lastPlayedPatchwork = string.Empty;
    }
    else if(caller == "GroupPuzzleGame") {
      musicSourceScript.PlayThemeMusic();
      yield return StartCoroutine(groupPuzzleGameControllerScript.Hide());
    }
    else if(caller == "GroupPuzzleGameFinal") {
      musicSourceScript.PlayThemeMusic();
      yield return StartCoroutine(groupPuzzleGameControllerScript.HideSolved());
    }
    else if(caller == "GroupCredits") {
      yield return StartCoroutine(groupCreditsControllerScript.Hide());
    }
    else if(caller == "GroupAchievements") {
      yield return StartCoroutine(groupAchievementsControllerScript.Hide());
    }
    
    //show logo & buttons
    yield return StartCoroutine(groupTitleControllerScript.ShowLogo());
    // Buttons appear only after the logo coroutine finishes; the puzzle count is started without
    // waiting.
    groupTitleControllerScript.ShowButtons();
    StartCoroutine(groupPuzzleCountControllerScript.ShowPuzzleCount());
  }

  /// <summary>
  /// Ends a round: music fades over 1.05, listeners are paused and game buttons hidden, then after
  /// one second the camera zooms out and success music starts before the success screen animates.
  /// The caller string is not read.
  /// </summary>
  IEnumerator JumpToSuccess(string caller) {
    musicSourceScript.StopMusic(1.05f);

    if (gamePauseEvent != null) {
      gamePauseEvent(true);
    }

    groupGameControllerScript.HideButtons();

    yield return new WaitForSeconds(1f);

    Camera.main.transform.SendMessage("ZoomOut");

    //start success music before any animations
    musicSourceScript.PlaySuccessMusic();
    
    StartCoroutine(groupPuzzleCountControllerScript.ShowPuzzleCount());
    
    yield return StartCoroutine(groupSuccessControllerScript.Show());

    //slide the jigsaw piece out
    if(saveDataScript.temporaryPlayerData.winPuzzle) {
      StartCoroutine(groupPuzzleCountControllerScript.ShowBigPuzzle());
    }

    yield return null;
  }

  //options is accessible from all
  IEnumerator JumpToOptions(string caller) {
    // Puzzle count and title buttons go at once; the logo hides only after options have finished
    // showing.
    StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());
    groupTitleControllerScript.HideButtons();
    yield return StartCoroutine(groupOptionsControllerScript.Show());
    StartCoroutine(groupTitleControllerScript.HideLogo());
  }
  
  //credits is accessible from options only
  IEnumerator JumpToCredits(string caller) {
    // Credits start only once options have fully hidden.
    yield return StartCoroutine(groupOptionsControllerScript.Hide());
    yield return StartCoroutine(groupCreditsControllerScript.Show());
  }

  /// <summary>
  /// Here the logo is hidden first and waited on; the achievements show is not awaited, so this
  /// coroutine ends as its buttons begin to appear.
  /// </summary>
  IEnumerator JumpToAchievements(string caller) {
    StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());
    groupTitleControllerScript.HideButtons();
    yield return StartCoroutine(groupTitleControllerScript.HideLogo());
    StartCoroutine(groupAchievementsControllerScript.Show());
  }


  //language is accessible from options only
  IEnumerator JumpToLanguage(string caller) {
    yield return StartCoroutine(groupOptionsControllerScript.Hide());
    StartCoroutine(groupLanguageControllerScript.Show());
  }

  IEnumerator JumpToPlayer(string caller) {
    StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());
    groupTitleControllerScript.HideButtons();
    yield return StartCoroutine(groupTitleControllerScript.HideLogo());
    yield return StartCoroutine(groupPlayerControllerScript.Show());
  }

  /// <summary>
  /// Opens the jigsaw from the title or success screen; any other caller goes straight to the delay
  /// and show.
  /// </summary>
  IEnumerator JumpToPuzzleGame(string caller) {
    
    if(caller == "GroupTitle") {
      musicSourceScript.StopMusic(0.4f);
      groupTitleControllerScript.HideButtons();
      StartCoroutine(groupTitleControllerScript.HideLogo());
    }
    else if(caller == "GroupSuccess") {
      
      // A won big piece is collected first, then the success screen and patchwork come down in the
      // same order as leaving play in JumpToTitle, with no music change here.
      if(saveDataScript.temporaryPlayerData.winPuzzle) {
        yield return StartCoroutine(groupPuzzleCountControllerScript.CollectBigPuzzle());
      }
      
      yield return StartCoroutine(groupSuccessControllerScript.Hide());

      yield return StartCoroutine(groupTitleControllerScript.ShowBackground());
      yield return StartCoroutine(groupGameControllerScript.HidePatchwork());
      Camera.main.transform.SendMessage("RotateStart");
      Camera.main.transform.SendMessage("ZoomTitle");
      yield return StartCoroutine(groupTitleControllerScript.NoPatchwork(0.5f));
    }

    //just a short delay before actually showing the jigsaw
    //before this delay happens the patchwork will be hidden
    yield return new WaitForSeconds(0.1f);
    yield return StartCoroutine(groupPuzzleGameControllerScript.Show());
    
    // Jigsaw music starts only after the jigsaw has finished showing.
    musicSourceScript.PlayJigsawMusic();
    StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());
  }
  
  /// <summary>
  /// Starts a patchwork from success, title or a solved jigsaw: the first branch tears down the
  /// previous screen, Show re-arms the game, a patchwork is picked, loaded behind the loading text
  /// and shown, and listeners are unpaused last.
  /// </summary>
  IEnumerator JumpToGame(string caller) {
    musicSourceScript.StopMusic(0.52f);
    
    if(caller == "GroupSuccess") {
      //slide the jigsaw piece in
      if(saveDataScript.temporaryPlayerData.winPuzzle) {
        yield return StartCoroutine(groupPuzzleCountControllerScript.CollectBigPuzzle());
      }
      yield return StartCoroutine(groupSuccessControllerScript.Hide());
      yield return StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());
      yield return StartCoroutine(groupTitleControllerScript.ShowBackground());
      yield return StartCoroutine(groupGameControllerScript.HidePatchwork());
    }
    else if(caller == "GroupTitle") {
      Camera.main.transform.SendMessage("RotateStop");
      groupTitleControllerScript.HideButtons();
      StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());
      StartCoroutine(groupTitleControllerScript.HideLogo());
    }
    else if(caller == "GroupPuzzleGame") {
      yield return StartCoroutine(groupPuzzleGameControllerScript.HideSolved());
      Camera.main.transform.SendMessage("RotateStop");
    }
    
    // Must come before the patchwork calls below: Show caches the instantiate and camera scripts
    // that NewPatchwork and ZoomOutSlow use.
    groupGameControllerScript.Show();
    
    if(caller == "GroupTitle") {
      yield return StartCoroutine(NewRandomPatchwork(false));
    }
    else if(caller == "GroupSuccess") {
      yield return StartCoroutine(NewRandomPatchwork(true));
    }
    else if(caller == "GroupPuzzleGame") {
      // After a jigsaw, the patchwork just unlocked is played instead of a random one.
      yield return StartCoroutine(NewPatchworkPostJigsaw(saveDataScript.lastUnlockedPatchworkName));
    }
    
    loadingText.SetActiveRecursively(true);

    // LoadPatchwork does its work without yielding, so this frame lets the loading text be drawn
    // before it runs.
    yield return null;

    yield return StartCoroutine(groupGameControllerScript.LoadPatchwork());

    loadingText.SetActiveRecursively(false);
    // Arcade mode gets gameplay music; every other mode, Speed included, gets puzzle music.
    if(saveDataScript.temporaryPlayerData.gameMode == GameMode.Arcade) {
      musicSourceScript.PlayGameplayMusic();
    }
    else {
      musicSourceScript.PlayPuzzleMusic();
    }
    
    yield return null;

    yield return StartCoroutine(groupGameControllerScript.ShowPatchwork());

    // Only Speed mode shows the timer, and only once the patchwork is fully shown.
    if(saveDataScript.temporaryPlayerData.gameMode == GameMode.Speed) {
      groupGameControllerScript.ShowTimer();
    }
    
    yield return StartCoroutine(groupTitleControllerScript.HideBackground());

    groupGameControllerScript.ShowButtons();

    // Unpausing is the last step, after the background hides and buttons appear, so play resumes
    // only when the screen is ready.
    if (gamePauseEvent != null) {
      gamePauseEvent(false);
    }

  }

  /// <summary>
  /// Serializable so the patchworkUnlockOrder array can be edited in the Unity inspector.
  /// </summary>
  [System.Serializable] public class PatchworkUnlockInfo {
    public string patchworkName;
    public int puzzlePieces;
    public int toFind;
    public Vector2 size;
    public Color[] color;
  }
}
