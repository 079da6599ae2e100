/*
 * Lets the player spin a title object with the mouse. While the button is held, the rotation
 * follows the pointer's angle around the screen centre. On release, the average angular speed of
 * the last ten frames becomes a fling speed. The speed then decays back to a slow idle spin of
 * about ±5 degrees per second. Mouse input is ignored while any button or puzzle piece has a
 * capture, counted through their static events. RotateStop halts the spin and eases the object
 * upright over two seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotateTitleScript : MonoBehaviour {
	bool rotate = true;
	float rotateSpeed = 5;
	
	int buttonCaptureCount;
	
	bool lastPressed;
	
	Vector3 initialPosition;
	Quaternion initialRotation;
	
	float[] averageMovement;
	float[] averageTime;
	int currentFrame;
	int totalFrames = 10;
	
	void Awake()
	{
		averageMovement = new float[totalFrames];
		averageTime = new float[totalFrames];
	}
	
	void Update ()
	{
		if(rotate)
		{
			Vector3 mousePosition = Input.mousePosition;
			bool isPressed = Input.GetMouseButton(0);
			bool startHold = Input.GetMouseButtonDown(0);
			
			if(buttonCaptureCount == 0 && isPressed)
			{
				if(startHold)
				{
					initialRotation = transform.localRotation;
					// Positions are measured from the screen centre, with x scaled by the aspect
					// ratio so the angles are not skewed on wide screens.
					initialPosition = camera.ScreenToViewportPoint(mousePosition);
					initialPosition.x -= 0.5f;
					initialPosition.x *= camera.aspect;
					initialPosition.y -= 0.5f;
					currentFrame = 0;
				}
				else
				{
					Vector3 moveVector = camera.ScreenToViewportPoint(mousePosition);
					moveVector.x -= 0.5f;
					moveVector.x *= camera.aspect;
					moveVector.y -= 0.5f;
					
					// The new rotation is the rotation at press time plus the turn between the
					// press point and the current point.
					Quaternion targetRotation = initialRotation * Quaternion.FromToRotation(moveVector, initialPosition);
					
					// The per-frame change is wrapped into -180..180 so that crossing 0/360 gives
					// no false jump. Going from 350° to 5° gives -345, which becomes +15.
					averageMovement[currentFrame] = targetRotation.eulerAngles.z - transform.localRotation.eulerAngles.z;
					if(averageMovement[currentFrame] > 180)
						averageMovement[currentFrame] -= 360;
					else if(averageMovement[currentFrame] < -180)
						averageMovement[currentFrame] += 360;
					
					averageTime[currentFrame] = Time.deltaTime;
					
					transform.localRotation = targetRotation;
					
					// The two arrays form a ring buffer of the last ten frames. They are cleared
					// on release.
					currentFrame++;
					if(currentFrame >= totalFrames)
						currentFrame = 0;
				}
				
				lastPressed = true;
			}
			else
			{
				if(lastPressed)
				{
					float addVel = 0;
					float timeVel = 0;
					
					for(int i = 0; i < totalFrames; i++)
					{
						addVel += averageMovement[i];
						timeVel += averageTime[i];
						
						averageMovement[i] = 0;
						averageTime[i] = 0;
					}
					
					// With under 0.05 s of samples, the previous speed is kept. Ten samples
					// summing 30° over 0.1 s give 300°/s, which is clamped to ±400.
					if(timeVel > 0.05f)
					{
						rotateSpeed = addVel/timeVel;
						rotateSpeed = Mathf.Clamp(rotateSpeed, -400, 400);
					}
					
					lastPressed = false;
					
				}
				
				transform.Rotate(0, 0, rotateSpeed*Time.deltaTime);
			}
			
			// The speed decays by 2.5% of the gap each frame until it is within ±5. The 4.99
			// target lets it settle just inside that band.
			if(rotateSpeed > 5.0f)
			{
				rotateSpeed = Mathf.Lerp(rotateSpeed, 4.99f, 0.025f);
			}
			else if(rotateSpeed < -5.0f)
			{
				rotateSpeed = Mathf.Lerp(rotateSpeed, -4.99f, 0.025f);
			}
		}
	}
	
	public void RotateStart()
	{
		rotate = true;
	}
	
	public IEnumerator RotateStop()
	{
		rotate = false;
		
		Quaternion originalRotation = transform.rotation;
		
		float timer = 0;
		
		while(timer < 1.0f)
		{
			timer += Time.deltaTime * 0.5f;
			if(timer > 1.0f)
				timer = 1.0f;
			
			float curveTimer = GlobalScripts.EaseInOut(timer);
			
			transform.rotation = Quaternion.Slerp(originalRotation, Quaternion.identity, curveTimer);
			
			yield return null;
		}
	}
	
	void OnEnable()
	{
		// The static events hold references to this object, so OnDisable must remove the same
		// handlers.
		ButtonScript.buttonCaptureEvent += onButtonCaptureEvent;
		ButtonScript.buttonReleaseEvent += onButtonReleaseEvent;
		
		PuzzleGamePieceScript.puzzleGrabEvent += onPuzzleGrabEvent;
		PuzzleGamePieceScript.puzzleReleaseEvent += onPuzzleReleaseEvent;
	}
	
	void OnDisable()
	{
		ButtonScript.buttonCaptureEvent -= onButtonCaptureEvent;
		ButtonScript.buttonReleaseEvent -= onButtonReleaseEvent;
		
		PuzzleGamePieceScript.puzzleGrabEvent -= onPuzzleGrabEvent;
		PuzzleGamePieceScript.puzzleReleaseEvent -= onPuzzleReleaseEvent;
	}
	
	/// <summary>
	/// One counter is shared by buttons and pieces. Dragging is allowed only while it is zero.
	/// </summary>
	void onButtonCaptureEvent(ButtonScript source)
	{
		buttonCaptureCount += 1;
	}
	
	void onButtonReleaseEvent(ButtonScript source)
	{
		buttonCaptureCount -= 1;
	}
	
	void onPuzzleGrabEvent()
	{
		buttonCaptureCount += 1;
	}
	
	void onPuzzleReleaseEvent()
	{
		buttonCaptureCount -= 1;
	}
}
