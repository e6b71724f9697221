using UnityEngine;

/// <summary>
/// A building's special attack, offered on the battle's ability rose: it is ready when the burst of
/// the ControlledFire beside it has cooled down, and doing it fires that burst. It leaves the rose
/// when its building goes (killed, or replaced by its upgrade).
/// </summary>
[RequireComponent(typeof(ControlledFire))]
public class Ability : MonoBehaviour
{
	public GUIContent abilityGUIContent;
	
	public bool isReady
	{
		get
		{
			return GetComponent<ControlledFire>().burstReadyToFire;
		}
	}
	
	public void DoAbility()
	{
		GetComponent<ControlledFire>().StartFiring();
	}
	
	void OnDestroy()
	{
		if (BuildingManager.instance != null)
		{
			BuildingManager.instance.sweden.abilities.Remove(this);
		}
	}
}
