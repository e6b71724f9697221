/*
 * Keeps one PersistenceManager alive as a singleton that owns the game's PersistentData and moves
 * it to and from the file save.swd through SaveLoad. Awake installs the instance and starts with
 * default data. Load replaces the data with whatever the file yields, and CreateNewData resets to
 * defaults and saves at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PersistenceManager : MonoBehaviour
{
	/// <summary>
	/// NonSerialized makes Unity's serializer skip this field, so the data lives only in memory and
	/// in the save file.
	/// </summary>
	[NonSerialized] public PersistentData persistentData;

    private static PersistenceManager _instance = null;

    public static PersistenceManager instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // Check if another instance of the object has been created
        if (_instance != null)
        {
            Debug.LogWarning("Duplicate PersistenceManager");
            // A later copy destroys itself before setting _instance, so the first one stays
            // registered.
            DestroyImmediate(gameObject);
            return;
        }

        // Setup local variables
        _instance = this;

        // Create default data if none has been loaded
        if (persistentData == null)
        {
            persistentData = new PersistentData();
        }
    }

    // Returns true if persistent data is available
	public bool HasLoadedPersistentData()
	{
        if (persistentData == null)
		{
			return false;
		}
		
		return true;
	}

    public void Save()
    {
		if(persistentData != null)
		{
        	SaveLoad.WriteSaveFile("save.swd", persistentData);
		}
		else 
		{
			Debug.LogError("Invalid Persistent Data");
		}
    }

    public void Load()
    {
        persistentData = (PersistentData)SaveLoad.ReadSaveFile("save.swd");
    }

    public void CreateNewData()
    {
        Debug.Log("Created new save data");
        persistentData = new PersistentData();
        Save();
    }

    public bool HasSave()
    {
        return SaveLoad.HasSaveFile("save.swd");
    }

    [Serializable]
    public class PersistentData
    {
        public int wave = 0;
        public int tutorialStage = 0;
        public int money = 200;
        public int production = 200;
        public int research = 200;
        public List<DesignTypes.Building> buildings = new List<DesignTypes.Building>();
        public bool tutorialEnabled = true;
    }
}
