/*
 * Runs the build phase: one scene-wide instance keeps a name-to-prefab table of buildings,
 * rebuilds saved buildings onto the small, medium and large building maps at Start, and, while
 * build mode is on, tracks the hovered building, moves a placement preview and handles click
 * selection each frame. Placing and upgrading both add a Building record to the persistence
 * manager's list, charge money, production and research, broadcast OnPlacedBuilding and may show a
 * population pip. Build mode is switched on and off by the OnStartBuildPhase and OnEndBuildPhase
 * handlers, and the end handler clears the selection and any unfinished preview. Size-dependent
 * steps choose between the three maps with an if/else chain on the building's size.
 */
using UnityEngine;
using System.Collections.Generic;
using DesignTypes;

public class BuildingManager : MonoBehaviour
{
	/// <summary>
	/// Holds the three building maps and their parent transforms that every size branch reads, so
	/// it must be assigned before build mode starts.
	/// </summary>
	public Sweden sweden;
	/// <summary>
	/// Prefabs that can be built. Awake indexes them by GameObject name and GetAvailableBuildings
	/// filters them, so if two prefabs share a name, only the later one can be reached by name.
	/// </summary>
	public List<GameObject> buildings = new List<GameObject>();

	public BuildingInfoGUI buildingInfoGUIPrefab;

	/// <summary>
	/// Found by the Tutorial tag in Start. FinishPlacingBuilding advances it when its stage is 2,
	/// and OnStartBuildPhase advances it on wave 1.
	/// </summary>
	private BuildTutorial tutorial;

	/// <summary>
	/// Set by OnStartBuildPhase and cleared by OnEndBuildPhase. Update does nothing while it is
	/// false.
	/// </summary>
	private bool isBuildMode;
	
	/// <summary>
	/// The preview instance, the flag and the prefab name form one placement state.
	/// StartPlacingBuilding sets all three, and StopPlacingBuilding or FinishPlacingBuilding clear
	/// them together.
	/// </summary>
	private BuildingObj placingBuildingInstance;
	private bool isPlacingBuilding;
	/// <summary>
	/// Prefab name written into the saved Building record, so InstanceBuildings can look the prefab
	/// up again in the name table.
	/// </summary>
	private string placingBuildingTableName;

	/// <summary>
	/// Changed only through SelectBuilding and UnselectBuilding, which send the select and unselect
	/// messages to the building.
	/// </summary>
	private BuildingObj selectedBuilding;
	/// <summary>
	/// Refreshed every build-mode frame by Update. It is null when the mouse is over no building on
	/// any of the three maps.
	/// </summary>
	private BuildingObj hoveredBuilding;

	// Icons for the little pips that appear when a building's buffs take effect
	public Texture2D moneyIcon;
	public Texture2D researchIcon;
	public Texture2D productionIcon;
	public Texture2D economyPopulationIcon;
	public Texture2D sciencePopulationIcon;
	public Texture2D workerPopulationIcon;
	
	public AudioClip buildSound;
	public AudioClip upgradeSound;
	
	/// <summary>
	/// Filled once in Awake from buildings, so later changes to that list do not show up in lookups
	/// by name.
	/// </summary>
	private Dictionary<string, GameObject> buildingTable = new Dictionary<string, GameObject>();

	/// <summary>
	/// When true, Update ignores clicks that would select or deselect a building. Hovering, the
	/// preview and the selection cursor still update.
	/// </summary>
	[HideInInspector]
	public bool blockBuildingSelection;

	[HideInInspector]
	public bool hideBuildingSelectionGUI;
		
	/// <summary>
	/// Set by the first instance to wake. Later copies destroy their own GameObject in Awake and
	/// leave this pointing at the first one.
	/// </summary>
	private static BuildingManager _instance = null;
	public static BuildingManager instance
	{
	    get
	    { 
	        return _instance; 
	    }
	}
	
	public bool isBuildingSelected
	{
	    get
	    { 
	        return (selectedBuilding != null);
	    }
	}
	
	public bool isHoveringBuilding
	{
	    get
	    { 
	        return (hoveredBuilding != null);
	    }
	}
	
