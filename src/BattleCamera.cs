using UnityEngine;

/// <summary>
/// Marks the battle's camera object, whose Animation plays the battle's outro.
/// </summary>
public class BattleCamera : MonoBehaviour
{
}
