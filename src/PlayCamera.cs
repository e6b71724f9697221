/*
 * Moves the camera smoothly to a new position, rotation and orthographic size. MoveToPosition
 * records the current pose as the start and the target as the end. Update then blends between them
 * along interpolationCurve over interpolationTime seconds before snapping exactly to the target.
 */
using UnityEngine;

public class PlayCamera : MonoBehaviour {
	
	public AnimationCurve interpolationCurve;
	
	public float interpolationTime = 1.0f;
	private float timer = 0.0f;
	
	private Vector3 targetPosition = Vector3.zero;
	private Vector3 originalPosition = Vector3.zero;
	
	private Quaternion targetRotation = Quaternion.identity;
	private Quaternion originalRotation = Quaternion.identity;
	
	private float targetOrthoSize = 10.0f;
	private float originalOrthoSize = 10.0f;
	
	private bool isMoving = false;
	
	public void MoveToPosition(Vector3 position, Quaternion rotation) {
		timer = 0.0f;
		
		targetPosition = position;
		targetRotation = rotation;
		// This overload keeps the current zoom by making the target size equal the start size.
		targetOrthoSize = Camera.main.orthographicSize;
		
		originalPosition = transform.position;
		originalRotation = transform.rotation;
		originalOrthoSize = Camera.main.orthographicSize;
		
		isMoving = true;
	}
	
	public void MoveToPosition(Vector3 position, Quaternion rotation, float orthoSize) {
		timer = 0.0f;
		
		targetPosition = position;
		targetRotation = rotation;
		targetOrthoSize = orthoSize;
		
		originalPosition = transform.position;
		originalRotation = transform.rotation;
		originalOrthoSize = Camera.main.orthographicSize;
		
		isMoving = true;
	}
	
	void Update () {
		if (isMoving) {
			
			timer += Time.smoothDeltaTime;
			
			// With interpolationTime 1 and timer 0.5, the curve is sampled at 0.5 and that sample
			// blends all three values.
			float progress = timer / interpolationTime;
			if (progress < 1.0f) {
				transform.position = Vector3.Lerp(originalPosition, targetPosition, interpolationCurve.Evaluate(progress));
				transform.rotation = Quaternion.Slerp(originalRotation, targetRotation, interpolationCurve.Evaluate(progress));
				Camera.main.orthographicSize = Mathf.Lerp(originalOrthoSize, targetOrthoSize, interpolationCurve.Evaluate(progress));
			} else {
				// Setting the final values directly leaves no gap from the last partial step.
				transform.position = targetPosition;
				transform.rotation = targetRotation;
				Camera.main.orthographicSize = targetOrthoSize;
				isMoving = false;
			}
		}
	}
}
