/*
 * Runs the patchwork play screen: Show turns on hint, mistake and particle objects, caches the
 * instantiate script, camera drag script and four mesh scripts, and sets gameActive on both
 * scripts, which Hide undoes. Show must run first, as NewPatchwork, the zoom calls, ShowPatchwork,
 * HidePatchwork and Hide use those cached references. LoadPatchwork activates the four mesh
 * objects and has the instantiate script build the patchwork; ShowPatchwork and HidePatchwork
 * animate the four meshes together and toggle the object list, and HidePatchwork also clears
 * particles, the hint and loaded patchwork textures.
 */
using UnityEngine;
using System.Collections;

public class GroupGameControllerScript : MonoBehaviour {
  public GameObject buttonZoom;
  public GameObject buttonHint;
  public GameObject buttonBack;
  public GameObject objectList;
  
  public GameObject timer;
  public GameObject hintObject;

  public GameObject[] patchworkMeshX4Objects;

  public GameObject mistakeObject;
  public GameObject foundObjectParticle;

  PatchworkInstantiateScript patchworkInstantiateScript;
  
  CameraDragScript cameraDragScript;
  
  PatchworkMeshX4Script[] patchworkMeshX4Scripts;

  public void Show() {
    hintObject.SetActiveRecursively(true);
    
    mistakeObject.SetActiveRecursively(true);
    foundObjectParticle.SetActiveRecursively(true);
    
    patchworkInstantiateScript = gameObject.GetComponent<PatchworkInstantiateScript>();

    cameraDragScript = Camera.main.GetComponent<CameraDragScript>();

    int i = 0;
    // The array always has four slots, matching the four mesh objects used by index elsewhere; an
    // inspector array longer than four would overflow it.
    patchworkMeshX4Scripts = new PatchworkMeshX4Script[4];
    foreach(GameObject patchworkMeshX4Object in patchworkMeshX4Objects) {
      patchworkMeshX4Scripts[i] = patchworkMeshX4Object.GetComponent<PatchworkMeshX4Script>();
      i++;
    }

    //need this to be active when the Drag method is called
    patchworkInstantiateScript.gameActive = true;
    cameraDragScript.gameActive = true;

  }

  public void Hide() {
    buttonZoom.SendMessage("Hide");
    buttonHint.SendMessage("Hide");
    buttonBack.SendMessage("Hide");
    
    objectList.SetActiveRecursively(false);
    
    //Timer deactivate
    timer.SetActiveRecursively(false);
    
    hintObject.SetActiveRecursively(false);
    
    mistakeObject.SetActiveRecursively(false);
    foundObjectParticle.SetActiveRecursively(false);
    
    patchworkInstantiateScript.DestroyParticles();
    
    patchworkInstantiateScript.gameActive = false;
    cameraDragScript.gameActive = false;
  }

  public void ShowButtons() {
    objectList.SetActiveRecursively(true);
    buttonZoom.SetActiveRecursively(true);
    buttonHint.SetActiveRecursively(true);
    buttonBack.SetActiveRecursively(true);
  }
  
  public void ShowTimer() {
    timer.SetActiveRecursively(true);
  }

  public void HideButtons() {
    buttonZoom.SendMessage("Hide");
    buttonHint.SendMessage("Hide");
    buttonBack.SendMessage("Hide");
  }
  
  public void NewPatchwork(string newPatchworkName) {
    patchworkInstantiateScript.NewPatchwork(newPatchworkName);
  }
  
  
  public IEnumerator LoadPatchwork() {
    for(int i = 0; i < 4; i++) {
      patchworkMeshX4Objects[i].active = true;
    }

    patchworkInstantiateScript.LoadPatchwork();

    yield break;
  }

  public IEnumerator ShowPatchwork() {
    
    StartCoroutine(patchworkMeshX4Scripts[0].Show());
    StartCoroutine(patchworkMeshX4Scripts[1].Show());
    StartCoroutine(patchworkMeshX4Scripts[2].Show());
    // The first three run alongside the fourth, which alone is awaited before the object list is
    // shown and refreshed.
    yield return StartCoroutine(patchworkMeshX4Scripts[3].Show());

    objectList.SetActiveRecursively(true);
    patchworkInstantiateScript.UpdateGUIList();
  }
  
  public IEnumerator HidePatchwork() {

    objectList.SetActiveRecursively(false);

    //Timer deactivate
    timer.SetActiveRecursively(false);
    
    patchworkInstantiateScript.DestroyParticles();
    hintObject.GetComponent<HintScript>().Hide();
    
    StartCoroutine(patchworkMeshX4Scripts[0].Hide());
    StartCoroutine(patchworkMeshX4Scripts[1].Hide());
    StartCoroutine(patchworkMeshX4Scripts[2].Hide());
    yield return StartCoroutine(patchworkMeshX4Scripts[3].Hide());

    for(int i = 0; i < 4; i++) {
      patchworkMeshX4Objects[i].active = false;
    }

    // Runs after the meshes have hidden and been deactivated, then destroys every loaded Texture2D
    // named patchwork so none stays in memory for the next patchwork.
    Texture2D[] textureList = FindObjectsOfType(typeof(Texture2D)) as Texture2D[];
    foreach(Texture2D tex2d in textureList) {
      if(tex2d.name == "patchwork") {
        Destroy(tex2d);
      }
    }

    hintObject.active = false;
  }

  public void ZoomOutSlow() {
    cameraDragScript.ZoomOutSlow();
  }
  
  public void ZoomOutInSlow() {
    cameraDragScript.ZoomOutInSlow();
  }
}
