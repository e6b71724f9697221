using UnityEngine;

/// <summary>
/// Reaches every manager at once: the objects tagged "Manager" and all of their children.
/// </summary>
public class AllManagers
{
	public static void BroadcastToAllManagers(string message)
	{
		foreach (GameObject manager in GameObject.FindGameObjectsWithTag("Manager"))
		{
			manager.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
