/*
 * Holds weighted enemy prefabs and spawns one picked at random. totalWeight is a running sum that
 * AddEntry, RemoveEntry and SetEntryWeight keep equal to the entries' weights, and editing the
 * public list directly leaves it unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyTable : MonoBehaviour
{
	[System.Serializable]
	public class Entry
	{	
		public GameObject enemyPrefab;
	    public int weight;
	}

	[HideInInspector]
	[SerializeField]
	private int totalWeight;
	
	[HideInInspector]
	[SerializeField]
	public List<Entry> enemies = new List<Entry>();
	
	
	public int GetTotalWeight()
	{
		return totalWeight;
	}
	
	public void AddEntry(GameObject enemyPrefab, int weight)
	{
		var entry = new Entry();
		entry.enemyPrefab = enemyPrefab;
		entry.weight = weight;
		
		totalWeight += weight;
		enemies.Add(entry);
	}
	
	public void RemoveEntry(int index)
	{
		if (index >= enemies.Count || index < 0)
		{
			return;
		}
	
		var enemy = enemies[index];
		totalWeight -= enemy.weight;

		enemies.RemoveAt(index);
	}
	
	public float GetWeightPercent(int index)
	{
		if (index >= enemies.Count || index < 0)
		{
			return 0f;
		}
	
		if (totalWeight == 0)
		{
			return 0f;
		}

		var enemy = enemies[index];
		// Example: with weights 1 and 3, index 1 gives 75.
		return (float)enemy.weight / totalWeight * 100;
	}
	
	public void SetEntryWeight(int index, int weight)
	{
		if (index >= enemies.Count || index < 0)
		{
			return;
		}
	
		var enemy = enemies[index];
		totalWeight -= enemy.weight;
		
		enemy.weight = weight;

		totalWeight += enemy.weight;
	}
	
	public GameObject InstantiateNextEnemy()
	{
		// The int overload excludes the maximum, so with weights 1 and 3, rand 0 picks the first
		// entry and 1 to 3 the second.
		var rand = Random.Range(0, totalWeight);
		
		var lowerBound = 0;
		var upperBound = 0;

		foreach (var enemy in enemies)
		{
			lowerBound = upperBound;
			upperBound += enemy.weight;
			if (rand >= lowerBound && rand < upperBound)
			{
				return Instantiate(enemy.enemyPrefab) as GameObject;
			}
		}
		
        // Reached when no entry's range holds rand, as with an empty list.
        return null;
	}

}
