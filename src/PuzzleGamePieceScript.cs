/*
 * Turns one sliding-tile piece into a textured quad that can be dragged, dropped, rotated in
 * quarter turns and hidden. Init runs first: it records the four cell-and-rotation pairs that
 * count as solved and builds the mesh, which also sets the cell size that later placement maths
 * uses. A drag runs StartDrag, then repeated Drag calls, then DragEnd, which only proposes a
 * target cell. SpringBack or Rotate then animate the piece to match currentPosRot. The dragging,
 * rotating and springingback flags let these coroutines overlap without fighting over the z
 * offset. The two static events are shared by every piece.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using System.Collections.Generic;
using System.Xml.Serialization;

public class PuzzleGamePieceScript : MonoBehaviour {
	private Vector3 dragScale = new Vector3(1.15f, 1.15f, 1.15f);
	public Camera guiCamera;
	public GameObject highlightPiece;
	
	private float size;
	private int dim;
	public PosRot currentPosRot;
	private PosRot[] correctPosRot;
	public int isInCorrectPosition;
	
	private Vector3 dragOrigin;
	private bool dragging;
	private bool rotating;
	private bool springingback;
	
	public delegate void PuzzleHandlerDelegate();
	public static event PuzzleHandlerDelegate puzzleGrabEvent;
	public static event PuzzleHandlerDelegate puzzleReleaseEvent;
	
	void Start () {
	}
	
	/// <summary>
	/// Fills one solved pair for each quarter turn of the whole board, so a piece is solved in any
	/// of four orientations. For dim=3, x=0, y=0 the pairs are (0,0,0), (0,2,1), (2,2,2) and
	/// (2,0,3).
	/// </summary>
	public void Init(int dim, float size, int x, int y, Material material)
	{
		correctPosRot = new PosRot[4];
		correctPosRot[0].x = x;
		correctPosRot[0].y = y;
		correctPosRot[0].rot = 0;
		
		correctPosRot[1].x = y;
		correctPosRot[1].y = dim - x - 1;
		correctPosRot[1].rot = 1;
		
		correctPosRot[2].x = dim - x - 1;
		correctPosRot[2].y = dim - y - 1;
		correctPosRot[2].rot = 2;
		
		correctPosRot[3].x = dim - y - 1;
		correctPosRot[3].y = x;
		correctPosRot[3].rot = 3;
		
		currentPosRot = correctPosRot[0];
		
		CreateMesh(dim, size, x, y);
		gameObject.GetComponent<MeshRenderer>().material = material;
		
		dragging = false;
		springingback = false;
		isInCorrectPosition = 0;
	}
	
	/// <summary>
	/// The quad spans -size..size with cells spaced 2*size apart, so the board is 2*inScreenSize
	/// wide and centred on the parent origin.
	/// </summary>
	private void CreateMesh (int indim, float inScreenSize, int x, int y)
	{
		dim = indim;
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		
		ArrayList vertices = new ArrayList();
		ArrayList uvmap = new ArrayList();
		ArrayList triangles = new ArrayList();
		
		size = inScreenSize / dim;
		
		vertices.Add(new Vector3(-size, -size, 0));
		vertices.Add(new Vector3(-size, size, 0));
		vertices.Add(new Vector3(size, size, 0));
		vertices.Add(new Vector3(size, -size, 0));
		
		// Each piece samples its own 1/dim slice of the texture; with dim=4, x=1, y=2 it covers u
		// 0.25..0.5 and v 0.5..0.75.
		float fSize = 1.0f/dim;
		uvmap.Add(new Vector2(fSize * x, fSize * y));
		uvmap.Add(new Vector2(fSize * x, fSize * (y+1)));
		uvmap.Add(new Vector2(fSize * (x+1), fSize * (y+1)));
		uvmap.Add(new Vector2(fSize * (x+1), fSize * y));
		
		triangles.Add(0);
		triangles.Add(1);
		triangles.Add(2);
		triangles.Add(2);
		triangles.Add(3);
		triangles.Add(0);
		
		Vector3[] vertexAccess = new Vector3[vertices.Count];
		vertices.CopyTo(vertexAccess);
		meshFilter.mesh.vertices = vertexAccess;
		
		Vector2[] uvmapAccess = new Vector2[uvmap.Count];
		uvmap.CopyTo(uvmapAccess);
		meshFilter.mesh.uv = uvmapAccess;
		
		int[] triangleAccess = new int[triangles.Count];
		triangles.CopyTo(triangleAccess);
		meshFilter.mesh.triangles = triangleAccess;
		
		meshFilter.mesh.Optimize();
		
		// The cell centre is size*(2x-(dim-1)). With dim=3 and size=1, x=0,1,2 give -2, 0 and 2.
		// DragEnd and the coroutines reuse this same formula.
		transform.localPosition = new Vector3(size*x*2 - (dim-1)*size, size*y*2 - (dim-1)*size, 0);
	}
	
	/// <summary>
	/// Reparents the shared highlight object to this piece and resets its local transform, so it
	/// sits 0.1 in front whichever piece held it before.
	/// </summary>
	public void Highlight(bool set)
	{
		if(set)
		{
			highlightPiece.active = true;
			highlightPiece.transform.parent = transform;
			highlightPiece.transform.localPosition = new Vector3(0, 0, -0.1f);
			
			highlightPiece.transform.localScale = Vector3.one;
			highlightPiece.transform.localRotation = Quaternion.identity;
		}
		else
		{
			highlightPiece.active = false;
		}
	}
	
	/// <summary>
	/// Starts a drag only when the given cell is the one the piece occupies. The origin is set 0.1
	/// forward so the lifted piece draws over its neighbours.
	/// </summary>
	public bool StartDrag(int inx, int iny)
	{
		if(inx == currentPosRot.x && iny == currentPosRot.y)
		{
			dragOrigin = new Vector3(size*currentPosRot.x*2 - (dim-1)*size, size*currentPosRot.y*2 - (dim-1)*size, -0.1f);
			dragging = true;
			
			if(puzzleGrabEvent != null)
			{
				puzzleGrabEvent();
			}
			
			return(true);
		}
		
		return(false);
	}
	
	public bool IsHover(int inx, int iny)
	{
		return(inx == currentPosRot.x && iny == currentPosRot.y);
	}
	
	/// <summary>
	/// A lerp factor of 0.5 on each call makes the piece ease toward the pointer instead of
	/// snapping to it. It also grows toward dragScale.
	/// </summary>
	public void Drag(Vector3 offset)
	{
		if(dragging)
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, dragOrigin + offset, 0.5f);
			transform.localScale = Vector3.Lerp(transform.localScale, dragScale, 0.2f);
		}
	}
	
	/// <summary>
	/// Returns the nearest cell with the current rotation, but only if the piece is within
	/// sqrt(size²+0.25) of that cell's centre; for size=1 that is about 1.118. Otherwise it returns
	/// the current pair. currentPosRot is left unchanged here.
	/// </summary>
	public PosRot DragEnd()
	{
		PosRot retPosRot = currentPosRot;
		
		if(!dragging)
			return(currentPosRot);
		
		dragging = false;
		
		if(puzzleReleaseEvent != null)
		{
			puzzleReleaseEvent();
		}
		
		float minDistSq = 9999999;
		int minX = -1, minY = -1;
		for(int tx = 0; tx < dim; tx++)
		{
			for(int ty = 0; ty < dim; ty++)
			{
				float distSq = (transform.localPosition - new Vector3(size*tx*2-(dim-1)*size, size*ty*2-(dim-1)*size, 0)).sqrMagnitude;
				
				if(distSq < minDistSq)
				{
					minDistSq = distSq;
					minX = tx;
					minY = ty;
				}
			}
			
		}
		
		if(minDistSq < size*size + 0.5f*0.5f)
		{
			retPosRot.x = minX;
			retPosRot.y = minY;
		}
		
		return(retPosRot);
	}
	
	/// <summary>
	/// Refreshes the solved index first, because currentPosRot is public and may have been changed
	/// before this call.
	/// </summary>
	public void SpringBack()
	{
		isInCorrectPosition = IsInCorrectPosition();
		StartCoroutine(SpringBackCoroutine());
	}
	
	public IEnumerator SpringBackCoroutine()
	{
		springingback = true;
		
		Vector3 oldPosition = transform.localPosition;
		// The piece keeps a small forward z while it travels back, so it stays in front of the
		// pieces it passes.
		if(oldPosition.z > -0.02f)
		{
			oldPosition.z = -0.01f;
		}
		
		Vector3 newPosition = new Vector3(size*currentPosRot.x*2 - (dim-1)*size, size*currentPosRot.y*2 - (dim-1)*size, 0);
		
		Vector3 oldScale = transform.localScale;
		
		float timer = 0;
		// A rate of 2 gives a 0.5-second return. The loop stops at once if a new drag begins.
		// While a rotation runs, the target stays 0.1 forward.
		while(timer < 1.0f && !dragging)
		{
			timer += Time.deltaTime * 2.0f;
			if(timer > 1.0f)
				timer = 1.0f;
			
			float smoothTimer = GlobalScripts.EaseInOut(timer);
			
			if(rotating)
			{
				Vector3 newPositionWithoutZ = newPosition;
				newPositionWithoutZ.z = -0.1f;
				transform.localPosition = Vector3.Lerp(oldPosition, newPositionWithoutZ, smoothTimer);
			}
			else
			{
				transform.localPosition = Vector3.Lerp(oldPosition, newPosition, smoothTimer);
			}
			
			transform.localScale = Vector3.Lerp(oldScale, Vector3.one, smoothTimer);
			
			yield return null;
		}
		
		springingback = false;
	}
	
	/// <summary>
	/// Rotation requests are ignored while a turn is still animating. rot cycles through 0 to 3.
	/// </summary>
	public void Rotate()
	{
		if(rotating)
			return;
		
		currentPosRot.rot++;
	
		if(currentPosRot.rot >= 4)
			currentPosRot.rot = 0;
		
		isInCorrectPosition = IsInCorrectPosition();
		
		StartCoroutine(RotateCoroutine());
	}
	
	private IEnumerator RotateCoroutine()
	{
		Quaternion oldRotation = transform.localRotation;
		// The angle is 90*(4-rot): rot=1 gives 270° and rot=3 gives 90°. Each step is therefore a
		// negative quarter turn about z, lasting 0.25 seconds.
		Quaternion newRotation = Quaternion.Euler(new Vector3(0, 0, 90*(4-currentPosRot.rot)));
		
		Vector3 position = transform.localPosition;
		position.z = -0.1f;
		transform.localPosition = position;
		
		rotating = true;
		
		float timer = 0;
		while(timer < 1.0f)
		{
			timer += Time.deltaTime * 4.0f;
			if(timer > 1.0f)
				timer = 1.0f;
			
			float smoothTimer = GlobalScripts.EaseInOut(timer);
			transform.localRotation = Quaternion.Lerp(oldRotation, newRotation, smoothTimer);
			
			yield return null;
		}
		
		// The z offset is cleared only when no drag or spring-back is running, because those set
		// their own z.
		if(!dragging && !springingback)
		{
			position = transform.localPosition;
			position.z = 0;
			transform.localPosition = position;
		}
		
		rotating = false;
	}
	
	/// <summary>
	/// Applies rot immediately with no animation, for when it has been set directly.
	/// </summary>
	public void UpdateInitialRotation()
	{
		transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90*(4-currentPosRot.rot)));
		isInCorrectPosition = IsInCorrectPosition();
	}
	
	/// <summary>
	/// Returns the index of the matching solved pair, or -1 when none matches.
	/// </summary>
	private int IsInCorrectPosition()
	{
		for(int i = 0; i < 4; i++)
		{
			if(currentPosRot == correctPosRot[i])
			{
				return(i);
			}
		}
		
		return(-1);
	}
	
	/// <summary>
	/// Shrinks the piece to zero over 0.5 seconds, then deactivates it.
	/// </summary>
	public IEnumerator Hide()
	{
		float timer = 0;
		while(timer < 1.0f)
		{
			timer += Time.deltaTime * 2.0f;
			if(timer > 1.0f)
				timer = 1.0f;
			
			float smoothTimer = GlobalScripts.EaseInOut(timer);
			
			transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, smoothTimer);
			
			yield return null;
		}
		
		gameObject.active = false;
	}
}
