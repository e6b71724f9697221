/*
 * Ends the current battle when an OnKilled message reaches this object.
 */
using UnityEngine;

public class EndBattleWhenKilled : MonoBehaviour
{
    void OnKilled()
    {
        BattleManager.instance.EndBattle();
    }
}
