/*
 * Checks the title's menus through Play's typed commands: options and the saved sound switch,
 * languages and their font, credits, achievements and the leaderboard, switching players, sounds
 * silenced by the switch, objects whose name is missing in the language, queued achievement pops,
 * and separate saved progress for each player. Most checks read the show output, whose lines give
 * an object's name, its screen position in parentheses and then any quoted text or bracketed
 * texture; TextOf pulls out that quoted text. Each test begins with Play.Start, and some edit the
 * save or reach private fields and static data through reflection before driving the screens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Options, language, credits, achievements and players, from the title.</summary>
public class MenuTests {
  static string TextOf(string output, string name) {
    // Takes the first line with this name followed by a parenthesised position, and captures what
    // lies between the next two quotes on that line. From 'TextProgress (512, 534) "パッチワーク 2/4"'
    // it returns パッチワーク 2/4; with no match, Groups[1].Value is the empty string.
    return Regex.Match(output, name + @" \([^)]*\)[^""\n]*""([^""]*)""").Groups[1].Value;
  }

  [Fact]
  public void OptionsSwitchSoundEffectsSavedAndReturnToTheTitle() {
    string prefs = Play.Start();
    string output = Play.Do("wait 6", "press ButtonOptions", "wait 1", "show");
    Assert.Contains("TextSfx (512, 504) \"Sound effects: on\"", output);
    Assert.DoesNotContain("ButtonPlay", output);
    output = Play.Do("press ButtonSfx", "show");
    Assert.Contains("\"Sound effects: off\"", output);
    Assert.False(Play.Save.playerData.sfx);
    // A copy of the prefs file is taken after the first press, so the next comparison shows that
    // the second press wrote it again.
    string saved = File.ReadAllText(prefs);
    output += Play.Do("press ButtonSfx", "show");
    Assert.Contains("\"Sound effects: on\"", output);
    Assert.NotEqual(saved, File.ReadAllText(prefs));
    output += Play.Do("press ButtonOK", "wait 1", "show");
    Assert.Contains("ButtonPlay (512, 434)", Play.Shown(output));
    Assert.DoesNotContain("ButtonSfx", Play.Shown(output));
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void LanguageChangesTextsAndFontAndIsKept() {
    string prefs = Play.Start();
    string output = Play.Do("wait 6", "press ButtonOptions", "wait 1", "press ButtonLanguage", "wait 1", "show");
    // Every LanguageCode name must have its own button on the language screen.
    foreach(string code in Enum.GetNames(typeof(LanguageCode))) {
      Assert.Contains("Button" + code + " (", output);
    }
    // The escape key, held for 0.1 seconds, leaves the language screen for the title with the
    // language unchanged.
    output = Play.Do("key escape 0.1", "wait 1", "show");
    Assert.Contains("\"Patchworks 2/4\"", output);
    Assert.DoesNotContain("ButtonFR", Play.Shown(output));
    output = Play.Do("press ButtonOptions", "wait 1", "press ButtonLanguage", "wait 1", "press ButtonJA", "wait 1", "show");
    Assert.Contains("TextProgress (512, 534) \"パッチワーク 2/4\"", output);
    Assert.DoesNotContain("ButtonJA", Play.Shown(output));
    Assert.Equal("FontJapanese", FontCacheScript.currentFont.name);
    Assert.Equal("FontJapanese", Play.Save.progressText.font.name);
    output += Play.Do("press ButtonPlay", "wait 8", "show");
    // The show output writes line breaks as a backslash and n, hence the two-character split. The
    // list must have a line per object asked for and no ASCII letter except lowercase x.
    string list = TextOf(output, "ObjectList");
    Assert.Equal(Play.ToFind.Length, list.Split("\\n").Length);
    Assert.DoesNotMatch("[A-Za-wyz]", list.Replace("\\n", ""));
    // Restarting on the same prefs file checks that the Japanese text and font came back from the
    // saved data.
    Play.Start(prefs);
    output += Play.Do("wait 6", "show");
    Assert.Equal("パッチワーク 2/4", TextOf(output, "TextProgress"));
    Assert.Equal("FontJapanese", Play.Save.progressText.font.name);
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void CreditsSlideInOneAfterAnotherAndLeaveNothing() {
    Play.Start();
    string output = Play.Do("wait 6", "press ButtonOptions", "wait 1", "press ButtonCredits", "wait 0.3", "show");
    Assert.Contains("CreditsPanel", output);
    Assert.DoesNotContain("TextCredits", output);
    Assert.DoesNotContain("ButtonOptions", Play.Shown(output));
    output = Play.Do("wait 1.2", "show");
    // Each line is further below its place (80 pixels apart) than the one before it: it started later.
    int[] below = Enumerable.Range(0, 4).Select(i => 584 - 80 * i - int.Parse(Regex.Match(output, "TextCredits" + (i + 1) + @" \(512, (\d+)\)").Groups[1].Value)).ToArray();
    Assert.True(0 < below[0] && below[0] < below[1] && below[1] < below[2] && below[2] < below[3], string.Join(" ", below));
    output = Play.Do("wait 3", "show");
    Assert.Contains("TextCredits4 (512, 344) \"Thank you for playing!\"", output);
    Assert.Contains("ButtonOK (903, 40)", output);
    Assert.True(Play.Get<ParticleSystem>("CreditsParticle").isPlaying);
    output = Play.Do("press ButtonOK", "wait 3", "show");
    Assert.DoesNotContain("Credits", Play.Shown(output));
    Assert.DoesNotContain("ButtonOK", Play.Shown(output));
    Assert.Contains("ButtonPlay", output);
    Assert.False(Play.Get<ParticleSystem>("CreditsParticle").gameObject.active);
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void AchievementsShowTitleDescriptionProgressAndLeaderboard() {
    Play.Start();
    Play.Do("wait 6");
    // Progress is set on the save directly, after the title has loaded, so the achievement screen
    // shows 7/20 and 3/3.
    Play.Save.AchievementProgress("ObjectsFound", 7, false);
    Play.Save.AchievementProgress("PatchworksUnlocked", 3, true);
    string output = Play.Do("wait 7", "press ButtonAchievements", "wait 1", "show");
    Assert.Contains("ButtonObjectsFound (392, 564) [ach-objects]", output);
    Assert.Contains("ButtonPatchworksUnlocked (632, 564) [ach-patchworks]", output);
    Assert.Contains("ButtonOK (392, 124)", output);
    Assert.Contains("ButtonLeaderboard (632, 124)", output);
    Assert.DoesNotContain("TextAchievement", output);
    output = Play.Do("press ButtonObjectsFound", "show");
    Assert.Contains("\"Sharp Eyes\"", output);
    Assert.Contains("\"Find 20 objects\"", output);
    Assert.Contains("TextAchievementProgress (512, 334) \"7/20\"", output);
    // The selected achievement button grows to 1.2 and goes back to 1 once another is chosen.
    Assert.Equal(1.2f, Play.Get<ButtonScript>("ButtonObjectsFound").transform.localScale.x, 3);
    output = Play.Do("press ButtonPatchworksUnlocked", "show");
    Assert.Contains("\"Explorer\"", output);
    Assert.Contains("\"You unlocked 3 patchworks\"", output);
    Assert.Contains("\"3/3\"", output);
    Assert.Equal(1f, Play.Get<ButtonScript>("ButtonObjectsFound").transform.localScale.x, 3);
    output = Play.Do("press ButtonLeaderboard");
    // The leaderboard button reaches Social.ShowLeaderboardUI, which in the stubs prints this
    // message.
    Assert.Contains("no leaderboard service", output);
    output = Play.Do("press ButtonOK", "wait 1", "show");
    Assert.Contains("ButtonPlay", output);
    Assert.DoesNotContain("ButtonObjectsFound", Play.Shown(output));
    Assert.DoesNotContain("Leaderboard", Play.Shown(output));
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void PlayerButtonsSwitchToEachPlayersOwnProgress() {
    Play.Start();
    Play.Do("wait 6");
    // Only player 1 gets harbour, so it shows 3/4 patchworks and 0/9 pieces for the next jigsaw,
    // while player 2 starts fresh at 2/4 and 0/4.
    Play.Save.UnlockPatchwork("harbour");
    string output = Play.Do("wait 7", "press ButtonPlayer", "wait 1", "show");
    Assert.Contains("ButtonPlayer1 (512, 484) \"> Player 1\"", output);
    Assert.Contains("ButtonPlayer3 (512, 284) \"Player 3\"", output);
    output = Play.Do("press ButtonPlayer2", "wait 2", "show");
    Assert.Contains("\"Patchworks 2/4\"", output);
    Assert.Contains("\"0/4\"", output);
    Assert.DoesNotContain("ButtonPlayer1", Play.Shown(output));
    output = Play.Do("press ButtonPlayer", "wait 1", "show");
    Assert.Contains("\"> Player 2\"", output);
    output = Play.Do("press ButtonPlayer1", "wait 2", "show");
    Assert.Contains("\"Patchworks 3/4\"", output);
    Assert.Contains("\"0/9\"", output);
    Assert.DoesNotContain("Error", output);
  }

  [Theory]
  [InlineData(true)]
  [InlineData(false)]
  public void SoundEffectsSwitchSilencesFoundSpeechAndAchievement(bool sfx) {
    Play.Start();
    Play.Do("wait 0.1");
    // The switch is set on the save before the round; each assert then expects a sound exactly
    // when sfx is on.
    Play.Save.playerData.sfx = sfx;
    // With progress at 19, one more find reaches the 20 that the achievement asks for, which makes
    // it pop.
    Play.Save.AchievementProgress("ObjectsFound", 19, true);
    Play.Do("wait 6", "press ButtonPlay", "wait 8");
    // The top of the object list, turned into screen pixels through the GUI camera; the click
    // lands 20 pixels right of it and 10 below, on the first name.
    Vector3 top = Play.Get<Camera>("GUI Camera").WorldToScreenPoint(Play.Get<tk2dTextMesh>("ObjectList").transform.position);
    string output = Play.Do("click " + (top.x + 20f) + " " + (top.y - 10f)) + Play.Find(1) + Play.Do("wait 1") + Play.Find(100) + Play.Do("wait 1");
    // The trailing newline makes each check exact, so "found" does not match the "found-final"
    // line.
    Assert.Equal(sfx, output.Contains("[audio] " + Play.ToFind[0].name + "\n"));
    Assert.Equal(sfx, output.Contains("[audio] found\n"));
    Assert.Equal(sfx, output.Contains("[audio] found-final\n"));
    Assert.Equal(sfx, output.Contains("[audio] achievement\n"));
    // The achievement pop shows whether or not sound is on.
    Assert.Contains("AchievementPop", Play.Do("show"));
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void ObjectWithoutNameInTheLanguageIsNeverAsked() {
    Play.Start();
    Play.Do("wait 0.1");
    // Language keeps its loaded names in a private static dictionary, keyed by language code and
    // then by object name.
    var files = (Dictionary<string, Dictionary<string, string>>)typeof(Language).GetField("files", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    try {
      // Only six singles of each patchwork keep their names.
      ObjectCounts[] counts = ((ObjectCountsData)Play.Field(Play.Round, "objectCountsData")).objectCounts;
      var kept = counts.SelectMany(c => c.singles.Take(6).Concat(c.multiples)).Select(o => o.name).ToList();
      foreach(ObjectCount single in counts.SelectMany(c => c.singles).Where(o => !kept.Contains(o.name))) {
        files["EN"].Remove(single.name);
      }
      string output = Play.Do("wait 6", "press ButtonPlay", "wait 8", "show");
      // The round must ask only for objects whose names remain, and the list must contain no blank
      // line.
      Assert.All(Play.ToFind, o => Assert.Contains(o.name, kept));
      string[] lines = TextOf(output, "ObjectList").Split("\\n");
      Assert.Equal(Play.ToFind.Length, lines.Length);
      Assert.DoesNotContain("", lines);
      Assert.DoesNotContain("Error", output);
    }
    finally {
      // The dictionary is static, so it is emptied even when an assert fails; otherwise the
      // removed names would stay missing for the tests that follow.
      files.Clear();
    }
  }

  [Fact]
  public void ReachedAchievementsPopOneAtATimeOnceAndFade() {
    Play.Start();
    Play.Do("wait 0.1");
    // At 18, the first find reaches 19 with no pop, and the second reaches 20 and pops. Unlocking
    // harbour in between queues a second achievement behind it.
    Play.Save.AchievementProgress("ObjectsFound", 18, true);
    Play.Do("wait 6", "press ButtonPlay", "wait 8");
    string output = Play.Find(1) + Play.Do("wait 1");
    Assert.DoesNotContain("AchievementPop", Play.Do("show"));
    output += Play.Find(1) + Play.Do("wait 1");
    Play.Save.UnlockPatchwork("harbour");
    output += Play.Find(1) + Play.Do("wait 1", "show");
    // A single achievement sound so far: the patchworks pop waits while the objects pop is shown.
    Assert.Single(Regex.Matches(output, @"\[audio\] achievement"));
    Assert.Contains("AchievementPop (512, 684) [ach-objects]", output);
    Assert.True(Play.Get<ParticleSystem>("AchievementParticle").isPlaying);
    output = Play.Do("wait 3.5", "show");
    Assert.Contains("[ach-objects]", output);
    // After about 4.7 seconds the objects pop has given way to the patchworks one, with its own
    // sound.
    output = Play.Do("wait 1.2", "show");
    Assert.Contains("[ach-patchworks]", output);
    Assert.Contains("[audio] achievement", output);
    Assert.DoesNotContain("[ach-objects]", output);
    output = Play.Do("wait 6.2", "show");
    Assert.DoesNotContain("AchievementPop", output);
    // Finding the rest and waiting brings no further achievement sound, so each achievement pops
    // only once.
    Assert.DoesNotContain("[audio] achievement", Play.Find(100) + Play.Do("wait 1", "wait 7"));
    Assert.DoesNotContain("Error", output);
  }

  [Fact]
  public void PlayersDoNotShareProgress() {
    Play.Start();
    Play.Do("wait 6");
    SaveDataScript save = Play.Save;
    save.UnlockPatchwork("harbour");
    save.playerData.puzzlePieces = 2;
    save.playerData.tutorialCountdown = 0;
    save.AchievementProgress("ObjectsFound", 5, false);
    // Player 0's edits are saved before switching.
    save.Save();
    save.SwitchPlayer(2);
    // A new player starts with garden and kitchen unlocked, no pieces, a tutorial countdown of 3,
    // no achievements and harbour as the next unlock.
    Assert.Equal(new[] { "garden", "kitchen" }, save.playerData.patchworksUnlocked);
    Assert.Equal(0, save.playerData.puzzlePieces);
    Assert.Equal(3, save.playerData.tutorialCountdown);
    Assert.Empty(save.playerData.achievementProgress);
    Assert.Empty(save.playerData.achievementsComplete);
    Assert.Equal("harbour", save.nextPatchworkToUnlock.patchworkName);
    save.playerData.sfx = false;
    save.AchievementProgress("ObjectsFound", 1, false);
    save.Save();
    // Switching back restores player 0's saved values, and the switch to player 2 after it shows
    // that player 2's sfx and progress were kept apart.
    save.SwitchPlayer(0);
    Assert.True(save.playerData.sfx);
    Assert.Equal(2, save.playerData.puzzlePieces);
    Assert.Equal(0, save.playerData.tutorialCountdown);
    Assert.Equal(5, save.playerData.achievementProgress["ObjectsFound"]);
    Assert.Equal("final", save.nextPatchworkToUnlock.patchworkName);
    save.SwitchPlayer(2);
    Assert.False(save.playerData.sfx);
    Assert.Equal(1, save.playerData.achievementProgress["ObjectsFound"]);
  }
}
