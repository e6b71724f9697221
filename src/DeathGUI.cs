/*
 * Draws a death screen only while a save exists: Continue loads that save and enters the build
 * state, and Exit goes to splash.
 */
using UnityEngine;

public class DeathGUI : MonoBehaviour
{
	void OnGUI()
	{
		if (PersistenceManager.instance.HasSave())
		{
			// Shifting x left by half the 150 width keeps each control centred.
			GUI.Label(new Rect(Screen.width * 0.5f - 75, 300, 150, 50), "You are dead.");

			if (GUI.Button(new Rect(Screen.width * 0.5f - 75, 400, 150, 50), "Continue"))
			{
				PersistenceManager.instance.Load();
				GameStateManager.instance.ChangeState(GameStateManager.State.build);
			}

			if (GUI.Button(new Rect(Screen.width * 0.5f - 75, 475, 150, 50), "Exit"))
			{
			    GameStateManager.instance.ChangeState(GameStateManager.State.splash);
			}
		}
	}
}
