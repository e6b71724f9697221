using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Walks a new player through building: each step moves to the next stage, kept in the save data,
/// and shows that stage's message.
/// </summary>
public class BuildTutorial : MonoBehaviour
{
	// The message of stage 1 comes first
	public List<string> messages = new List<string>();
	
	public int tutorialStage
	{
		get
		{
			return PersistenceManager.instance.persistentData.tutorialStage;
		}
	}
	
	void Start()
	{
		// A new game opens on the first message.
		if (tutorialStage == 0)
		{
			StepTutorial();
		}
	}
	
	public void StepTutorial()
	{
		PersistenceManager.PersistentData data = PersistenceManager.instance.persistentData;
		
		if (data.tutorialEnabled)
		{
			data.tutorialStage++;
			
			if (data.tutorialStage <= messages.Count)
			{
				MessageBox.Show("Tutorial", messages[data.tutorialStage - 1]);
			}
		}
	}
}
