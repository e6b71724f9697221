/*
 * Shows or hides the renderer on the OnShow and OnHide messages.
 */
using UnityEngine;

public class BuildingVisibility : MonoBehaviour
{	
	void OnShow()
	{
		gameObject.renderer.enabled = true;
	}
	
	void OnHide()
	{	
		gameObject.renderer.enabled = false;
	}
}
