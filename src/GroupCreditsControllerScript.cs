/*
 * Animates the credits screen: Show widens the background along x from 0 to 1 with EaseInOut over
 * one second, slides the text items in with staggered values, then starts a looping particle
 * effect and shows OK. Hide plays this back, shrinking the background 1.5 times faster, switches
 * everything off, and stops the particles looping before a separate coroutine deactivates them one
 * second later. OK sends JumpToTitle with this object's name.
 */
using UnityEngine;
using System.Collections;

public class GroupCreditsControllerScript : MonoBehaviour {
  public Transform groupGlobal;
  public GameObject creditsBackground;
  public tk2dTextMesh[] creditsTextItem;
  public GameObject puzzleCompletionParticle;
  public GameObject buttonOK;

  public IEnumerator Show() {
    creditsBackground.SetActiveRecursively(true);
    
    //zoom in background
    Vector3 zoomIn = Vector3.one;
    float timer = 0;

    while(timer < 1f) {
      timer += Time.deltaTime;
      if(timer >= 1f) {
        timer = 1f;
      }
      zoomIn.x = GlobalScripts.EaseInOut(timer);
      creditsBackground.transform.localScale = zoomIn;
      yield return 0;
    }
    
    // Each item but the last starts without waiting and gets 0.3 times its index (item 2 gets
    // 0.6); the last gets the largest value and is the only one awaited, so at least one text item
    // must exist.
    for(int i = 0; i < creditsTextItem.Length - 1; i++) {
      creditsTextItem[i].gameObject.active = true;
      StartCoroutine(creditsTextItem[i].GetComponent<SlideSuccessItemScript>().SlideOn(0.3f * i));
    }
    int lastIndex = creditsTextItem.Length - 1;
    creditsTextItem[lastIndex].gameObject.active = true;
    yield return StartCoroutine(creditsTextItem[lastIndex].GetComponent<SlideSuccessItemScript>().SlideOn(0.3f * lastIndex));
    
    puzzleCompletionParticle.SetActiveRecursively(true);
    ParticleSystem ps = puzzleCompletionParticle.GetComponent<ParticleSystem>();
    ps.loop = true;
    ps.Clear();
    ps.Play();

    buttonOK.SetActiveRecursively(true);
  }
  
  public IEnumerator Hide() {
    if(buttonOK.active) {
      buttonOK.SendMessage("Hide");
    }

    ParticleSystem ps = puzzleCompletionParticle.GetComponent<ParticleSystem>();
    ps.loop = false;

    //slide all the items out
    for(int i = 0; i < creditsTextItem.Length - 1; i++) {
      StartCoroutine(creditsTextItem[i].GetComponent<SlideSuccessItemScript>().SlideOff());
    }
    int lastIndex = creditsTextItem.Length - 1;
    yield return StartCoroutine(creditsTextItem[lastIndex].GetComponent<SlideSuccessItemScript>().SlideOff());
    
    //zoom out background
    Vector3 zoomIn = Vector3.one;
    // Time counts down from 1 at 1.5 per second, so the shrink takes about 0.67 seconds; clamping
    // at 0 lets the last frame set scale x to EaseInOut(0).
    float timer = 1f;
    
    while(timer > 0) {
      timer -= Time.deltaTime * 1.5f;
      if(timer < 0f) {
        timer = 0f;
      }
      zoomIn.x = GlobalScripts.EaseInOut(timer);
      creditsBackground.transform.localScale = zoomIn;
      yield return 0;
    }

    //deactivate text
    for(int i = 0; i < creditsTextItem.Length; i++) {
      creditsTextItem[i].gameObject.active = false;
    }
    creditsBackground.SetActiveRecursively(false);

    StartCoroutine(DeactivateParticles());
  }
  
  public IEnumerator DeactivateParticles() {
    yield return new WaitForSeconds(1f);
    puzzleCompletionParticle.SetActiveRecursively(false);
  }

  void PressedOK() {
    groupGlobal.SendMessage("JumpToTitle", this.transform.name);
  }
}
