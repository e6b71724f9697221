using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What a placed building gives: income at the start of each build phase, and population that lets
/// Sweden sustain more buildings.
/// </summary>
public class BuildingBuffs : MonoBehaviour
{
	public int flatMoneyBonus;
	public int flatProductionBonus;
	public int flatResearchBonus;
	
	public int flatEconomyPopulationBonus;
	public int flatSciencePopulationBonus;
	public int flatWorkerPopulationBonus;
	
	public bool HasPopulationBuffs()
	{
		return flatEconomyPopulationBonus != 0 || flatSciencePopulationBonus != 0 || flatWorkerPopulationBonus != 0;
	}
	
	// One "+ N" with its icon for each bonus the building has
	public GUIContent[] GetBuffGUIContent()
	{
		BuildingManager manager = BuildingManager.instance;
		List<GUIContent> contents = new List<GUIContent>();
		
		AddBuffGUIContent(contents, flatMoneyBonus, manager.moneyIcon);
		AddBuffGUIContent(contents, flatProductionBonus, manager.productionIcon);
		AddBuffGUIContent(contents, flatResearchBonus, manager.researchIcon);
		AddBuffGUIContent(contents, flatEconomyPopulationBonus, manager.economyPopulationIcon);
		AddBuffGUIContent(contents, flatSciencePopulationBonus, manager.sciencePopulationIcon);
		AddBuffGUIContent(contents, flatWorkerPopulationBonus, manager.workerPopulationIcon);
		
		return contents.ToArray();
	}
	
	private void AddBuffGUIContent(List<GUIContent> contents, int bonus, Texture2D icon)
	{
		if (bonus != 0)
		{
			contents.Add(new GUIContent("+ " + bonus, icon));
		}
	}
	
	// Income, which BuildingObj shows as pips at the same time
	void OnStartBuildPhase()
	{
		PersistenceManager.PersistentData data = PersistenceManager.instance.persistentData;
		
		data.money += flatMoneyBonus;
		data.production += flatProductionBonus;
		data.research += flatResearchBonus;
	}
}
