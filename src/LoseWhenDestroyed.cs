/*
 * Switches the game to the gameover state when OnKilled is invoked.
 */
using UnityEngine;

public class LoseWhenDestroyed : MonoBehaviour {
	void OnKilled(){
		GameStateManager.instance.ChangeState(GameStateManager.State.gameover);
	}
}
