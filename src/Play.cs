using UnityEngine;

public class Play : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Tells every manager that play has started as soon as the level's Start runs.
		AllManagers.BroadcastToAllManagers("OnPlay");
	}
}
