/*
 * Holds the three building maps and the parents their buildings sit under, and collects abilities.
 * Each population is worked out on every read by walking every slot of all three maps and adding
 * up one BuildingBuffs bonus.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's country: its three building maps, the layers the buildings sit in, the abilities its
/// placed buildings gave it, and its populations, summed from the buildings on its maps.
/// </summary>
public class Sweden : MonoBehaviour
{
	public BuildingMap smallBuildingMap;
	public BuildingMap mediumBuildingMap;
	public BuildingMap largeBuildingMap;
	
	public Transform smallBuildingParent;
	public Transform mediumBuildingParent;
	public Transform largeBuildingParent;
	
	[HideInInspector]
	public List<Ability> abilities = new List<Ability>();
	
	public int workerPopulation
	{
		get
		{
			return GetPopulation(DesignEnums.SwedeType.worker);
		}
	}
	
	public int sciencePopulation
	{
		get
		{
			return GetPopulation(DesignEnums.SwedeType.science);
		}
	}
	
	public int economyPopulation
	{
		get
		{
			return GetPopulation(DesignEnums.SwedeType.economy);
		}
	}
	
	public void AddAbility(Ability ability)
	{
		abilities.Add(ability);
	}
	
	/// <summary>
	/// Nothing is cached, so the sum always matches what is on the maps: e.g. two Cottages at 2
	/// workers each give a worker population of 4.
	/// </summary>
	private int GetPopulation(DesignEnums.SwedeType type)
	{
		int population = 0;
		
		foreach (BuildingMap map in new BuildingMap[] { smallBuildingMap, mediumBuildingMap, largeBuildingMap })
		{
			for (int position = 0; position < map.width; position++)
			{
				BuildingObj building = map.GetBuildingAtPosition(position);
				// Empty slots and buildings without BuildingBuffs add nothing.
				BuildingBuffs buffs = building != null ? building.GetComponent<BuildingBuffs>() : null;
				
				if (buffs == null)
				{
					continue;
				}
				
				if (type == DesignEnums.SwedeType.worker)
				{
					population += buffs.flatWorkerPopulationBonus;
				}
				else if (type == DesignEnums.SwedeType.science)
				{
					population += buffs.flatSciencePopulationBonus;
				}
				else
				{
					population += buffs.flatEconomyPopulationBonus;
				}
			}
		}
		
		return population;
	}
}
