using UnityEngine;

/// <summary>
/// A handle the player drags to aim a gun. Its transform.position is a viewport point (0..1); a
/// left press on the handle starts a drag, and while the button is held it follows the mouse.
/// </summary>
public class AimGUI : MonoBehaviour
{
	public Texture2D handleTexture;
	public float size = 32.0f;
	
	private bool isDragging;
	
	void Update()
	{
		Vector3 screenPosition = new Vector3(transform.position.x * Screen.width, transform.position.y * Screen.height, 0.0f);
		
		if (Input.GetMouseButtonDown(0) && (Input.mousePosition - screenPosition).magnitude <= size * 0.5f)
		{
			isDragging = true;
		}
		
		if (!Input.GetMouseButton(0))
		{
			isDragging = false;
		}
		
		if (isDragging)
		{
			// The depth stays as it is, so the point keeps its distance from the camera.
			transform.position = new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height, transform.position.z);
		}
	}
	
	void OnGUI()
	{
		// GUI space has y going down.
		GUI.DrawTexture(new Rect(transform.position.x * Screen.width - size * 0.5f, (1.0f - transform.position.y) * Screen.height - size * 0.5f, size, size), handleTexture);
	}
}
