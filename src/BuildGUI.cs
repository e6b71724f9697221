using UnityEngine;

/// <summary>
/// The build phase's controls: a button for each building that can be bought, the selected
/// building's actions and "Battle!". While a building is being placed, the left release drops it
/// and a right click cancels it. Sits after BuildingManager on its object, so BuildingManager's
/// Update has already passed over the release that drops a building and does not select it.
/// While the pointer is over its row of controls, building selection is blocked, so a click on a
/// button keeps the selection that the button acts on.
/// </summary>
public class BuildGUI : MonoBehaviour
{
	private bool isBuildPhase;
	
	private Rect controlsArea
	{
		get
		{
			return new Rect(10.0f, 10.0f, Screen.width - 20.0f, 100.0f);
		}
	}
	
	void Update()
	{
		BuildingManager manager = BuildingManager.instance;
		
		// An open info panel hides this row and holds the block itself. GUI space has y going down.
		if (isBuildPhase && !manager.hideBuildingSelectionGUI)
		{
			manager.blockBuildingSelection = controlsArea.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
		
		if (manager.GetIsPlacingBuilding())
		{
			if (Input.GetMouseButtonUp(0))
			{
				manager.FinishPlacingBuilding();
			}
			else if (Input.GetMouseButtonDown(1))
			{
				manager.StopPlacingBuilding();
			}
		}
	}
	
	void OnGUI()
	{
		BuildingManager manager = BuildingManager.instance;
		
		if (!isBuildPhase || manager.hideBuildingSelectionGUI)
		{
			return;
		}
		
		GUISkin skin = GUIManager.instance.skin;
		
		GUILayout.BeginArea(controlsArea);
		GUILayout.BeginHorizontal();
		
		foreach (DesignEnums.BuildingSize size in new DesignEnums.BuildingSize[] { DesignEnums.BuildingSize.small, DesignEnums.BuildingSize.medium, DesignEnums.BuildingSize.large })
		{
			foreach (BuildingObj building in manager.GetAvailableBuildings(size))
			{
				// A building that can't be built gets a gray button that does nothing.
				if (manager.CanBuildBuilding(building))
				{
					if (GUILayout.Button(building.buildingIcon, skin.GetStyle("GreenButton")))
					{
						manager.StartPlacingBuilding(building);
					}
				}
				else
				{
					GUILayout.Button(building.buildingIcon, skin.GetStyle("GrayButton"));
				}
			}
		}
		
		GUILayout.FlexibleSpace();
		
		if (manager.isBuildingSelected)
		{
			if (GUILayout.Button("Info", skin.GetStyle("GreenButton")))
			{
				manager.ShowSelectedBuildingInfo();
			}
			
			if (manager.GetSelectedBuilding().upgrade != null && GUILayout.Button("Upgrade", skin.GetStyle("GreenButton")))
			{
				manager.ShowSelectedBuildingUpgradeInfo();
			}
			
			if (GUILayout.Button("Repair", skin.GetStyle("GreenButton")))
			{
				manager.RepairSelectedBuilding();
			}
		}
		
		if (GUILayout.Button("Battle!", skin.GetStyle("RedButton")))
		{
			GameStateManager.instance.ChangeState(GameStateManager.State.battle);
		}
		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	void OnStartBuildPhase()
	{
		isBuildPhase = true;
	}
	
	void OnEndBuildPhase()
	{
		isBuildPhase = false;
	}
}
