/*
 * Keeps a single row of building slots along the object's local x axis, at most 24 and limited
 * further by width, each slot one cell of GetSize() world units. Buildings are stored by their
 * mapPosition; every lookup and change checks the index against both width and maxWidth and logs
 * an error instead of indexing out of range. Mouse positions come from casting a camera ray onto
 * the plane through the object, facing its forward axis, converting the hit to local space and
 * flooring x by the cell size. A hover cursor follows the mouse in Update while shown, and a
 * separate selection cursor is snapped to a given slot.
 */
using UnityEngine;

public class BuildingMap : MonoBehaviour
{
	private const int maxWidth = 24;
	
	public DesignEnums.BuildingSize mapSize;
	
	public bool showGrid;
	
	public int width = 24;
	
	public GameObject cursor;
	
	private bool isShowingCursor;
	private bool isCursorEnabled = true;
	private bool isShowingSelectionCursor;

	private GameObject cursorInstance;
	private GameObject selectionCursorInstance;
	
	private int selectionCursorPosition;
	
	/// <summary>
	/// Sized at maxWidth whatever width is; a null entry marks a free slot.
	/// </summary>
	private BuildingObj[] buildings = new BuildingObj[maxWidth];
	
	void Update()
	{
		if(isShowingCursor && cursorInstance != null)
		{
			if(IsMouseOverMap())
			{
				SnapToMap(cursorInstance.transform, GetPositionOverMap());
				cursorInstance.renderer.enabled = true;
			}
			else
			{
				cursorInstance.renderer.enabled = false;
			}
		}
	}
	
	public void AddBuilding(BuildingObj building)
	{
		if(building.mapPosition < 0 || building.mapPosition >= width || building.mapPosition >= maxWidth)
		{
			Debug.LogError("building map position out of range");
			return;
		}
		
		// A taken slot is left unchanged, so its building must be removed with RemoveBuilding
		// before another can use that position.
		if(buildings[building.mapPosition] != null)
		{
			Debug.LogError("building already placed at map location");
			return;
		}
		
		buildings[building.mapPosition] = building;
	}
	
	public void RemoveBuilding(int position)
	{
		if(position < 0 || position >= width || position >= maxWidth)
		{
			Debug.LogError("invalid building position");
			return;
		}
		
		buildings[position] = null;
	}
	
	public BuildingObj GetBuildingAtPosition(int position)
	{
		if(position < 0 || position >= width || position >= maxWidth)
		{
			Debug.LogError("invalid building position");
			return null;
		}
		
		return buildings[position];
	}
	
	public BuildingObj GetBuildingUnderMouse()
	{
		// GetPositionOverMap may return width itself, which the check below rejects before
		// indexing, as it does any position past the array's maxWidth.
		int position = GetPositionOverMap();
		
		if(position >= 0 && position < width && position < maxWidth)
		{
			return buildings[position];
		}
		
		return null;
	}
	
	public void ShowSelectionCursorOnPosition(int position)
	{
		if(!isShowingSelectionCursor)
		{
			selectionCursorInstance = (GameObject)Instantiate(cursor);
			isShowingSelectionCursor = true;
			// -1 forces the snap below on the first call for any position other than -1.
			selectionCursorPosition = -1;
		}
		
		if(selectionCursorPosition != position)
		{
			selectionCursorPosition = position;
	
			SnapToMap(selectionCursorInstance.transform, selectionCursorPosition);
		}
	}
	
	public void HideSelectionCursor()
	{
		if(isShowingSelectionCursor && selectionCursorInstance != null)
		{
			Destroy(selectionCursorInstance);
			
			selectionCursorInstance = null;
			selectionCursorPosition = 0;
			isShowingSelectionCursor =false;
		}
	}
		
	public float GetSize()
	{
		float size = 0.0f;
		
		if(mapSize == DesignEnums.BuildingSize.small)
			size = 16.0f;
		else if(mapSize == DesignEnums.BuildingSize.medium)
			size = 32.0f;
		else if(mapSize == DesignEnums.BuildingSize.large)
			size = 64.0f;
		else
		{
			Debug.LogWarning("Invalid building size");
			size = 0.0f;
		}
		
		// Cell size in world units: medium gives 32 * 0.06232 = 1.99424, and an unknown size gives
		// 0.
		return size * 0.06232f;
	}
	
