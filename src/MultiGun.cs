/*
 * A Gun that cycles its shots through several muzzles in turn. It places each projectile at the
 * active muzzle's position and rotation before firing it.
 */
using UnityEngine;

public class MultiGun : Gun {
	
	public Transform[] muzzleLocationList;
	private int activeMuzzle = 0;

	protected override void OnFire() {
		
		Projectile projectile = GetFirstAvailableProjectile();
	
		if (projectile) {

			// The inherited muzzleLocation is updated each shot, so the gizmo shows the muzzle
			// used last.
			muzzleLocation = muzzleLocationList[activeMuzzle];

			if (muzzleLocation != null) {
				projectile.gameObject.transform.position = muzzleLocation.position;
				projectile.gameObject.transform.rotation = muzzleLocation.rotation;
				projectile.Fire(this);
			} else {
				Debug.LogWarning("Invalid muzzle location");
			}

			// The index advances only when a projectile was obtained. With three muzzles, shots go
			// 0, 1, 2, 0.
			++activeMuzzle;
			if (activeMuzzle >= muzzleLocationList.Length) {
				activeMuzzle = 0;
			}
		}
	}

	// For debugging purposes only
	protected void OnDrawGizmos() {
		if (muzzleLocation != null) {
			Gizmos.color = Color.red;
			Gizmos.DrawLine(muzzleLocation.position, muzzleLocation.position + (GetAimVector() * 3));
			Gizmos.color = Color.white;
		}
	
        foreach (Transform muzzle in muzzleLocationList)
        {
            if (muzzle)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(muzzle.position, muzzle.position + GetAimVector() * 1.5f);
                Gizmos.color = Color.white;
            }
        }
	}
}
