/*
 * Draws the battle screen's IMGUI with the assigned skin and, only in debug builds, a cheat button
 * that exits the battle.
 */
using UnityEngine;

public class BattleGUI : MonoBehaviour
{
	public GUISkin skin;

	void Start()
	{
	}

	void OnGUI()
	{
		GUI.skin = skin;

		if (Debug.isDebugBuild)
		{
			DebugGUI();
		}
	}

	private void DebugGUI()
	{
		GUILayout.BeginVertical(GUILayout.Width(100));
			GUILayout.Label("Cheats");

			if (GUILayout.Button("To Build!"))
			{
				BattleManager.instance.ExitBattle();
			}

		GUILayout.EndVertical();
	}
}
