/*
 * Places the object at one of nine screen anchors of a camera, which defaults to the main camera.
 * The pixel point is turned into a world point, worldOffset is added (optionally scaled for low
 * resolution) and the object's z is kept. It runs on Awake, on OnEnable, on a ResolutionChanged
 * message, and in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenAnchorScript : MonoBehaviour
{
	public enum Anchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8,
	}
	
	public Camera overrideCamera;
	public Vector2 worldOffset;
	public bool scaleForLowRes;
	
	public Anchor anchor = Anchor.MiddleCenter;
	
	void Awake()
	{
		if(overrideCamera == null)
			overrideCamera = Camera.main;
		
		UpdateObjectPosition();
	}
	
	void OnEnable()
	{
		UpdateObjectPosition();
	}
	
	void ResolutionChanged()
	{
		UpdateObjectPosition();
	}
	
	private void UpdateObjectPosition()
	{
		float scaleFactor = 1.0f;
		if(scaleForLowRes)
		{
			scaleFactor = GlobalScripts.ScaleForLowRes();
		}
		
		float z = transform.position.z;
		
		float offsetX = 0;
		float offsetY = 0;
		
		// anchor/3 gives the row and anchor%3 the column. The lower row and left column keep 0,
		// since screen coordinates start at the bottom left. LowerRight (8) maps to (width-1, 0).
		int yAnchor = (int)anchor / 3;
		switch(yAnchor)
		{
		case 0:
			offsetY = overrideCamera.GetScreenHeight() - 1.0f - offsetY;
			break;
		case 1:
			offsetY = overrideCamera.GetScreenHeight() / 2.0f + offsetY;
			break;
		}
		
		int xAnchor = (int)anchor % 3;
		switch(xAnchor)
		{
		case 1:
			offsetX = overrideCamera.GetScreenWidth() / 2.0f + offsetX;
			break;
		case 2:
			offsetX = overrideCamera.GetScreenWidth() - 1.0f - offsetX;
			break;
		}
		
		Vector3 pixelPos = new Vector3(offsetX, offsetY, 0.0f);
		
		Vector3 point = overrideCamera.ScreenToWorldPoint(pixelPos);
		point.x += worldOffset.x * scaleFactor;
		point.y += worldOffset.y * scaleFactor;
		// The original z is restored because the pixel point was converted at depth 0.
		point.z = z;
		
		transform.position = point;
	}
}
