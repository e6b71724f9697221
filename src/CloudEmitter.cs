/*
 * Releases a randomly sized cloud at random intervals, offset vertically within height of the
 * emitter, and hands it the travel distance.
 */
using UnityEngine;

public class CloudEmitter : MonoBehaviour
{
	public Cloud smallCloud;
	public Cloud mediumCloud;
	public Cloud largeCloud;
	public float height = 200.0f;
	public float minReleaseTime = 5.0f;
	public float maxReleaseTime = 10.0f;
	
	public float distance = 10.0f;
	
	private float nextReleaseTime;
	private float timeSinceLastRelease;
	
	void Update()
	{
		timeSinceLastRelease += Time.deltaTime;
		
		// nextReleaseTime starts at 0, so the first cloud is released on the first frame.
		if(timeSinceLastRelease > nextReleaseTime)
		{
			// Random.Range with ints excludes 3, so each size is picked one time in three.
			int size = Random.Range(0,3);
			
			Cloud cloud;
			
			if(size == 0)
			{
				cloud = Instantiate(smallCloud) as Cloud;
			}
			else if(size == 1)
			{
				cloud = Instantiate(mediumCloud) as Cloud;
			}
			else
			{
				cloud = Instantiate(largeCloud) as Cloud;
			}
			
			cloud.transform.position = transform.position;
			cloud.transform.position += new Vector3(0, Random.Range(-height, height), 0);
			
			// Set before the cloud's Start runs, which is where the squared distance is computed.
			cloud.distance = distance;
			
			timeSinceLastRelease = 0;
			nextReleaseTime = Random.Range(minReleaseTime, maxReleaseTime);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawWireCube(new Vector3(transform.position.x - distance * 0.5f, transform.position.y, transform.position.z), new Vector3(distance, -height, height));
	}
}
