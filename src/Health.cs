using UnityEngine;

/// <summary>
/// Hit points of a building or an enemy. A loss sends OnTookDamage; at 0 or less OnKilled is sent
/// and the object is destroyed.
/// </summary>
public class Health : MonoBehaviour
{
	public int health = 100;
	
	public void ModifyHealth(int amount)
	{
		health += amount;
		
		if (amount < 0)
		{
			SendMessage("OnTookDamage", SendMessageOptions.DontRequireReceiver);
		}
		
		if (health <= 0)
		{
			SendMessage("OnKilled", SendMessageOptions.DontRequireReceiver);
			Destroy(gameObject);
		}
	}
}
