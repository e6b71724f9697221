/*
 * Drifts left at a random speed between minSpeed and maxSpeed, and destroys itself once it is
 * farther than distance from where it started.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
	public float minSpeed = 1.0f;
	public float maxSpeed = 2.0f;
		
	public float life = 200.0f;
	
	[HideInInspector]
	public float distance = 10.0f;
	
	private float sqrDistance;
	private Vector3 startLocation;
	
	void Start()
	{
		float speed = Random.Range(minSpeed, maxSpeed);
		
		startLocation = transform.position;

		// Squared so that Update can compare without a square root.
		sqrDistance = distance * distance;

		rigidbody.velocity = new Vector3(-speed, 0.0f, 0.0f);
	}
	
	void Update()
	{
		if(Vector3.SqrMagnitude(startLocation - transform.position) > sqrDistance)
		{
			Destroy(gameObject);
		}
	}
}
