/*
 * Turns the object's local x axis toward lookTarget every frame. StartCircling plays the
 * RavenCircle animation.
 */
using UnityEngine;

public class CirclingRaven : MonoBehaviour
{
	public Transform lookTarget;
	
	[HideInInspector]
	public bool isCircling;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		// Look at the target
		transform.right = lookTarget.position - transform.position;
	}
	
	public void StartCircling()
	{
		isCircling = true;
		animation.Play("RavenCircle");
	}
}
