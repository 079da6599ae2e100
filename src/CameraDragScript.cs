/*
 * Pans and zooms an orthographic camera over a flat ground plane at z=0. Each frame it reads the
 * mouse (drag to pan, wheel to zoom), handles double clicks relayed from ClickInputScript, and
 * runs eased scripted zoom animations. Button and pause events adjust a shared capture counter,
 * and while that counter is non-zero, dragging and the wheel are ignored and the stored drag
 * anchor is cleared. Scripted zooms store start and target sizes and positions, then reset
 * zoomTimer to 0. Update advances the timer to 1 and blocks direct input meanwhile. Every frame
 * the position is eased back inside the bounds that SetPatchworkSize sets, and that call also sets
 * the zoom-out limit.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
public class CameraDragScript : MonoBehaviour
{
	public GameObject starBackground;

	/// <summary>
	/// Limits on orthographicSize: Awake recomputes cameraZoomMin from screen height, and
	/// SetPatchworkSize recomputes cameraZoomMax from the level size.
	/// </summary>
	float cameraZoomMin = 1f, cameraZoomMax = 3.2f;
	/// <summary>
	/// Starts at 1, so input is ignored until a release or unpause event brings it to 0. Each
	/// capture or pause adds one, and each release or resume subtracts one.
	/// </summary>
	int buttonCaptureCount = 1;
	Material starBackgroundMaterial;
	/// <summary>
	/// invalidTouchDown (z=-1) is a sentinel. Ground-plane hits lie at z=0, so a touch-down
	/// position equal to it means no drag is anchored.
	/// </summary>
	Vector3 patchworkEdgeClampBL, patchworkEdgeClampTR, invalidTouchDown, touchDownPosition, smoothDampVelocity = Vector3.zero;
	float touchDownSize;
	int lastFingerCount;
	Vector3[] currentScreenTouchPosition;
	Plane groundPlane;
	float sizeSmoothDampVelocity;
	/// <summary>
	/// zoomTimer runs from 0 to 1 during a scripted zoom. Exactly 1 means idle, and Update tests
	/// for that value before allowing manual input.
	/// </summary>
	float zoomFrom, zoomTo, zoomTimer = 1f;
	Vector3 scrollFrom, scrollTo = Vector3.zero;
	float zoomSpeed = 1f;
	bool zoomOutIn;
	Camera thisCamera;
	public bool gameActive;
	Color backgroundColorTitle, backgroundColorPatchwork, nextBackgroundColorPatchwork;

	void Awake()
	{
		// Must run before cameraZoomMin is used, since it sets that value from Screen.height.
		ResolutionChanged();

		Vector3 planeNormal = new Vector3(0,0,1);
		Vector3 pointInPlane = new Vector3(0,0,0);
		// The plane z=0 with normal +z. Mouse rays are intersected with it to turn screen
		// positions into world drag points.
		groundPlane = new Plane(planeNormal,pointInPlane);

		currentScreenTouchPosition = new Vector3[2];
		currentScreenTouchPosition[0] = Vector3.zero;
		currentScreenTouchPosition[1] = Vector3.zero;

		thisCamera = gameObject.GetComponent<Camera>();
		backgroundColorTitle = thisCamera.backgroundColor;
		backgroundColorPatchwork = nextBackgroundColorPatchwork = Color.black;
		starBackgroundMaterial = starBackground.GetComponent<MeshRenderer>().material;

		touchDownPosition = invalidTouchDown = new Vector3(0,0,-1);

		DebugM.Log("Screen.DPI:" + Screen.dpi);		
	}

	void Update()
	{
		// While anything holds the capture, the drag anchor is forgotten. Otherwise, after
		// release, a still-held button would jump the camera by however far the cursor moved in
		// between.
		if (buttonCaptureCount != 0)
		{
			touchDownSize = 0f;
			touchDownPosition = invalidTouchDown;
		}

		Vector3 currentTouchPosition = Vector3.zero;
		int fingerCount = 0;

		bool gesturing = false;

		// Only the left mouse button is read, so fingerCount is 0 or 1 here. The ground point
		// under the cursor becomes currentTouchPosition.
		if (Input.GetMouseButton(0))
		{
			Ray castRayGround = thisCamera.ScreenPointToRay(Input.mousePosition);
			float rayLengthGround;
			groundPlane.Raycast(castRayGround, out rayLengthGround);
			currentTouchPosition = currentTouchPosition + castRayGround.GetPoint(rayLengthGround);
			fingerCount++;
		}

		// A change in the held-button count marks the start or end of a gesture. That frame
		// re-anchors instead of panning.
		if (fingerCount != lastFingerCount)
		{
			gesturing = true;
		}
		lastFingerCount = fingerCount;

		if (fingerCount > 0)
		{
			currentTouchPosition /= fingerCount;
		}

		// Manual drag and pinch run only when nothing is captured and no scripted zoom is in
		// progress.
		if (buttonCaptureCount == 0 && zoomTimer == 1f)
		{
			if (gesturing)
			{
				if (fingerCount > 0)
				{
					touchDownPosition = currentTouchPosition;
				}

				if (fingerCount == 2)
				{
					touchDownSize = (thisCamera.orthographicSize * Vector3.Distance(currentScreenTouchPosition[0], currentScreenTouchPosition[1]));
				}
				else
				{
					touchDownSize = 0f;
				}
			}
			else
			if (fingerCount > 0)
			{
				if (touchDownPosition != invalidTouchDown)
				{
					// Shifts the camera by the gap between the anchor and the current ground
					// point, so the anchor stays under the cursor. For example, anchor (1,0,0)
					// with the cursor now hitting (0.5,0,0) moves the camera +0.5 in x, and next
					// frame the cursor hits (1,0,0) again.
					transform.position += (touchDownPosition - currentTouchPosition);
				}

				if ((fingerCount == 2) && (touchDownSize != 0f))
				{
					thisCamera.orthographicSize = (touchDownSize / Vector3.Distance(currentScreenTouchPosition[0], currentScreenTouchPosition[1]));
				}
			}

			// Sizes outside the limits ease back rather than snap. Normally this is a SmoothDamp
			// of about 0.08 s. With two fingers it is a per-frame Lerp: factor 0.5 when pulled up
			// to the minimum, 0.8 otherwise.
			float orthographicSizeClamped = Mathf.Clamp(thisCamera.orthographicSize,cameraZoomMin,cameraZoomMax);
			if (fingerCount < 2)
			{
				thisCamera.orthographicSize = Mathf.SmoothDamp(thisCamera.orthographicSize, orthographicSizeClamped, ref sizeSmoothDampVelocity, 0.08f);
			}
			else
			{
				thisCamera.orthographicSize = Mathf.Lerp(thisCamera.orthographicSize, orthographicSizeClamped, orthographicSizeClamped == cameraZoomMin ? 0.5f : 0.8f);
			}
		}

		// Mouse wheel scrolling
		if (buttonCaptureCount == 0 && zoomTimer == 1f && Input.GetAxis("Mouse ScrollWheel") != 0)
		{
			// The step is proportional to the current size, so zooming feels uniform at any scale.
			// For example, a wheel value of 0.1 at size 2 subtracts 2*0.1*0.35 = 0.07.
			thisCamera.orthographicSize -= (Input.GetAxis("Mouse ScrollWheel") * thisCamera.orthographicSize) * 0.35f;
			thisCamera.orthographicSize = Mathf.Clamp(thisCamera.orthographicSize,cameraZoomMin,cameraZoomMax);
		}

		// Zoom 
		if (zoomTimer < 1f)
		{
			// zoomSpeed scales the duration: 1 takes about one second, 0.25 about four.
			zoomTimer += Time.deltaTime*zoomSpeed;
			if (zoomTimer >= 1f)
			{
				// Restores the defaults, so the next zoom runs at normal speed without the
				// out-and-in bump.
				zoomTimer = 1f;
				zoomSpeed = 1f;
				zoomOutIn = false;
			}

			// One eased t drives both size and position, so both arrive at their targets together.
			float t = GlobalScripts.EaseInOut(zoomTimer);
			thisCamera.orthographicSize = Mathf.Lerp(zoomFrom, zoomTo, t);
			transform.position = Vector3.Lerp(scrollFrom, scrollTo, t);
			if (zoomOutIn)
			{
				// Adds a bump of 10-10cos(2πt). It is 0 at both ends and 20 halfway, so the camera
				// swings far out and back while moving to its target.
				thisCamera.orthographicSize += (10f - 10f * Mathf.Cos (zoomTimer*Mathf.PI*2f));
			}

			// Below size 4 the star background is hidden, and above 10 the pending patchwork
			// colour is adopted. In between, the star material fades from the patchwork colour to
			// white and the camera background fades toward the title colour; size 7 gives t2 =
			// 0.5.
			if (thisCamera.orthographicSize < 4f)
			{
				starBackground.active = false;
			}
			else
			if (thisCamera.orthographicSize > 10f)
			{
				backgroundColorPatchwork = nextBackgroundColorPatchwork;
			}
			else
			{
				starBackground.active = true;

				float zoom1 = Mathf.Clamp(thisCamera.orthographicSize, 4f, 10f);
				float t2 = (zoom1 - 4f) / (10f-4f);
				starBackgroundMaterial.color = Color.Lerp(backgroundColorPatchwork, Color.white, t2);
				thisCamera.backgroundColor = Color.Lerp(backgroundColorPatchwork, backgroundColorTitle, t2);
			}
		}

		// Clamp inside the level

		Vector3 pos = Vector3.Max(transform.position, patchworkEdgeClampBL);
		pos = Vector3.Min(pos, patchworkEdgeClampTR);
		// Clamps into the SetPatchworkSize rectangle and eases toward it. With no button held it
		// uses SmoothDamp; while dragging it moves halfway per frame, so the edge resists but
		// still follows.
		if (fingerCount == 0)
		{
			transform.position = Vector3.SmoothDamp(transform.position, pos, ref smoothDampVelocity, 0.08f);
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, pos, 0.5f);
		}
	}

	public void SetPatchworkBackgroundColor(Color color)
	{
		nextBackgroundColorPatchwork = color;
	}

	public void SetPatchworkSize(Vector2 patchworkSizeInPixels)
	{
		// Bounds are symmetric about the origin. For example, a 1280x640-pixel patchwork gives
		// corners (±2, ±1).
		patchworkEdgeClampTR = new Vector3((patchworkSizeInPixels.x/640f),(patchworkSizeInPixels.y/640f),0);
		patchworkEdgeClampBL = new Vector3(-patchworkEdgeClampTR.x,-patchworkEdgeClampTR.y,0);

		float aspect = (float)Screen.width/(float)Screen.height;
		// The zoom-out limit is the larger of the sizes needed to fit height and width, plus a 15%
		// margin. sizex divides by aspect because orthographicSize is half the vertical extent.
		// For example, 2048x2048 on a 2:1 screen gives sizey 3.2 and sizex 1.6, so the maximum is
		// 3.68.
		float sizey = 3.2f*patchworkSizeInPixels.y/2048f;
		float sizex = 3.2f/aspect*patchworkSizeInPixels.x/2048f;
		cameraZoomMax = Mathf.Max (sizey, sizex)*1.15f;
		// Keeps the range non-empty when the level is small.
		if (cameraZoomMax < cameraZoomMin)
		{
			cameraZoomMax = cameraZoomMin;
		}
	}

	void ResolutionChanged()
	{
		// For example, a screen height of 1280 gives a minimum of 2 in standard definition and 1
		// otherwise.
		float definitionScale = GlobalScripts.StandardDefinition() ? 1f : 0.5f;
		if (Screen.height == 0)
		{
			Debug.LogError("MAJOR PROBLEM - Screen.height == 0");
			cameraZoomMin = 0.9375f * definitionScale;
		}
		else
		{
			cameraZoomMin = Screen.height / 640f * definitionScale;
		}
	}

	void Zoom()
	{
		ZoomToggle(thisCamera.transform.position);
	}

	void ZoomToggle(Vector3 zoomPoint)
	{
		scrollFrom = transform.position;
		zoomFrom = thisCamera.orthographicSize;
		// Toggles on exact equality with the minimum. Any other size, even slightly off, zooms in
		// instead.
		if (zoomFrom == cameraZoomMin)
		{
			zoomTo = cameraZoomMax;
			scrollTo = new Vector3(0,0,0);
		}
		else
		{
			zoomTo = cameraZoomMin;
			scrollTo = Vector3.Max(zoomPoint, patchworkEdgeClampBL);
			scrollTo = Vector3.Min(scrollTo, patchworkEdgeClampTR);
		}
		// Resetting the timer hands control to the zoom block in Update.
		zoomTimer = 0f;
	}

	void ZoomOut()
	{
		zoomFrom = thisCamera.orthographicSize;
		scrollFrom = transform.position;
		zoomTo = cameraZoomMax;
		scrollTo = new Vector3(0,0,0);
		zoomTimer = 0f;
	}

	public void ZoomOutInSlow()
	{
		zoomOutIn = true;
		zoomSpeed = 0.25f;
		ZoomOut();
	}

	public void ZoomOutSlow()
	{
		zoomSpeed = 0.5f;
		ZoomOut();
	}

	void ZoomTitleSlow()
	{
		ZoomTitleSpeed(0.33f);
	}

	void ZoomTitle()
	{
		ZoomTitleSpeed(0.5f);
	}

	void ZoomTitleSpeed(float speed)
	{
		zoomSpeed = speed;
		zoomFrom = thisCamera.orthographicSize;
		scrollFrom = transform.position;
		// Size 22 is past the 10 threshold. The colour blend therefore runs through to the title
		// colour, and the pending patchwork colour is adopted.
		zoomTo = 22f;
		scrollTo = new Vector3(0,0,0);
		zoomTimer = 0f;
	}

	void OnEnable()
	{
		// Subscribed here and removed in OnDisable, so the static events do not call into a
		// disabled component.
		ButtonScript.buttonCaptureEvent += new ButtonScript.ButtonHandlerDelegate(onButtonCaptureEvent);
		ButtonScript.buttonReleaseEvent += new ButtonScript.ButtonHandlerDelegate(onButtonReleaseEvent);
		FlowControllerScript.gamePauseEvent += new FlowControllerScript.GamePauseHandlerDelegate(onGamePauseEvent);
		ClickInputScript.doubleClickEvent += new ClickInputScript.ClickHandlerDelegate(onDoubleClickEvent);
	}
	void OnDisable()
	{
		ButtonScript.buttonCaptureEvent -= new ButtonScript.ButtonHandlerDelegate(onButtonCaptureEvent);
		ButtonScript.buttonReleaseEvent -= new ButtonScript.ButtonHandlerDelegate(onButtonReleaseEvent);
		FlowControllerScript.gamePauseEvent -= new FlowControllerScript.GamePauseHandlerDelegate(onGamePauseEvent);
		ClickInputScript.doubleClickEvent -= new ClickInputScript.ClickHandlerDelegate(onDoubleClickEvent);
	}

	void onButtonCaptureEvent(ButtonScript source)
	{
		buttonCaptureCount++;
	}

	void onButtonReleaseEvent(ButtonScript source)
	{
		buttonCaptureCount--;
	}

	void onGamePauseEvent(bool pause)
	{
		// Pausing counts as one more capture. Input stays blocked until every capture and the
		// pause have been released.
		if (pause)
		{
			buttonCaptureCount++;
		}
		else
		{
			buttonCaptureCount--;
		}
	}

	void onDoubleClickEvent(Vector3 position)
	{
		// Ignored while captured. A running zoom does not block it, and a new one restarts from
		// the current state.
		if (buttonCaptureCount != 0)
		{
			return;
		}

		scrollFrom = transform.position;
		zoomFrom = thisCamera.orthographicSize;
		if (zoomFrom == cameraZoomMin)
		{
			zoomTo = cameraZoomMax;
			scrollTo = new Vector3(0,0,0);
		}
		else
		{
			zoomTo = cameraZoomMin;
			// Zooming in centres the clicked point: the offset between the ground point under the
			// click and the point at viewport centre is added to the current position. For
			// example, a camera at (0,0) and a click hitting (1,0.5) give target (1,0.5), which is
			// then clamped.
			Ray viewportRay = thisCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
			float rayLengthGround1, rayLengthGround2;
			groundPlane.Raycast(viewportRay, out rayLengthGround1);

			Ray castRayGround = thisCamera.ScreenPointToRay(position);
			groundPlane.Raycast(castRayGround, out rayLengthGround2);

			scrollTo = scrollFrom + castRayGround.GetPoint(rayLengthGround2) - viewportRay.GetPoint(rayLengthGround1);

			Vector3 scrollToClamped = Vector3.Max(scrollTo, patchworkEdgeClampBL);
			scrollToClamped = Vector3.Min(scrollToClamped, patchworkEdgeClampTR);

			scrollTo = scrollToClamped;
		}
		zoomTimer = 0f;
	}
}