	public void EnableCursor()
	{
		isCursorEnabled = true;
	}
	
	public void DisableCursor()
	{
		// While disabled, ShowCursor creates no hover cursor until EnableCursor is called.
		isCursorEnabled = false;
		
		if(isShowingCursor)
		{
			isShowingCursor = false;
			if(cursorInstance != null)
				Destroy(cursorInstance);
		}
	}
	
	public void ShowCursor()
	{
		if(!isShowingCursor && isCursorEnabled)
		{
			cursorInstance = (GameObject)Instantiate(cursor);
			isShowingCursor = true;
		}
	}
	
	public void HideCursor()
	{
		if(isShowingCursor)
		{
			Destroy(cursorInstance);
			isShowingCursor = false;
		}
	}
	
	public void SnapToMap(Transform targetTransform, int position)
	{	
		// Places the target at the center of its cell: position 2 on a medium map is local
		// (4.98272, 0.99712, 0), converted to world space and given the map's rotation.
		targetTransform.position = gameObject.transform.TransformPoint((position * GetSize()) + (GetSize() * 0.5f), GetSize() * 0.5f, 0.0f);
		
		targetTransform.rotation = gameObject.transform.rotation;
	}
	
	public void SnapToMapBottom(Transform targetTransform, int position)
	{	
		// Uses the same x as SnapToMap but puts the target on the row's bottom edge, local y 0.
		targetTransform.position = gameObject.transform.TransformPoint((position * GetSize()) + (GetSize() * 0.5f), 0.0f, 0.0f);
		
		targetTransform.rotation = gameObject.transform.rotation;
	}

	public bool IsMouseOverMap()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		Plane groundPlane = new Plane(transform.forward, transform.position);
			
		float hitDistance = 0.0f;
		
		groundPlane.Raycast(ray, out hitDistance);
		
		Vector3 hitPosition = ray.GetPoint(hitDistance);
		
		hitPosition = transform.InverseTransformPoint(hitPosition);
		
		// Flooring gives x values just below 0 cell -1, so they are off the map too.
		int totalX = Mathf.FloorToInt(hitPosition.x / GetSize());
		
		// The hit must also fall strictly between local y 0 and one cell size.
		return (totalX >= 0 && totalX < width && hitPosition.y < GetSize() && hitPosition.y > 0.0f);
	}
	
	public int GetPositionOverMap()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		Plane groundPlane = new Plane(transform.forward, transform.position);
			
		float hitDistance = 0.0f;
		
		groundPlane.Raycast(ray, out hitDistance);
		
		Vector3 hitPosition = ray.GetPoint(hitDistance);
		
		hitPosition = transform.InverseTransformPoint(hitPosition);
		
		int totalX = Mathf.FloorToInt(hitPosition.x / GetSize());
		
		// Unlike IsMouseOverMap, this checks only x and lets totalX equal width, so callers must
		// range-check the result.
		if(totalX < 0 || totalX > width)
			return -1;
		
		return totalX;
	}
	
	void OnDrawGizmos()
	{
		if(showGrid)
		{			
			Gizmos.color = Color.gray;
			
			// Vertical
			
			for(int i = 0; i <= width; i++)
			{
				// width + 1 vertical lines bound the cells, so a width of 24 draws 25.
				Vector3 lineStart = new Vector3(i * GetSize(), 0, 0);
				Vector3 lineEnd = new Vector3(i * GetSize(), GetSize(), 0);
				
				lineStart = transform.TransformPoint(lineStart);
				lineEnd = transform.TransformPoint(lineEnd);
				
				Gizmos.DrawLine(lineStart, lineEnd);
			}
			
			// Horizontal
			
			for(int i = 0; i <= 1; i++)
			{
				// Two horizontal lines at local y 0 and at one cell size close the row's bottom
				// and top.
				Vector3 lineStart = new Vector3(0, i * GetSize(), 0);
				Vector3 lineEnd = new Vector3(width * GetSize(), i * GetSize(), 0);
				
				lineStart = transform.TransformPoint(lineStart);
				lineEnd = transform.TransformPoint(lineEnd);
				
				Gizmos.DrawLine(lineStart, lineEnd);
			}
		}
	}
}
