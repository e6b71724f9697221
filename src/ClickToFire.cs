/*
 * Turns left clicks into firing messages while OnStartFiring has enabled it; releasing the button
 * always broadcasts StopFiring.
 */
using UnityEngine;

// This class assumes that the player has a ControlledFire component on it
public class ClickToFire : MonoBehaviour
{
	private bool canFire;
	
	void Update()
	{
		if(canFire)
		{
			if(Input.GetMouseButtonDown(0))
			{
				// OnFire follows StartFiring so a shot comes at once instead of waiting for the
				// fire timer.
				gameObject.BroadcastMessage("StartFiring", SendMessageOptions.DontRequireReceiver);
				
				gameObject.BroadcastMessage("OnFire", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			gameObject.BroadcastMessage("StopFiring", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void OnStartFiring()
	{
		canFire = true;
	}
	
	private void OnStopFiring()
	{
		canFire = false;
		gameObject.BroadcastMessage("StopFiring", SendMessageOptions.DontRequireReceiver);
	}
}
