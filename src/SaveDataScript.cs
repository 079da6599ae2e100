/*
 * Holds the current player's saved progress and the current round's results. Each player's
 * PlayerData is binary-serialized, Base64-encoded and kept in PlayerPrefs under "player" plus the
 * slot number, with the chosen slot stored under "player" itself. Load reads it, and
 * UpdateUnlockInfo then derives the next patchwork from FlowControllerScript's unlock order;
 * UpdateUnlockInfo also runs again after each unlock. AchievementProgress keeps achievement counts
 * in the same data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveDataScript : MonoBehaviour {
  public Achievement[] achievements;
  public Transform groupAchievementPop;
  public tk2dTextMesh progressText;

  public PlayerData playerData;
  public TemporaryPlayerData temporaryPlayerData;
  public Dictionary<string, Achievement> achievementsDictionary;
  /// <summary>
  /// The first patchwork in unlock order that the player lacks. Once all are unlocked, this is a
  /// blank new entry, which the controllers treat as none when its name is null.
  /// </summary>
  public FlowControllerScript.PatchworkUnlockInfo nextPatchworkToUnlock;
  public string lastUnlockedPatchworkName;
  public int currentPlayer;

  FlowControllerScript flowControllerScript;

  void Awake() {
    achievementsDictionary = new Dictionary<string, Achievement>();
    foreach(Achievement achievement in achievements) {
      achievementsDictionary[achievement.name] = achievement;
    }
    flowControllerScript = gameObject.GetComponent<FlowControllerScript>();
    temporaryPlayerData = new TemporaryPlayerData();
    // The last chosen slot; GetInt gives 0 if none was ever chosen.
    Load(PlayerPrefs.GetInt("player"));
  }

  void Load(int player) {
    currentPlayer = player;
    string data = PlayerPrefs.GetString("player" + player);
    if(data == string.Empty) {
      // A new player starts with every patchwork that needs no jigsaw.
      playerData = new PlayerData();
      foreach(FlowControllerScript.PatchworkUnlockInfo info in flowControllerScript.patchworkUnlockOrder) {
        if(info.puzzlePieces == 0) {
          playerData.patchworksUnlocked.Add(info.patchworkName);
        }
      }
    }
    else {
      playerData = new BinaryFormatter().Deserialize(new MemoryStream(System.Convert.FromBase64String(data))) as PlayerData;
    }
    UpdateUnlockInfo();
  }

  void UpdateUnlockInfo() {
    // Reset first, so that with every patchwork unlocked the loop leaves the blank entry.
    nextPatchworkToUnlock = new FlowControllerScript.PatchworkUnlockInfo();
    foreach(FlowControllerScript.PatchworkUnlockInfo info in flowControllerScript.patchworkUnlockOrder) {
      if(!playerData.patchworksUnlocked.Contains(info.patchworkName)) {
        nextPatchworkToUnlock = info;
        break;
      }
    }
    // The newest unlock is the list's last entry, so the list must hold at least one patchwork.
    lastUnlockedPatchworkName = playerData.patchworksUnlocked[playerData.patchworksUnlocked.Count - 1];
  }

  public void Save() {
    MemoryStream stream = new MemoryStream();
    new BinaryFormatter().Serialize(stream, playerData);
    PlayerPrefs.SetString("player" + currentPlayer, System.Convert.ToBase64String(stream.ToArray()));
  }

  public void SwitchPlayer(int player) {
    // The slot is remembered for the next start before its data replaces the current data; changes
    // to the old player that were not yet saved are dropped.
    PlayerPrefs.SetInt("player", player);
    Load(player);
  }

  public void UnlockPatchwork(string patchworkName) {
    playerData.patchworksUnlocked.Add(patchworkName);
    // The collected pieces were for this patchwork, so counting starts over for the next one.
    playerData.puzzlePieces = 0;
    UpdateUnlockInfo();
    Save();
    // Set, not added: progress becomes the number of patchworks unlocked.
    AchievementProgress("PatchworksUnlocked", playerData.patchworksUnlocked.Count, true);
  }

  public void UpdateProgressText(bool updateFont) {
    progressText.text = Language.Get("PROGRESS") + " " + playerData.patchworksUnlocked.Count + "/" + flowControllerScript.patchworkUnlockOrder.Length;
    if(updateFont) {
      progressText.font = FontCacheScript.currentFont;
    }
    progressText.Commit();
  }

  /// <summary>
  /// Adds amount to the progress, or sets it. A completed achievement stays at its target and is
  /// neither counted nor saved again.
  /// </summary>
  public void AchievementProgress(string achievementName, int amount, bool set) {
    Achievement achievement;
    if(!achievementsDictionary.TryGetValue(achievementName, out achievement) || playerData.achievementsComplete.Contains(achievementName)) {
      return;
    }
    int progress;
    // A missing entry leaves progress at 0.
    playerData.achievementProgress.TryGetValue(achievementName, out progress);
    // With target 10 and progress 8, adding 5 caps at 10 and completes the achievement; setting 3
    // gives 3.
    progress = Mathf.Min(set ? amount : progress + amount, achievement.target);
    playerData.achievementProgress[achievementName] = progress;
    if(progress == achievement.target) {
      playerData.achievementsComplete.Add(achievementName);
      groupAchievementPop.GetComponent<GroupAchievementPopControllerScript>().PopAchievement(achievementName);
    }
    Save();
  }

  /// <summary>
  /// Stored whole through BinaryFormatter, so renaming or retyping fields can stop older saves from
  /// loading.
  /// </summary>
  [System.Serializable] public class PlayerData {
    public bool sfx = true;
    public List<string> patchworksUnlocked = new List<string>();
    public int tutorialCountdown = 3;
    public int puzzlePieces;
    public Dictionary<string, int> achievementProgress = new Dictionary<string, int>();
    public List<string> achievementsComplete = new List<string>();
  }

  /// <summary>
  /// Never saved: only the round being played, read by the success screen.
  /// </summary>
  public class TemporaryPlayerData {
    public GameMode gameMode;
    public float gameTimeTaken;
    public float hintTime;
    public int mistakesMade;
    public int hintsUsed;
    public int objectsFound;
    public bool winPuzzle;
  }

  [System.Serializable] public class Achievement {
    public string name;
    public string spriteName;
    public string languageKey;
    public int target;
  }
}
