/*
 * Holds a grid of DesignTypes.Tile on one-unit cells in this object's local XY plane. It answers
 * tile lookups by cell, gives a cell's world-space centre, and finds what lies under the mouse.
 * The mouse path casts a camera ray onto the map plane, turns the hit into local coordinates,
 * floors it to a cell and hands that to the bounds-checked GetTile. Editor gizmos draw the grid
 * and flag disabled tiles.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
	// The tiles array is hard coded to 625 (25x25) entries
	public const int maxWidth = 25;
	public const int maxHeight = 25;
	public bool showGrid = false;
	public int width = 10;
	public int height = 10;
	
	[SerializeField]
	private DesignTypes.Tile[] tiles = new DesignTypes.Tile[maxWidth * maxHeight];

    #region public methods
	public DesignTypes.Tile GetTile(int x, int y)
    {
		if (x >= 0 && x < width && y >= 0 && y < height)
        {
            // Tiles are stored row by row using the current width, so x=3, y=2 with width 10 reads
            // index 23. Width times height must stay within the 625 slots.
            return tiles[y * width + x];
		}
        // Any cell outside width by height gives null, which IsMouseOverTiles uses to tell whether
        // the cursor is over the map.
        return null;
    }
	
	public Vector3 GetWorldSpaceCenter(int x, int y) {
		// Adding 0.5 moves from the cell's corner to its middle before the map's transform is
		// applied, so cell (0,0) centres at local (0.5, 0.5).
		return gameObject.transform.TransformPoint(new Vector3(x * 1.0f + 0.5f, y * 1.0f + 0.5f, 0.0f));
	}
	
	public DesignTypes.Tile GetTileUnderMouse()
    {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		return GetTileUnderMouseInternal(ray);
	}
	#endregion

    #region private methods
    private DesignTypes.Tile GetTileUnderMouseInternal(Ray ray)
    {
		// The plane passes through the map origin and faces along its forward axis, the local
		// plane the tiles lie in.
		Plane mapPlane = new Plane(transform.forward, transform.position);
		
		float distance = 0.0f;
		mapPlane.Raycast(ray, out distance);
		Vector3 pt = ray.GetPoint(distance);
		pt = transform.InverseTransformPoint(pt);
		
		// Flooring puts points between -1 and 0 in column or row -1, off the map.
		int tileX = Mathf.FloorToInt(pt.x / 1.0f);
		int tileY = Mathf.FloorToInt(pt.y / 1.0f);
		return GetTile(tileX, tileY);
	}
	#endregion
	
	
	public bool IsMouseOverTiles()
	{
		DesignTypes.Tile t = GetTileUnderMouse();			
		return (t != null);
	}
	
    #region Editor-only code
    // Draw editor grid representing map
    void OnDrawGizmos()
    {
        if (showGrid)
        {
            Gizmos.color = Color.gray;

            // Draw vertical lines
            for (int x = 0; x <= width; ++x)
            {
                Vector3 start = new Vector3(x * 1.0f, 0, 0f);
                Vector3 end = new Vector3(x * 1.0f, height * 1.0f, 0.0f);

                start = transform.TransformPoint(start);
                end = transform.TransformPoint(end);

                Gizmos.DrawLine(start, end);
            }

            // Draw horizontal lines
            for (int y = 0; y <= height; ++y)
            {
                Vector3 start = new Vector3(0, y * 1.0f, 0f);
                Vector3 end = new Vector3(width * 1.0f, y * 1.0f, 0.0f);

                start = transform.TransformPoint(start);
                end = transform.TransformPoint(end);

                Gizmos.DrawLine(start, end);
            }

            // Draw tile data informations
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    DesignTypes.Tile tile = GetTile(x, y);
                    if (tile != null)
                    {
                        if (!tile.enabled)
                        {
                            Vector3 v = GetWorldSpaceCenter(x, y);
                            Gizmos.DrawIcon(v, "InvalidIcon.psd");
                        }
                    }
                }
            }
        }
    }
    #endregion
}
