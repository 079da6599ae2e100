using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class PatchworkInstantiateScript : MonoBehaviour {
	// TextMeshes
	public tk2dTextMesh objectGUIListTextMesh;								// the text mesh we're going to fill with a list of objects that still need to be found
	public tk2dTextMesh objectGUIListShadowTextMesh;						// same, but the shadow
	public tk2dTextMesh timerTextMesh;										// speed stage timer / count up
	public tk2dTextMesh timerShadowTextMesh;								// same, but the shadow
	private int timeOnTheClock;												// stores what time was last reported on the clock so that we only update it if we need to (every second)
	public int speedStageTimerInSeconds;									// set in the inspector to determine how long the speed stage timer counts down from
	
	// Particle Systems
	public ParticleSystem foundObjectParticle;								// the particle system for when you find an object
	public BoxCollider objectListCollider;									// used when the user clicks on the object list
	public Transform listObjectParticlePrefab;								// used when we crossoff an item
	
	// External Scripts
	public Transform groupGlobal;											// used to find a reference to the global script object
	private FlowControllerScript flowControllerScript;						// we use this to find out all the patchworkNames and such that are in the game
	public GameObject[] patchworkMeshX4Objects;								// a reference to the four biggest seamless tiles that make up the largest patchwork
	private PatchworkMeshX4Script[] patchworkMeshX4Scripts;					// these are the references to the scripts attached to the objects (use this one to show/hide/load patchwork)

	// Speech (We only use the AudioSource for storing the audio clip)
	public AudioSource speechSource;
	private SpeechScript speechSourceScript;								// used for all kinds of wonderful things like playing speech clips, unloading speech clips... less work for this script

	// Hint System
	public GameObject hintObject;											// this is the object we use to reveal objects when picking hints
	private HintScript hintScript;											// the script on the gameobject
	private bool hintShowing;												// true while a hint is being shown
	
	// Mistake System
	public GameObject mistakeObject;										// this is what we attach to the mouth of the fish character and then destroy a second later as a visual penalty
	private MistakeScript mistakeScript;									// the script on the gameobject
	
	// Tutorial Buttons
	private int buttonCaptureCount = 1;										// used to keep track of if any buttons are currently being controlled and that would prohibit the patchworkscript from detecting clicks (start on because game starts paused waiting for user input)
	
	// Other
	public Camera guiCamera;
	private SaveDataScript saveDataScript;
	private float safeTouch;
	private int findObjectsCount;											// initialized in NewPatchwork to be the count of unique objects that need to be found
	public struct ObjectToFind {
		public int id;														// index of the first matching object in the patchwork's collision data
		public string name;													// Object Name
		public int count;													// number of times this exists in the patchwork
		public bool[] foundmulti;											// are each of the objects found?
	}
	private ObjectToFind[] objectsToFind;									// an array for all the objects to find in the patchwork, so when we find them we can mark them as found
	private int currentPatchworkId;											// this is the id of the patchwork we are searching in, used to index the deserialized collision data
	private FlowControllerScript.PatchworkUnlockInfo currentPatchworkInfo;	// this is the patchwork unlock information for the current patchwork - which contains all the information we need to setup our game (loading the mesh, the color, etc)
	private CollisionData collisionData;									// contains all the collision information for the mesh (used when you click on the PatchworkMesh, we use this information instead of colliders)
	private ObjectCountsData objectCountsData;								// object to help setup the patchwork
	private bool objectFoundOnLastClick = false;							// used for checking mistakes
	private Plane groundPlane;												// used for converting touch clicks to world points... which are deserialized in the collision data as points
	public bool gameActive = false;											// other scripts (spaceswirl) use this flag to know if they should stop useing up cpu power to spin around
	private float guiListLines;												// the number of lines in the object list GUI, kept as a float so we don't get whole number division
	
	void Awake() {
		// Setup Resource References
		saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
		
		// Setup Game Variables
		Vector3 normal = new Vector3(0,0,1);
		Vector3 point = new Vector3(0,0,0);
		groundPlane = new Plane(normal ,point);
		if (hintObject != null) {
			hintScript = hintObject.GetComponent<HintScript>();
		} else {
			Debug.LogError("Set the HintObject for PatchworkInstantiateScript in the Editor");
		}
		if (mistakeObject != null) {
			mistakeScript = mistakeObject.GetComponent<MistakeScript>();
		} else {
			Debug.LogError("Set the MistakeObject for PatchworkInstantiateScript in the Editor");
		}
		patchworkMeshX4Scripts = new PatchworkMeshX4Script[4];
		int i = 0;
		foreach (GameObject s in patchworkMeshX4Objects) {
			patchworkMeshX4Scripts[i] = s.GetComponent<PatchworkMeshX4Script>();
			i++;
		}
		
		if (speechSource != null) {
			speechSourceScript = speechSource.GetComponent<SpeechScript>();
		} else {
			Debug.LogError("Set the speechSource for PatchworkInstantiateScript in the Editor");
		}
		if (objectListCollider == null) {
			Debug.LogError("Set the objectListCollider for PatchworkInstantiateScript in the Editor");
		}
		flowControllerScript = groupGlobal.GetComponent<FlowControllerScript>();
		
		// Load Patchwork Collision Data
		try {
			TextAsset collisionAsset = (TextAsset)Resources.Load("PatchworkCollision", typeof(TextAsset));
			Stream stream = new MemoryStream(collisionAsset.bytes);
			BinaryFormatter bformatter = new BinaryFormatter();
			collisionData = bformatter.Deserialize(stream) as CollisionData;
		} catch (System.Runtime.Serialization.SerializationException e) {
			Debug.LogError("Failed to deserialize. Reason: " + e.Message);
			throw;
		}
		
		// Load Patchwork Object Count Data
		try {
			TextAsset objectCountsAsset = (TextAsset)Resources.Load("PatchworkObjectCounts", typeof(TextAsset));
			Stream stream = new MemoryStream(objectCountsAsset.bytes);
			BinaryFormatter bformatter = new BinaryFormatter();
			objectCountsData = bformatter.Deserialize(stream) as ObjectCountsData;
		} catch (System.Runtime.Serialization.SerializationException e) {
			Debug.LogError("Failed to deserialize. Reason: " + e.Message);
			throw;
		}
	}
	
	void Update() {
		// Score Keeping
		bool gamePauseActive = false;
		// Any captured button or pause counts as nonzero, and while it is nonzero neither game
		// time nor hint time builds up.
		if (buttonCaptureCount != 0) {
			gamePauseActive = true;
		}
		
		if (!gamePauseActive) {
			saveDataScript.temporaryPlayerData.gameTimeTaken += Time.deltaTime;
			
			if (hintShowing) {
				saveDataScript.temporaryPlayerData.hintTime += Time.deltaTime;
			}
		}
		
		
		// Timer System
		if (saveDataScript.temporaryPlayerData.gameMode == GameMode.Speed) {
			// Whole seconds elapsed are subtracted from the inspector value, so with 90 seconds
			// and 12.7 elapsed this gives 78; it is clamped at 0 so the display never goes
			// negative.
			int timeRemains = speedStageTimerInSeconds - (int)Mathf.Floor(saveDataScript.temporaryPlayerData.gameTimeTaken);
			if (timeRemains <= 0)
				timeRemains = 0;
			
			// The text meshes are rebuilt only when the displayed second changes, so Commit runs
			// about once a second and not every frame.
			if (timeRemains != timeOnTheClock) {
				System.TimeSpan t = new System.TimeSpan(0,0,timeRemains);
				// Minutes are floored and seconds padded to two digits, so 78 seconds shows as
				// "1:18" and 5 seconds as "0:05".
				string s = string.Format("{0}:{1:00}", Mathf.Floor((float)t.TotalMinutes), t.Seconds);
				
				timerTextMesh.text = s;
				// In the last ten seconds the colour alternates each second, red on even values
				// and white on odd ones, which makes the timer flash.
				if (timeRemains <= 10) {
					if (timeRemains %2 == 0) {
						timerTextMesh.color = Color.red;
					} else {
						timerTextMesh.color = Color.white;
					}
					
					// First instance reaching 0, run out of time!
					if (timeRemains == 0) {
						groupGlobal.SendMessage("JumpToSuccess", transform.name);
					}
				} else if (timeRemains == speedStageTimerInSeconds) {
					// Reset Once Countdown GUI flashing is over
					timerTextMesh.color = Color.white;
				}
				timerTextMesh.Commit();
				timerShadowTextMesh.text = s;
				timerShadowTextMesh.Commit();
				
				// This is reset to 0 in NewPatchwork, so a new speed round at full time still
				// counts as a change and redraws the text.
				timeOnTheClock = timeRemains;
			}
		}
	}
	
	////////////////////////
	/// Level Management ///
	////////////////////////
	
	public void LoadPatchwork() {
		foreach (PatchworkMeshX4Script patchworkMeshX4Script in patchworkMeshX4Scripts) {
			patchworkMeshX4Script.LoadPatchwork(currentPatchworkInfo.patchworkName);
		}
	}
	public void NewPatchwork(string newPatchworkName) {
		// Unload any current speech sounds
		speechSourceScript.Unload();
		
		// Destroy old particle systems
		GameObject[] foundObjectParticleObjects = GameObject.FindGameObjectsWithTag("FoundParticle");
		foreach (GameObject foundObjectParticleObject in foundObjectParticleObjects) {
			Destroy(foundObjectParticleObject);
		}
		
		// Get the patchworkUnlockInfo in this game with the patchworkName proived in the LoadScene() call
		currentPatchworkInfo = null;
		foreach (FlowControllerScript.PatchworkUnlockInfo f in flowControllerScript.patchworkUnlockOrder) {
			if (newPatchworkName == f.patchworkName) {
				currentPatchworkInfo = f;
				break;
			}
		}
		if (currentPatchworkInfo == null) {
			Debug.LogError("Unable to find patchworkName '"+newPatchworkName+"' in patchworkUnlockInfo.");
			return;
		}
		
		// get the patchwork where collisionData.patchworks[x].name = currentPatchworkInfo.patchworkName
		currentPatchworkId = -1;
		// There is no break, so if several entries share the name, the last one wins.
		for (int i = 0; i < collisionData.patchworks.Length; i++) {
			if (collisionData.patchworks[i].name == currentPatchworkInfo.patchworkName) {
				currentPatchworkId = i;
			}
		}
		
		if (currentPatchworkId == -1) {
			Debug.LogError("***MAJOR ERROR - unable to find patchwork name '"+currentPatchworkInfo.patchworkName+"' in the serialized databse");
			return;
		}
		
		// Setup this level with the patchwork's background color
		CameraDragScript cameraDragScript = Camera.main.GetComponent("CameraDragScript") as CameraDragScript;
		cameraDragScript.SetPatchworkSize(currentPatchworkInfo.size);
		cameraDragScript.SetPatchworkBackgroundColor(currentPatchworkInfo.color[UnityEngine.Random.Range(0, currentPatchworkInfo.color.Length)]);
		
		// From the objectCountsData, let's find the ObjectCount object that has the patchworkName we're searchign for
		ObjectCounts objectCounts = null;	// holder
		// Here too there is no break, so the last matching entry is used. If nothing matches,
		// objectCounts stays null and the lines below throw.
		foreach (ObjectCounts oc in objectCountsData.objectCounts) {
			if (oc.patchworkName == newPatchworkName) {
				objectCounts = oc;
			}
		}
		int singleChoices = objectCounts.singles.Length;
		int multipleChoices = objectCounts.multiples.Length;
		// Singles or multiples are chosen in proportion to their list sizes. With 6 singles and 2
		// multiples, singles are picked 6 times in 8.
		bool pickSingle = (UnityEngine.Random.Range(0, singleChoices + multipleChoices) < singleChoices);
		
		// we're going to store these in an arraylist, because we don't know how long it will be, we just know when we want to stop adding parts to the array
		ArrayList findThese = new System.Collections.ArrayList();
		int totalAddedObjects = 0;
		findObjectsCount = 0;
		
		// We're going to lock all tutorials to the normal GameMode regardless of what we drew from the wheel
		if (saveDataScript.playerData.tutorialCountdown > 1) {
			saveDataScript.temporaryPlayerData.gameMode = GameMode.Regular;
		} else if (saveDataScript.playerData.tutorialCountdown == 1) {
			saveDataScript.temporaryPlayerData.gameMode = GameMode.Speed;
		} else {
			// Picking a gamemode for the stage
			if (UnityEngine.Random.Range(0, 5) == 0) {
				saveDataScript.temporaryPlayerData.gameMode = GameMode.Speed;
			} else {
				saveDataScript.temporaryPlayerData.gameMode = GameMode.Regular;
			}
		}
		
		
		// This must be one less than the required number because when we click it is going to count as an unlock, mistake, or a penalty and then end the game for us
		int toFindCount;
		if (saveDataScript.nextPatchworkToUnlock == null || saveDataScript.nextPatchworkToUnlock.patchworkName == null) {
			toFindCount = flowControllerScript.patchworkUnlockOrder[flowControllerScript.patchworkUnlockOrder.Length - 1].toFind;
		} else {
			toFindCount = saveDataScript.nextPatchworkToUnlock.toFind;
		}
		// In regular mode a single round keeps adding objects until their counts reach the target,
		// while a multiple round adds exactly one object. Speed mode adds objects until their
		// counts total at least 20.
		while ((saveDataScript.temporaryPlayerData.gameMode == GameMode.Regular && ((pickSingle && totalAddedObjects < toFindCount) || (!pickSingle && totalAddedObjects == 0))) 
		|| (saveDataScript.temporaryPlayerData.gameMode == GameMode.Speed && totalAddedObjects < 20)) {	// Speed mode picks until the patchwork lists run out, which is reasonably assumed to never happen before 20 items are added
			// Pick a random object to find... normal vs speed both have backend differences in which books are used to select objects
			ObjectCount o;
			bool found;
			// Each pick is redrawn until it is both new to the list and has a non-empty localized
			// name. If every candidate is a duplicate or has no name, this loop never ends.
			do {
				if (saveDataScript.temporaryPlayerData.gameMode == GameMode.Regular) {
					if (pickSingle) {
						o = objectCounts.singles[UnityEngine.Random.Range(0, singleChoices)];
					} else {
						o = objectCounts.multiples[UnityEngine.Random.Range(0, multipleChoices)];
					}
				} else {
					int which = UnityEngine.Random.Range(0, singleChoices + multipleChoices);
					if (which < singleChoices) {
						o = objectCounts.singles[which];
					} else {
						o = objectCounts.multiples[which - singleChoices];
					}
				}
				found = false;
				
				// Make sure we don't already have this in our list
				foreach (string f in findThese) {
					if (f == o.name) {
						found = true;
						break;
					}
				}
				
				// Sanity Check - make sure this name isn't empty (this is an error)
				if (Language.Get(o.name) == string.Empty) {
					found = true; // simulate finding it so we can fetch another
				}
			} while(found);
			
			// Add this item to the list and count up the number of objects it adds
			findThese.Add(o.name);
			// The total grows by the object's count rather than by one, so a single object with 3
			// copies moves the total up by 3.
			totalAddedObjects += o.count;
			findObjectsCount++;
		}
		
		// Allocate this dynamically calculated object list into our find object array
		objectsToFind = new ObjectToFind[findObjectsCount];
		int j = 0;
		foreach (string f in findThese) {
			// Each list entry points to the first collision object with the same name. Its copies
			// are expected to follow it at id+1 up to id+count-1, and the tap and hint code index
			// them that way.
			for (int i = 0; i < collisionData.patchworks[currentPatchworkId].objects.Length; i++) {
				if (collisionData.patchworks[currentPatchworkId].objects[i].name == f) {
					objectsToFind[j].id = i;
					objectsToFind[j].name = collisionData.patchworks[currentPatchworkId].objects[i].name;
					objectsToFind[j].count = collisionData.patchworks[currentPatchworkId].objects[i].count;
					objectsToFind[j].foundmulti = new bool[objectsToFind[j].count];
					for (int k = 0; k < objectsToFind[j].count; k++) {
						objectsToFind[j].foundmulti[k] = false;
					}
					
					// Load Speech File
					speechSourceScript.LoadSpeech(objectsToFind[j].name);
					
					j++;
					break;
				}
			}
		}
		// Entries whose name is never found in the collision data stay empty in the array, but
		// findObjectsCount still counts them.
		hintShowing = false; // 	When we start a new Patchwork, we should not be showing any hints
		
		
		// We're done, so reset the timers and then return (now it's time to move on to updating the GUI list and waiting for the clock to start)
		timeOnTheClock = 0;
		saveDataScript.temporaryPlayerData.gameTimeTaken = 0f;
		saveDataScript.temporaryPlayerData.mistakesMade = 0;
		saveDataScript.temporaryPlayerData.hintsUsed = 0;
		saveDataScript.temporaryPlayerData.hintTime = 0f;
		saveDataScript.temporaryPlayerData.objectsFound = 0;
	}
	
	/////////////////////
	/// Game Mechanics //
	/////////////////////
	
	// Returns true if they found an item, false if there were no items there
	public bool TouchObjectDetect(Vector3 touchPosition) {
		bool foundItem = false;
		
		// this is the biggest offender, we need to hurry this up by getting the input and PNG collision overlap
		for (int i = 0; i < findObjectsCount && !foundItem; i++) {
			// check to see if all objects have been located
			int foundObjectCount = 0;
			for (int j = 0; j < objectsToFind[i].count; j++) {
				if (objectsToFind[i].foundmulti[j]) {
					foundObjectCount++;
				}
				
				Vector2Serializable min = collisionData.patchworks[currentPatchworkId].objects[objectsToFind[i].id + j].boundingbox[0];
				Vector2Serializable max = collisionData.patchworks[currentPatchworkId].objects[objectsToFind[i].id + j].boundingbox[1];
				// The box is widened by safeTouch on every side, and copies already found are
				// skipped so that the same copy cannot be counted twice.
				if (touchPosition.x >= min.x - safeTouch && touchPosition.x <= max.x + safeTouch && touchPosition.y >= min.y - safeTouch && touchPosition.y <= max.y + safeTouch && !objectsToFind[i].foundmulti[j]) {
					Vector2 center;
					center.x = (min.x + max.x) * 0.5f;
					center.y = (min.y + max.y) * 0.5f;
					foundObjectParticle.transform.position = new Vector3(center.x, center.y, -1);
					foundObjectParticle.Play();
					
					Transform particleChild = Instantiate(listObjectParticlePrefab, foundObjectParticle.transform.position, Quaternion.identity) as Transform;
					particleChild.parent = this.transform;
					// Particle speed follows the larger side of the box, so a box 0.05 wide and
					// 0.02 high gives a start speed of 10.
					float size = Mathf.Max(max.x-min.x, max.y-min.y);
					particleChild.gameObject.GetComponent<ParticleSystem>().startSpeed = size * 200;
					
					objectsToFind[i].foundmulti[j] = true;
					foundItem = true;
					
					hintScript.Hide();
					hintShowing = false;
					
					UpdateGUIList();
					
					// Increment the number of objects we found
					saveDataScript.AchievementProgress("ObjectsFound", 1, false);
					saveDataScript.temporaryPlayerData.objectsFound++;
					
					// When the page is complete, leave, otherwise, give feedback that they found one object
					if (AreAllObjectsFound()) {
						foundObjectParticle.gameObject.GetComponent<FoundObjectAudioScript>().PlaySound(true);
						groupGlobal.SendMessage("JumpToSuccess", transform.name);
					} else {
						foundObjectParticle.gameObject.GetComponent<FoundObjectAudioScript>().PlaySound(false);
					}
					break;
				}
			}
			
			if (foundItem) {
				return true;
			}
			
			// If in speed mode, then do not move onto the next object because only one object may be searched for at a time
			if (saveDataScript.temporaryPlayerData.gameMode == GameMode.Speed && foundObjectCount < objectsToFind[i].count) {
				return false;
			}
		}
		return false;
	}
	
	// given the data we have collected, update the guilist with a list of objects to look for in the patchwork
	public void UpdateGUIList() {
		string objectGUIListString = string.Empty;
		guiListLines = 0;
		for (int i = 0; i < findObjectsCount; i++) {
			int foundObjectCount = 0;
			for (int j = 0; j < objectsToFind[i].count; j++) {
				if (objectsToFind[i].foundmulti[j]) {
					foundObjectCount++;
				}
			}
			if (foundObjectCount < objectsToFind[i].count) {
				objectGUIListString += Language.Get(objectsToFind[i].name);
				// A count is shown only for objects with several copies. For example, 3 copies
				// with 1 found shows "x 2".
				if (objectsToFind[i].count > 1) {
					objectGUIListString += " x " + (objectsToFind[i].count - foundObjectCount);
				}
				objectGUIListString += "\n";
				guiListLines++;
				
				// In speed mode, we only display the first element of the list
				if (saveDataScript.temporaryPlayerData.gameMode == GameMode.Speed)
					break;
			}
		}
		
		objectGUIListTextMesh.text = objectGUIListString;
		objectGUIListTextMesh.Commit();
		objectGUIListShadowTextMesh.text = objectGUIListString;
		objectGUIListShadowTextMesh.Commit();
		
		// Update the collider that allows for user touch input
		objectGUIListTextMesh.GetComponent<ObjectListScript>().RecalculateCollider();
	}
	
	private bool AreAllObjectsFound() {
		for (int i = 0; i < findObjectsCount; i++) {
			for (int j = 0; j < objectsToFind[i].count; j++) {
				if (!objectsToFind[i].foundmulti[j]) {
					return false;
				}
			}
		}
		return true;
	}
	
	private void Hint() {
		if (hintShowing)
			return;
		
		// Because i may have been marked as complete and objectsToFind[i].count may still be > 0 we don't want to reveal any of the marked as found
		for (int i = 0; i < findObjectsCount; i++) {
			for (int j = 0; j < objectsToFind[i].count; j++) {
				if (!objectsToFind[i].foundmulti[j]) {
					saveDataScript.temporaryPlayerData.hintsUsed++;
					
					Vector2 min = new Vector2(collisionData.patchworks[currentPatchworkId].objects[objectsToFind[i].id + j].boundingbox[0].x, collisionData.patchworks[currentPatchworkId].objects[objectsToFind[i].id + j].boundingbox[0].y);
					Vector2 max = new Vector2(collisionData.patchworks[currentPatchworkId].objects[objectsToFind[i].id + j].boundingbox[1].x, collisionData.patchworks[currentPatchworkId].objects[objectsToFind[i].id + j].boundingbox[1].y);
					hintScript.Show(min, max);
					hintShowing = true;
					return;
				}
			}
		}
	}
	
	private void QuitGame() {
		groupGlobal.SendMessage("JumpToTitle", transform.name);
	}
	
	//////////////////////////////
	/// Visual Effect Mechanics //
	//////////////////////////////
	
	// When we have transition to a different gameplay object, order all the particles to terminate their life in ~0.7 seconds
	public void DestroyParticles() {
		GameObject[] particles = GameObject.FindGameObjectsWithTag("FoundParticle");
		foreach (GameObject particle in particles) {
			// The 0.7 second delay lets the particles that are already playing fade out instead of
			// vanishing at once.
			Destroy(particle, 0.7f);
		}
	}
	
	///////////////////////////////
	/// Delegates and Events /////
	/////////////////////////////
	
	void OnEnable() {
		ButtonScript.buttonCaptureEvent += onButtonCaptureEvent;
		ButtonScript.buttonReleaseEvent += onButtonReleaseEvent;
		FlowControllerScript.gamePauseEvent += onGamePauseEvent;
		ClickInputScript.delayedSingleClickEvent += onDelayedSingleClickEvent;
	}
	
	void OnDisable() {
		ButtonScript.buttonCaptureEvent -= onButtonCaptureEvent;
		ButtonScript.buttonReleaseEvent -= onButtonReleaseEvent;
		FlowControllerScript.gamePauseEvent -= onGamePauseEvent;
		ClickInputScript.delayedSingleClickEvent -= onDelayedSingleClickEvent;
	}
	
	void onButtonCaptureEvent(ButtonScript source) {
		buttonCaptureCount++;
	}
	void onButtonReleaseEvent(ButtonScript source) {
		buttonCaptureCount--;
	}
	void onGamePauseEvent(bool pause) {
		if (pause) {
			buttonCaptureCount++;
		} else {
			buttonCaptureCount--;
		}
	}

	void onSingleClickEvent(Vector3 position) {
		// If we're current paused, ignore this (for example the user clicking on the button that's telling them the game is paused)
		if (buttonCaptureCount != 0) {
			return;
		}
		
		// Detect if we clicked on the list and have it speak the object name in English
		bool objectListHit = false;
		if (Language.CurrentLanguage() == LanguageCode.EN) {
			Ray ray = guiCamera.ScreenPointToRay(position);
			RaycastHit hit;
			// Tap-to-speak works only in English, presumably because the speech clips are in
			// English.
			if (objectListCollider.Raycast(ray, out hit, 100000000)) {
				float height = objectListCollider.bounds.size.y;
				
				// number of lines = (height of collider / number of lines) => height of each line
				float lineHeight = height / guiListLines;
				int linePosition = (int)((objectGUIListTextMesh.transform.position.y - hit.point.y) / lineHeight);
				
				// figure out which object we want to say
				int lineOnList = 0;
				// Fully found objects are skipped the same way UpdateGUIList skips them, so that
				// lineOnList matches the row that is on screen.
				for (int i = 0; i < findObjectsCount; i++) {
					int foundObjectCount = 0;
					for (int j = 0; j < objectsToFind[i].count; j++) {
						if (objectsToFind[i].foundmulti[j]) {
							foundObjectCount++;
						}
					}
					if (foundObjectCount < objectsToFind[i].count) {
						if (linePosition == lineOnList) {
							speechSourceScript.PlaySpeech(objectsToFind[i].name);
							objectListHit = true;
							break;
						}
						lineOnList++;
					}
				}
			}
		}
		
		
		// Detect if we clicked on the PatchworkMesh
		if (objectListHit == false) {
			float distance; // the distance from the ray's origin to the intersection point
			Ray clickRay = Camera.main.ScreenPointToRay(position);
			// The tap ray is intersected with the z=0 plane, where the collision boxes lie.
			groundPlane.Raycast(clickRay, out distance);
			objectFoundOnLastClick = TouchObjectDetect(clickRay.GetPoint(distance));
		} else {
			// A tap on the list counts as a hit, so it is not charged as a mistake.
			objectFoundOnLastClick = true;
		}
	}
	
	/// <summary>
	/// A tap counts as a mistake only when it hits neither the list nor an unfound object.
	/// </summary>
	void onDelayedSingleClickEvent(Vector3 position) {
		// If we're current paused, ignore this (for example the user clicking on the button that's telling them the game is paused)
		if (buttonCaptureCount != 0) {
			return;
		}
		
		onSingleClickEvent(position);
		if (objectFoundOnLastClick == false) {
			saveDataScript.temporaryPlayerData.mistakesMade++;
			StartCoroutine(mistakeScript.ShowMistake(guiCamera.ScreenToWorldPoint(position)));
		}
	}
}
