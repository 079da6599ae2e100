/*
 * Shows achievement pop-ups one at a time: PopAchievement queues a name, Update starts
 * DisplayAchievement whenever the queue holds one and ready is set, and that coroutine keeps ready
 * false until its pop has finished. Each pop looks up its sprite in the save data's achievement
 * dictionary, plays particles and a sound, stays five seconds, then fades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GroupAchievementPopControllerScript : MonoBehaviour {
  public Transform groupGlobal;
  SaveDataScript saveDataScript;

  public tk2dSprite achievementSprite;
  public ParticleSystem achievementParticle;
  
  public Queue achievementQueue;

  bool ready;

  void Start() {
    achievementQueue = new Queue();
    ready = true;
    saveDataScript = groupGlobal.gameObject.GetComponent<SaveDataScript>();
  }
  
  public void PopAchievement(string achievementName) {
    achievementQueue.Enqueue(achievementName);
  }

  void Update() {
    if(achievementQueue.Count != 0 && ready) {
      StartCoroutine(DisplayAchievement(achievementQueue.Dequeue() as string));
    }
  }
  
  IEnumerator DisplayAchievement(string achievementName) {
    ready = false;

    achievementSprite.gameObject.active = true;
    int spriteId = achievementSprite.GetSpriteIdByName(saveDataScript.achievementsDictionary[achievementName].spriteName);
    achievementSprite.spriteId = spriteId;

    achievementSprite.color = Color.white;

    achievementParticle.Play();
    AudioOneShot.instance.PlayAchievementPop();

    yield return new WaitForSeconds(5f);

    float fade = 1f;
    // Alpha drops by frame time from 1 and is clamped at 0, so the fade lasts about one second and
    // ends fully transparent.
    while(fade > 0f) {
      fade -= Time.deltaTime;
      if(fade < 0f) {
        fade = 0f;
      }
      achievementSprite.color = new Color(1,1,1,fade);
      yield return null;
    }

    achievementSprite.gameObject.active = false;
    
    ready = true;
  }
}
