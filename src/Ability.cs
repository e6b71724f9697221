using UnityEngine;

/// <summary>
/// A building's special attack, offered on the battle's ability rose: it is ready when the burst of
/// the ControlledFire beside it has cooled down, and doing it fires that burst.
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
}
