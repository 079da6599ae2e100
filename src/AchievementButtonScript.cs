/*
 * When pressed, looks up the named achievement in the save data and passes its language key, a
 * "progress/target" string and whether it is complete to the achievements group; a missing
 * progress entry counts as 0.
 */
using UnityEngine;

public class AchievementButtonScript : MonoBehaviour {
	public string achievementName;
	public Transform groupGlobal;
	public GroupAchievementsControllerScript groupAchievements;

	void Pressed() {
		SaveDataScript saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
		SaveDataScript.Achievement achievement = saveDataScript.achievementsDictionary[achievementName];
		int progress;
		saveDataScript.playerData.achievementProgress.TryGetValue(achievementName, out progress);
		groupAchievements.PressedAchievementButton(gameObject, achievement.languageKey, progress + "/" + achievement.target, saveDataScript.playerData.achievementsComplete.Contains(achievementName));
	}
}
