/*
 * Maps building names to prefabs. The serialized list of entries is copied into a dictionary in
 * Awake, and buildings are instantiated by name or by entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingTable : MonoBehaviour
{
	[System.Serializable]
	public class Entry
	{
		public GameObject prefab;
		public string name = string.Empty;
	}
	
	[HideInInspector]
	[SerializeField]
	private List<Entry> buildings = new List<Entry>();
	
	// the table uses a dictionary internally
	private Dictionary<string, Entry> table = new Dictionary<string, Entry>();
	
	public List<Entry> GetEntryList()
	{
		return buildings;
	}
	
	void Awake()
	{
		foreach(Entry entry in buildings)
		{
			// Assigning through the indexer lets a later entry with the same name replace an
			// earlier one.
			table[entry.name] = entry;	
		}
	}
	
	public Entry GetBuildingEntry(string name)
	{
		// An unknown name throws KeyNotFoundException, and before Awake the table is empty.
		return table[name];
	}
	
	public GameObject InstantiateBuilding(string name)
	{
		return InstantiateBuilding(GetBuildingEntry(name));
	}
	
	public GameObject InstantiateBuilding(Entry entry)
	{
		if(entry != null)
		{
			if(entry.prefab != null)
			{
				return (GameObject)Instantiate(entry.prefab);
			}
			else
			{
				Debug.LogError("Invalid building prefab");
			}
		}
		else
		{
			Debug.LogError("Invalid building table entry");
		}
		
		return null;
	}
}
