/*
 * Broadcasts OnFire every rate seconds while firing, optionally in bursts of burstSize shots
 * followed by a burstCooldown wait before burstReadyToFire is set.
 */
using UnityEngine;

public class ControlledFire : MonoBehaviour
{
	public bool enableBurstFire;
	public int burstSize = 8;
	public float burstCooldown = 3.0f;
	
	[HideInInspector]
	public bool burstReadyToFire;
	[HideInInspector]
	public bool burstCoolingDown;
		
	public float rate = 1.0f;
	public float timerOffset = 0.3f;
	
	private bool isFiring;
	private float timer;
	
	private float burstTimer;
	private int burstCounter;
	
	void Update()
	{
		if(isFiring)
		{
			timer += Time.deltaTime;
			
			if(timer >= rate)
			{
				gameObject.BroadcastMessage("OnFire", SendMessageOptions.DontRequireReceiver);
				
				// The overshoot is kept: with rate 1 and timer 1.2, the next shot is 0.8 seconds
				// away.
				timer = timer - rate;
				
				burstCounter++;
			}
			
			if(enableBurstFire)
			{
				burstReadyToFire = false;
				
				if(burstCounter >= burstSize)
				{
					StopFiring();
					
					ResetBurstTracking();
				}
			}
			else
			{
				ResetBurstTracking();
			}
		}
		else
		{
			if(enableBurstFire)
			{
				burstCoolingDown = true;
				
				burstTimer += Time.deltaTime;
				
				if(burstTimer >= burstCooldown)
				{
					burstReadyToFire = true;
					burstCoolingDown = false;
				}
			}
		}
	}
	
	public void StartFiring()
	{
		// A random start between 0 and timerOffset brings the first shot up to that much sooner,
		// so units started together don't fire in step.
		timer = Random.Range(0.0f, timerOffset);
		isFiring = true;
	}
	
	public void StopFiring()
	{
		isFiring = false;
	}
	
	private void ResetBurstTracking()
	{
		burstTimer = 0.0f;
		burstCounter = 0;
	}
}
