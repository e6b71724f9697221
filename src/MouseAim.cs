/*
 * While firing, between OnStartFiring and OnStopFiring, turns this object about the z axis so it
 * points at the mouse cursor.
 */
using UnityEngine;

public class MouseAim : MonoBehaviour {

	
	bool canAim = false;
	
	void Update () {
		if(canAim){
	
			Ray cameraMouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			// The mouse ray is cut by a plane facing -z through BuildingManager.instance.sweden,
			// giving the target point at that depth.
			Plane p = new Plane(new Vector3(0, 0, -1), BuildingManager.instance.sweden.transform.position);
			float distance = 0.0f;
			p.Raycast(cameraMouseRay, out distance);
			
			Vector3 target = cameraMouseRay.GetPoint(distance);
			Vector3 arrowbodyPos = gameObject.transform.position;
			// Matching z keeps the aim direction flat in that plane.
			arrowbodyPos.z = target.z;
			Debug.DrawLine(target, arrowbodyPos);
			Vector3 v = Vector3.Normalize(target - arrowbodyPos);
			// Angle is unsigned within 0..180, so it turns the other way for points below the left
			// axis.
			float angle = Vector3.Angle(-BuildingManager.instance.sweden.transform.right, v);
			if(Vector3.Dot(BuildingManager.instance.sweden.transform.up, v) < 0f){
				angle = -angle;
			}
			gameObject.transform.rotation = Quaternion.AngleAxis(angle , new Vector3 (0f,0f,-1f) ) ;
			
		}
	}
	
	void OnStartFiring(){
		canAim = true;
	}
	
	void OnStopFiring(){
		canAim = false;
	}
}
