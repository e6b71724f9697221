/*
 * Stores the damage type and amount for an object that also needs Health and a Rigidbody.
 */
using UnityEngine;

[RequireComponent (typeof(Health))]
[RequireComponent (typeof(Rigidbody))]
public class Kamikaze : MonoBehaviour {
	public DesignEnums.DamageType damageType = DesignEnums.DamageType.enemy;
	public int damage = 1;
}