	private void Awake()
	{
		// DestroyImmediate removes the whole duplicate GameObject, not just this component, and
		// the name table is built only on the surviving instance.
		if (_instance != null)
		{
			Debug.LogWarning("Duplicate BuildingManager");
			DestroyImmediate(this.gameObject);
		}
		else
		{
			_instance = this;
			
			// Build building list
			foreach(GameObject building in buildings)
			{
				// Indexer assignment rather than Add, so a repeated name overwrites the earlier
				// entry instead of throwing.
				buildingTable[building.name] = building;
			}
		}
	}
	
	private void Start()
	{
		// Requires a GameObject tagged Tutorial that has a BuildTutorial component.
		// FindGameObjectWithTag returns null when no object has the tag, and the GetComponent call
		// would then throw.
		tutorial = GameObject.FindGameObjectWithTag("Tutorial").GetComponent<BuildTutorial>();
		// Saved buildings are rebuilt from persistent data once, at scene start.
		InstanceBuildings();
	}
	
	// Do building selection logic.
	private void Update()
	{
		if (isBuildMode)
		{
			// Maps are checked small, medium, large in that order, and the first map with a
			// building under the mouse wins. The returned Unity object counts as true only when a
			// building is there, so an empty slot falls through to the next map.
			if (sweden.smallBuildingMap.IsMouseOverMap() && sweden.smallBuildingMap.GetBuildingUnderMouse())
			{
				hoveredBuilding = sweden.smallBuildingMap.GetBuildingUnderMouse();
				sweden.smallBuildingMap.ShowCursor();
				sweden.mediumBuildingMap.HideCursor();
				sweden.largeBuildingMap.HideCursor();
			}
			else if (sweden.mediumBuildingMap.IsMouseOverMap() && sweden.mediumBuildingMap.GetBuildingUnderMouse())
			{
				hoveredBuilding = sweden.mediumBuildingMap.GetBuildingUnderMouse();
				sweden.smallBuildingMap.HideCursor();
				sweden.mediumBuildingMap.ShowCursor();
				sweden.largeBuildingMap.HideCursor();
			}
			else if (sweden.largeBuildingMap.IsMouseOverMap() && sweden.largeBuildingMap.GetBuildingUnderMouse())
			{
				hoveredBuilding = sweden.largeBuildingMap.GetBuildingUnderMouse();
				sweden.smallBuildingMap.HideCursor();
				sweden.mediumBuildingMap.HideCursor();
				sweden.largeBuildingMap.ShowCursor();
			}
			else
			{
				sweden.smallBuildingMap.HideCursor();
				sweden.mediumBuildingMap.HideCursor();
				sweden.largeBuildingMap.HideCursor();
				// With no building under the mouse on any map, the hover is cleared, and that is
				// what lets a click further down deselect.
				hoveredBuilding = null;
			}
			
			// While a preview exists, it follows the mouse on the map of its own size. Its size
			// layer fades in and the other two fade out. Without a preview, all three layers fade
			// in every frame.
			if (isPlacingBuilding && placingBuildingInstance != null)
			{
				if (placingBuildingInstance.size == DesignEnums.BuildingSize.small)
				{
					placingBuildingInstance.mapPosition = sweden.smallBuildingMap.GetPositionOverMap();
					// Clamping keeps the preview on the map even when the mouse reading is off it.
					// For a map 10 wide, a reading of -3 gives slot 0 and 14 gives slot 9.
					placingBuildingInstance.mapPosition = Mathf.Clamp(placingBuildingInstance.mapPosition, 0, sweden.smallBuildingMap.width - 1);
					
					if (placingBuildingInstance.mapPosition >= 0)
					{
						sweden.smallBuildingMap.SnapToMapBottom(placingBuildingInstance.transform, placingBuildingInstance.mapPosition);
					}					
					
					// BroadcastMessage reaches every component under each size's parent.
					// DontRequireReceiver keeps objects without the handler from raising an error.
					sweden.smallBuildingParent.gameObject.BroadcastMessage("OnFadeIn",SendMessageOptions.DontRequireReceiver);
					sweden.mediumBuildingParent.gameObject.BroadcastMessage("OnFadeOut",SendMessageOptions.DontRequireReceiver);
					sweden.largeBuildingParent.gameObject.BroadcastMessage("OnFadeOut",SendMessageOptions.DontRequireReceiver);
				}
				else if (placingBuildingInstance.size == DesignEnums.BuildingSize.medium)
				{
					placingBuildingInstance.mapPosition = sweden.mediumBuildingMap.GetPositionOverMap();
					placingBuildingInstance.mapPosition = Mathf.Clamp(placingBuildingInstance.mapPosition, 0, sweden.mediumBuildingMap.width - 1);
					
					if (placingBuildingInstance.mapPosition >= 0)
					{
						sweden.mediumBuildingMap.SnapToMapBottom(placingBuildingInstance.transform, placingBuildingInstance.mapPosition);
					}
					
					sweden.smallBuildingParent.gameObject.BroadcastMessage("OnFadeOut",SendMessageOptions.DontRequireReceiver);
					sweden.mediumBuildingParent.gameObject.BroadcastMessage("OnFadeIn",SendMessageOptions.DontRequireReceiver);
					sweden.largeBuildingParent.gameObject.BroadcastMessage("OnFadeOut",SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					placingBuildingInstance.mapPosition = sweden.largeBuildingMap.GetPositionOverMap();
					placingBuildingInstance.mapPosition = Mathf.Clamp(placingBuildingInstance.mapPosition, 0, sweden.largeBuildingMap.width - 1);
					
					if (placingBuildingInstance.mapPosition >= 0)
					{
						sweden.largeBuildingMap.SnapToMapBottom(placingBuildingInstance.transform, placingBuildingInstance.mapPosition);
					}
					
					sweden.smallBuildingParent.gameObject.BroadcastMessage("OnFadeOut",SendMessageOptions.DontRequireReceiver);
					sweden.mediumBuildingParent.gameObject.BroadcastMessage("OnFadeOut",SendMessageOptions.DontRequireReceiver);
					sweden.largeBuildingParent.gameObject.BroadcastMessage("OnFadeIn",SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				sweden.smallBuildingParent.gameObject.BroadcastMessage("OnFadeIn",SendMessageOptions.DontRequireReceiver);
				sweden.mediumBuildingParent.gameObject.BroadcastMessage("OnFadeIn",SendMessageOptions.DontRequireReceiver);
				sweden.largeBuildingParent.gameObject.BroadcastMessage("OnFadeIn",SendMessageOptions.DontRequireReceiver);
			}
					 
			// Selection is only by clicking while not placing and not blocked. Release of the left
			// button, GetMouseButtonUp(0), triggers it once per click.
			if (isHoveringBuilding && !isPlacingBuilding && !blockBuildingSelection)
			{
				if (Input.GetMouseButtonUp(0))
				{
					// Clicking a different building hides all three selection cursors first,
					// because the old cursor may sit on another size's map. The new one is drawn
					// below in the same frame.
					if (selectedBuilding != hoveredBuilding)
					{
						sweden.smallBuildingMap.HideSelectionCursor();
						sweden.mediumBuildingMap.HideSelectionCursor();
						sweden.largeBuildingMap.HideSelectionCursor();
					}
					SelectBuilding(hoveredBuilding);
				}
			}
					
			// The selection cursor is redrawn every frame on the slot of the selected building, on
			// the map that matches its size.
			if (isBuildingSelected)
			{
				if (selectedBuilding.size == DesignEnums.BuildingSize.small)
				{
					sweden.smallBuildingMap.ShowSelectionCursorOnPosition(selectedBuilding.mapPosition);
				}
				else if (selectedBuilding.size == DesignEnums.BuildingSize.medium)
				{
					sweden.mediumBuildingMap.ShowSelectionCursorOnPosition(selectedBuilding.mapPosition);
				}
				else
				{
					sweden.largeBuildingMap.ShowSelectionCursorOnPosition(selectedBuilding.mapPosition);
				}
			
				// A release over no building deselects. hoveredBuilding was set earlier in this
				// same frame, so the select branch above and this deselect branch never both fire
				// on one click.
				if (!blockBuildingSelection && Input.GetMouseButtonUp(0) && hoveredBuilding == null)
				{
					if (selectedBuilding.size == DesignEnums.BuildingSize.small)
					{
						sweden.smallBuildingMap.HideSelectionCursor();
					}
					else if (selectedBuilding.size == DesignEnums.BuildingSize.medium)
					{
						sweden.mediumBuildingMap.HideSelectionCursor();
					}
					else
					{
						sweden.largeBuildingMap.HideSelectionCursor();
					}
					UnselectBuilding();
				}
			}
		}
	}
	
	public BuildingObj GetSelectedBuilding()
	{
		return selectedBuilding;
	}
	
	public BuildingObj GetHoveredBuilding()
	{
		return hoveredBuilding;
	}
	
	// Do selection logic on a given building
	private void SelectBuilding(BuildingObj building)
	{
	    // Unselect previously selected building
	    if (selectedBuilding != null)
	    {
	        selectedBuilding.BroadcastMessage("OnUnselectedBuilding",SendMessageOptions.DontRequireReceiver);
	    }
	
		selectedBuilding = building;
	
	    // Select current building
	    if (selectedBuilding != null)
	    {
	        selectedBuilding.BroadcastMessage("OnSelectedBuilding",SendMessageOptions.DontRequireReceiver);
	    }
	}

	// Clear out the selected building
	private void UnselectBuilding()
	{
	    if (selectedBuilding != null)
	    {
	        selectedBuilding.BroadcastMessage("OnUnselectedBuilding",SendMessageOptions.DontRequireReceiver);
	    }

		selectedBuilding = null;
	}	

	// Tells if a building is upgradable or not
	public bool CanUpgradeSelectedBuilding()
	{
		// True only when a building is selected, it has an upgrade prefab, and CanBuildBuilding
		// passes for that upgrade's costs and population needs.
		if (isBuildingSelected && selectedBuilding != null)
		{
			return selectedBuilding.upgrade != null && CanBuildBuilding(selectedBuilding.upgrade);
		}
		
		return false;
	}

	// Show the selected building's info
	public void ShowSelectedBuildingInfo()
	{
		// Each call instantiates another panel from the prefab at the screen centre and points it
		// at the placed instance.
		if (buildingInfoGUIPrefab != null && selectedBuilding != null)
		{
			// The position is the screen centre in pixels.
			BuildingInfoGUI buildingInfoGUI = Instantiate(buildingInfoGUIPrefab, new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f), Quaternion.identity) as BuildingInfoGUI;
			buildingInfoGUI.building = selectedBuilding;
			buildingInfoGUI.infoType = BuildingInfoGUI.InfoType.normal;
		}
	}

	// Show the selected building's upgrade info
	public void ShowSelectedBuildingUpgradeInfo()
	{
		// Like ShowSelectedBuildingInfo, but the panel describes the upgrade prefab rather than
		// the placed instance.
		if (buildingInfoGUIPrefab != null && selectedBuilding != null && selectedBuilding.upgrade != null)
		{
			BuildingInfoGUI buildingInfoGUI = Instantiate(buildingInfoGUIPrefab, new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f), Quaternion.identity) as BuildingInfoGUI;
			buildingInfoGUI.building = selectedBuilding.upgrade;
			buildingInfoGUI.infoType = BuildingInfoGUI.InfoType.upgrade;
		}
	}	
	
	// Upgrades the selected building
	public void UpgradeSelectedBuilding()
	{
		// Replaces the selected building with a clone of its upgrade prefab in the same slot and
		// under the same parent. The old save record is swapped for a new one, the map entry is
		// swapped, the upgrade's costs are charged, and finally the old object is destroyed and
		// the new one selected.
		if (CanUpgradeSelectedBuilding())
		{
			// Remove building data from persistent data
			PersistenceManager.instance.persistentData.buildings.Remove(selectedBuilding.persistentBuildingData);
		
			// The clone takes the old building's parent and slot. It is never positioned by
			// Update, so it is snapped explicitly below.
			BuildingObj upgradeInstance = Instantiate(selectedBuilding.upgrade) as BuildingObj;
			upgradeInstance.transform.parent = selectedBuilding.transform.parent;
			upgradeInstance.mapPosition = selectedBuilding.mapPosition;
			
			// Create building data
			Building buildingData = new Building();
			buildingData.position = upgradeInstance.mapPosition;
			buildingData.buildingTableName = selectedBuilding.upgrade.name;
			// Requires a Health component on the upgrade prefab. The saved health is the clone's
			// fresh value, so damage taken by the old building is not carried over.
			buildingData.health = upgradeInstance.GetComponent<Health>().health;
			upgradeInstance.persistentBuildingData = buildingData;
			
			if (upgradeInstance.size == DesignEnums.BuildingSize.small)
			{
				// The old entry is removed by position before the new one is added at that same
				// position, on the map chosen by the upgrade's size.
				sweden.smallBuildingMap.RemoveBuilding(selectedBuilding.mapPosition);
				sweden.smallBuildingMap.AddBuilding(upgradeInstance);
				sweden.smallBuildingMap.SnapToMapBottom(upgradeInstance.transform, upgradeInstance.mapPosition);
			}
			else if (upgradeInstance.size == DesignEnums.BuildingSize.medium)
			{
				sweden.mediumBuildingMap.RemoveBuilding(selectedBuilding.mapPosition);
				sweden.mediumBuildingMap.AddBuilding(upgradeInstance);
				sweden.mediumBuildingMap.SnapToMapBottom(upgradeInstance.transform, upgradeInstance.mapPosition);
			}
			else
			{
				sweden.largeBuildingMap.RemoveBuilding(selectedBuilding.mapPosition);
				sweden.largeBuildingMap.AddBuilding(upgradeInstance);
				sweden.largeBuildingMap.SnapToMapBottom(upgradeInstance.transform, upgradeInstance.mapPosition);
			}
			
			PersistenceManager.instance.persistentData.buildings.Add(buildingData);
			
			// Subtract costs from player's money, research, and production
			PersistenceManager.instance.persistentData.money = PersistenceManager.instance.persistentData.money - upgradeInstance.moneyCost;
			PersistenceManager.instance.persistentData.production = PersistenceManager.instance.persistentData.production - upgradeInstance.productionCost;
			PersistenceManager.instance.persistentData.research = PersistenceManager.instance.persistentData.research - upgradeInstance.researchCost;
			
			// Signal to the upgraded building that it has been placed
			upgradeInstance.BroadcastMessage("OnPlacedBuilding",SendMessageOptions.DontRequireReceiver);
			
			// Show population buff pips if building has any.
			BuildingBuffs buildingBuffs = upgradeInstance.GetComponent<BuildingBuffs>();
			if (buildingBuffs != null && buildingBuffs.HasPopulationBuffs())
			{	
				// The pip is moved down in screen space by a size-based amount. A medium building
				// whose screen point has y 300 shows its pip at y 275.
				float pipOffset = 0.0f;
				if (upgradeInstance.size == DesignEnums.BuildingSize.small)
				{
					pipOffset = 15.0f;
				}
				else if (upgradeInstance.size == DesignEnums.BuildingSize.medium)
				{
					pipOffset = 25.0f;
				}
				else if (upgradeInstance.size == DesignEnums.BuildingSize.large)
				{
					pipOffset = 35.0f;
				}
				
				// Only one pip is shown, checked in the order economy, worker, science. A building
				// with both economy and worker bonuses shows only the economy pip.
				if (buildingBuffs.flatEconomyPopulationBonus > 0)
				{
					PipManager.instance.ShowPip(new GUIContent("+ " + buildingBuffs.flatEconomyPopulationBonus.ToString(), economyPopulationIcon), 
					                            Camera.main.WorldToScreenPoint(upgradeInstance.transform.position) + new Vector3(0.0f,-pipOffset,0.0f));
				}
				else if (buildingBuffs.flatWorkerPopulationBonus > 0)
				{
					PipManager.instance.ShowPip(new GUIContent("+ " + buildingBuffs.flatWorkerPopulationBonus.ToString(), workerPopulationIcon), 
					                            Camera.main.WorldToScreenPoint(upgradeInstance.transform.position) + new Vector3(0.0f,-pipOffset,0.0f));
				}
				else if (buildingBuffs.flatSciencePopulationBonus > 0)
				{
					PipManager.instance.ShowPip(new GUIContent("+ " + buildingBuffs.flatSciencePopulationBonus.ToString(), sciencePopulationIcon), 
					                            Camera.main.WorldToScreenPoint(upgradeInstance.transform.position) + new Vector3(0.0f,-pipOffset,0.0f));
				}
			}
			
			// Play upgrade sound
			audio.clip = upgradeSound;
			audio.Play();
			
			// The old GameObject is kept in a local because UnselectBuilding clears
			// selectedBuilding. The unselect message goes out before Destroy, which Unity carries
			// out at the end of the frame.
			GameObject buildingToDestroy = selectedBuilding.gameObject;
			UnselectBuilding();
			Destroy(buildingToDestroy);
			SelectBuilding(upgradeInstance);
		}
	}
	
	// Repairs the selected building
	public void RepairSelectedBuilding()
	{
		// Each call adds a fixed 20 health through ModifyHealth and takes a fixed 30 from saved
		// money, playing the upgrade sound. It requires a Health component on the selected
		// building.
		if (selectedBuilding != null)
		{
			Health health = selectedBuilding.gameObject.GetComponent<Health>();
			health.ModifyHealth(20);
			PersistenceManager.instance.persistentData.money -= 30;
			
	 	   	audio.clip = upgradeSound;
	    	audio.Play();
		}
	}
	
	public GameObject GetBuildingPrefabByName(string name)
	{
		// An unknown name gives null, so InstanceBuilding warns and skips it.
		GameObject building;
		buildingTable.TryGetValue(name, out building);
		return building;
	}	

	public GameObject InstanceBuilding(string name)
	{
		// The clone has no parent, map slot or save record until the caller places it, as
		// InstanceBuildings does.
		GameObject building = GetBuildingPrefabByName(name);
		
		if (building != null)
		{
			return Instantiate(building) as GameObject;
		}
		else
		{
			Debug.LogWarning("Unable to instance building: " + name);
			return null;
		}
	}

	// Gets a list of available buildings that the player can purchase. Does not account for
	// having enough money, research, or production. That should be taken into account by the
	// users of this.
	public List<BuildingObj> GetAvailableBuildings(DesignEnums.BuildingSize buildingSize)
	{
		List<BuildingObj> availableBuildingInstances = new List<BuildingObj>();
		
		// The result keeps the order of the buildings list. A prefab without a BuildingObj
		// component is logged as an error and left out.
		foreach(GameObject building in buildings)
		{
			BuildingObj buildingObj = building.GetComponent<BuildingObj>();
			if (buildingObj != null)
			{
				if (buildingObj.size == buildingSize && buildingObj.showInPurchaseList)
				{
					availableBuildingInstances.Add(buildingObj);
				}
			}
			else
			{
				Debug.LogError("Invalid building");
			}
		}
		return availableBuildingInstances;
	}
	
	// Tells whether we can afford to build a building given research, money, and production cost
	public bool CanAffordBuilding(BuildingObj building)
	{
		int money = PersistenceManager.instance.persistentData.money;
		int research = PersistenceManager.instance.persistentData.research;
		int production = PersistenceManager.instance.persistentData.production;

		// Each of the three balances must cover its own cost, and a balance equal to the cost
		// passes. Money 100, research 5 and production 0 afford a building costing 100, 5 and 0,
		// but not one needing research 6.
		return money >= building.moneyCost && research >= building.researchCost && production >= building.productionCost;
	}
	
	// Tells whether Sweden has sufficient population to sustain the addition of a building
	public bool HasPopulationForBuilding(BuildingObj building)
	{
		int currentWorkerPopulation = sweden.workerPopulation;
		int currentSciencePopulation = sweden.sciencePopulation;
		int currentEconomyPopulation = sweden.economyPopulation;
		
		// Compares each current population with its requirement. Nothing is subtracted here, so
		// population works as a threshold, not as a spend.
		return currentWorkerPopulation >= building.workerRequirement 
			&& currentSciencePopulation >= building.scienceRequirement 
			&& currentEconomyPopulation >= building.economyRequirement;
	}
	
	/// <summary>
	/// Combined gate that CanUpgradeSelectedBuilding uses: resources and population must both pass.
	/// </summary>
	public bool CanBuildBuilding(BuildingObj building)
	{
		return CanAffordBuilding(building) && HasPopulationForBuilding(building);
	}	

	private void InstanceBuildings()
	{
		// Each saved record is cloned from its table name, snapped to its saved slot, added to its
		// size's map, put under that size's parent, and linked back to the record. The link lets a
		// later upgrade remove that same record. Records whose name has no prefab are skipped
		// after the warning and stay in the saved list.
		List<Building> savedBuildings = PersistenceManager.instance.persistentData.buildings;
		foreach(Building buildingData in savedBuildings)
		{
			GameObject building = InstanceBuilding(buildingData.buildingTableName);
			
			if (building != null)
			{
				// Requires every building prefab in the table to carry a BuildingObj component.
				BuildingObj buildingObj = building.GetComponent<BuildingObj>();
				buildingObj.mapPosition = buildingData.position;
				
				if (buildingObj.size == DesignEnums.BuildingSize.small)
				{
					sweden.smallBuildingMap.SnapToMapBottom(building.transform, buildingData.position);
					sweden.smallBuildingMap.AddBuilding(buildingObj);
					buildingObj.transform.parent = sweden.smallBuildingParent;
				}
				else if (buildingObj.size == DesignEnums.BuildingSize.medium)
				{
					sweden.mediumBuildingMap.SnapToMapBottom(building.transform, buildingData.position);
					sweden.mediumBuildingMap.AddBuilding(buildingObj);
					buildingObj.transform.parent = sweden.mediumBuildingParent;
				}
				else if (buildingObj.size == DesignEnums.BuildingSize.large)
				{
					sweden.largeBuildingMap.SnapToMapBottom(building.transform, buildingData.position);
					sweden.largeBuildingMap.AddBuilding(buildingObj);
					buildingObj.transform.parent = sweden.largeBuildingParent;
				}
				
				buildingObj.persistentBuildingData = buildingData;				
				buildingObj.gameObject.BroadcastMessage("OnPlacedBuilding",SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Any current selection is cleared first. A second call while a building is already being
	/// placed removes the earlier preview.
	/// </summary>
	public void StartPlacingBuilding(BuildingObj buildingPrefab)
	{
		UnselectBuilding();
		StopPlacingBuilding();

		// The preview is a live clone. It has no save record and is on no map until
		// FinishPlacingBuilding, so it is not counted as occupying a slot.
		placingBuildingInstance = Instantiate(buildingPrefab) as BuildingObj;
		
		if (placingBuildingInstance.size == DesignEnums.BuildingSize.small)
		{
			placingBuildingInstance.transform.parent = sweden.smallBuildingParent;
		}
		else if (placingBuildingInstance.size == DesignEnums.BuildingSize.medium)
		{
			placingBuildingInstance.transform.parent = sweden.mediumBuildingParent;
		}
		else
		{
			placingBuildingInstance.transform.parent = sweden.largeBuildingParent;
		}
		
		// Uses the prefab's name rather than the clone's, because Unity adds "(Clone)" to instance
		// names and the table is keyed by prefab names.
		placingBuildingTableName = buildingPrefab.name;
		isPlacingBuilding = true;
	}
	
	public bool GetIsPlacingBuilding()
	{
		return isPlacingBuilding;
	}
	
	private bool IsPlacingBuildingInValidLocation()
	{
		// Valid means the preview's slot lies in 0 to width - 1 of its size's map and no building
		// is stored there. With no active preview the result is false.
		if (isPlacingBuilding && placingBuildingInstance != null)
		{		
			if (placingBuildingInstance.size == DesignEnums.BuildingSize.small)
			{
				return placingBuildingInstance.mapPosition >= 0 
					&& placingBuildingInstance.mapPosition < sweden.smallBuildingMap.width
	        		&& sweden.smallBuildingMap.GetBuildingAtPosition(placingBuildingInstance.mapPosition) == null;
			}
			else if (placingBuildingInstance.size == DesignEnums.BuildingSize.medium)
			{
				return placingBuildingInstance.mapPosition >= 0 
					&& placingBuildingInstance.mapPosition < sweden.mediumBuildingMap.width
	        		&& sweden.mediumBuildingMap.GetBuildingAtPosition(placingBuildingInstance.mapPosition) == null;
			}
			else
			{
				return placingBuildingInstance.mapPosition >= 0 
					&& placingBuildingInstance.mapPosition < sweden.largeBuildingMap.width
	        		&& sweden.largeBuildingMap.GetBuildingAtPosition(placingBuildingInstance.mapPosition) == null;
			}
		}
	
		return false;
	}
	
	public void StopPlacingBuilding()
	{
		// Destroys only the unplaced preview and does nothing when no placement is active, which
		// lets StartPlacingBuilding and OnEndBuildPhase call it unconditionally.
		if (isPlacingBuilding && placingBuildingInstance != null)
		{
			Destroy(placingBuildingInstance.gameObject);
			placingBuildingInstance = null;
			isPlacingBuilding = false;
			placingBuildingTableName = null;
		}
	}
	
	public void FinishPlacingBuilding()
	{
		// When the slot is taken or off the map, nothing happens and the preview stays for another
		// try.
		if (isPlacingBuilding && placingBuildingInstance != null && IsPlacingBuildingInValidLocation())
		{
			// Create building
			Building building = new Building();
			building.position = placingBuildingInstance.mapPosition;
			building.buildingTableName = placingBuildingTableName;
			placingBuildingInstance.persistentBuildingData = building;
			
			// Add to persistence manager so we can save later
			PersistenceManager.instance.persistentData.buildings.Add(building);
			
			// The preview is already parented by StartPlacingBuilding and snapped by Update, so
			// only the map entry needs adding.
			if (placingBuildingInstance.size == DesignEnums.BuildingSize.small)
			{
				sweden.smallBuildingMap.AddBuilding(placingBuildingInstance);
			}
			else if (placingBuildingInstance.size == DesignEnums.BuildingSize.medium)
			{
				sweden.mediumBuildingMap.AddBuilding(placingBuildingInstance);
			}
			else
			{
				sweden.largeBuildingMap.AddBuilding(placingBuildingInstance);
			}
						
			// Subtract costs from player's money, research, and production
			PersistenceManager.instance.persistentData.money = PersistenceManager.instance.persistentData.money - placingBuildingInstance.moneyCost;
			PersistenceManager.instance.persistentData.production = PersistenceManager.instance.persistentData.production - placingBuildingInstance.productionCost;
			PersistenceManager.instance.persistentData.research = PersistenceManager.instance.persistentData.research - placingBuildingInstance.researchCost;
			
			// Signal to the placed building that it has been placed
			placingBuildingInstance.BroadcastMessage("OnPlacedBuilding",SendMessageOptions.DontRequireReceiver);
						
			// Show population buff pips if building has any.
			BuildingBuffs buildingBuffs = placingBuildingInstance.GetComponent<BuildingBuffs>();
			if (buildingBuffs != null && buildingBuffs.HasPopulationBuffs())
			{	
				// The offset comes from the building itself and is added to the y of its screen
				// point.
				float pipOffset = placingBuildingInstance.GetPipOffset();
				
				if (buildingBuffs.flatEconomyPopulationBonus > 0)
				{
					PipManager.instance.ShowPip(new GUIContent("+ " + buildingBuffs.flatEconomyPopulationBonus.ToString(), economyPopulationIcon), 
					                            Camera.main.WorldToScreenPoint(placingBuildingInstance.transform.position) + new Vector3(0.0f,pipOffset,0.0f));
				}
				else if (buildingBuffs.flatWorkerPopulationBonus > 0)
				{
					PipManager.instance.ShowPip(new GUIContent("+ " + buildingBuffs.flatWorkerPopulationBonus.ToString(), workerPopulationIcon), 
					                            Camera.main.WorldToScreenPoint(placingBuildingInstance.transform.position) + new Vector3(0.0f,pipOffset,0.0f));
				}
				else if (buildingBuffs.flatSciencePopulationBonus > 0)
				{
					PipManager.instance.ShowPip(new GUIContent("+ " + buildingBuffs.flatSciencePopulationBonus.ToString(), sciencePopulationIcon), 
					                            Camera.main.WorldToScreenPoint(placingBuildingInstance.transform.position) + new Vector3(0.0f,pipOffset,0.0f));
				}
			}
			
	 	   	audio.clip = buildSound;
	    	audio.Play();
	    	
	    	// Placing any building while the tutorial is at stage 2 advances it one step.
	    	if (tutorial.tutorialStage == 2)
	    	{
	    		tutorial.StepTutorial();
	    	}
			
			// The reference is dropped without Destroy, so the placed object stays in the scene as
			// a real building and later clicks can select it.
			placingBuildingInstance = null;
			isPlacingBuilding = false;
			placingBuildingTableName = null;
		}
	}
	
	private void OnStartBuildPhase()
	{
		// Handler for the OnStartBuildPhase message. On wave 1 it also advances the tutorial, if
		// one was found.
		isBuildMode = true;	
		
		if (PersistenceManager.instance.persistentData.wave == 1 && tutorial != null)
		{
			tutorial.StepTutorial();
		}
	}
	
	private void OnEndBuildPhase()
	{
		// All six cursors are hidden here, because Update stops running its hide logic once build
		// mode is off.
		sweden.smallBuildingMap.HideCursor();
		sweden.smallBuildingMap.HideSelectionCursor();
		sweden.mediumBuildingMap.HideCursor();
		sweden.mediumBuildingMap.HideSelectionCursor();
		sweden.largeBuildingMap.HideCursor();
		sweden.largeBuildingMap.HideSelectionCursor();
		// Selection and an unfinished placing are cleared when the phase ends, so no building stays
		// selected or half placed into the battle.
		UnselectBuilding();
		StopPlacingBuilding();
		isBuildMode = false;
	}
}
