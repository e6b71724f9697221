/*
 * Lets the player aim a Gun by hand while its building is selected. OnSelectedBuilding spawns an
 * AimGUI three units out along the gun's aim, and each Update turns this object toward wherever
 * that GUI now sits. OnUnselectedBuilding destroys the GUI and stops the turning.
 */
using UnityEngine;

[RequireComponent (typeof (Gun))]
public class ManualAim : MonoBehaviour {

	private bool isAiming = false;

	private Gun gun;

	public AimGUI aimGUIPrefab;
	private AimGUI aimGUIInstance;
	
	void Start () {
	}
	
	public void StartAiming() {
		gun = gameObject.GetComponent<Gun>();

		if (!isAiming && aimGUIPrefab != null && gun != null) {
			aimGUIInstance = Instantiate(aimGUIPrefab) as AimGUI;
			
			// Position the GUI to match the gun's firing direction
			Vector3 aimVector = gun.GetAimVector();
			// The GUI's transform holds viewport coordinates. Their z is the distance from the
			// camera, which lets Update map the point back to the world.
			aimGUIInstance.transform.position = Camera.main.WorldToViewportPoint(gun.transform.position + aimVector * 3.0f);
			
			isAiming = true;
		}
	}
	
	public void StopAiming() {
		if (aimGUIInstance != null) {
			Destroy(aimGUIInstance.gameObject);
			aimGUIInstance = null;
		}
		
		isAiming = false;
	}

	void Update () {
		
		if (isAiming && aimGUIInstance != null) {
			
			Vector3 guiTarget = Camera.main.ViewportToWorldPoint(aimGUIInstance.transform.position);
	
			Vector3 gunPosition = gun.transform.position;
			guiTarget.z = gunPosition.z;
			
			Debug.DrawLine(guiTarget, gunPosition);
			
			Vector3 desiredAimVector = Vector3.Normalize(guiTarget - gunPosition);
			
			float theta = Vector3.Angle(BuildingManager.instance.sweden.transform.up, desiredAimVector);
			// Vector3.Angle is already 0..180, so the clamp only caps the turn at 90 degrees. The
			// side of the gun the target lies on picks the sign.
			theta = Mathf.Clamp(theta, -90.0f, 90.0f);

			if(guiTarget.x > gunPosition.x){
								gameObject.transform.rotation = Quaternion.AngleAxis(theta , new Vector3 (0f,0f,-1f) ) ;
				
			}else{
				gameObject.transform.rotation = Quaternion.AngleAxis(-theta , new Vector3 (0f,0f,-1f) ) ;
			}
		}
	}
	
	void OnSelectedBuilding() {
		StartAiming();
	}
	
	void OnUnselectedBuilding() {
		StopAiming();
	}
}
