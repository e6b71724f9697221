using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton that moves the game between its states: each state is a level of the same name, except
/// battle, which is the battle prefab laid over the build level.
/// </summary>
public class GameStateManager : MonoBehaviour
{
	public enum State
	{
		splash,
		build,
		battle,
		gameover
	}
	
	// The state of the level the game opens on
	public State state = State.build;
	
	public GameObject battlePrefab;
	
	private GameObject battleInstance;
	
	private static GameStateManager _instance = null;
	public static GameStateManager instance
	{
	    get
	    { 
	        return _instance; 
	    }
	}
	
	private void Awake()
	{
		if (_instance != null)
		{
			Debug.LogWarning("Duplicate GameStateManager");
			DestroyImmediate(this.gameObject);
		}
		else
		{
			_instance = this;
		}
	}
	
	public void ChangeState(State newState)
	{
		State oldState = state;
		
		if (oldState == State.splash)
		{
			AllManagers.BroadcastToAllManagers("OnEndSplashPhase");
		}
		else if (oldState == State.build)
		{
			AllManagers.BroadcastToAllManagers("OnEndBuildPhase");
		}
		else if (oldState == State.battle)
		{
			Destroy(battleInstance);
		}
		
		state = newState;
		
		if (newState == State.battle)
		{
			// The battle announces itself from its BattleManager's Start.
			battleInstance = Instantiate(battlePrefab) as GameObject;
		}
		else if (newState == State.build && oldState == State.battle)
		{
			// The build level is still loaded under the battle, so its phase starts in the next frame,
			// as a loaded level's Play would, once the caller has finished.
			StartCoroutine(PlayNextFrame());
		}
		else
		{
			Application.LoadLevel(newState.ToString());
		}
	}
	
	private IEnumerator PlayNextFrame()
	{
		yield return null;
		OnPlay();
	}
	
	// Sent by the level's Play once its objects have started
	private void OnPlay()
	{
		if (state == State.splash)
		{
			AllManagers.BroadcastToAllManagers("OnStartSplashPhase");
		}
		else if (state == State.build)
		{
			AllManagers.BroadcastToAllManagers("OnStartBuildPhase");
			
			// Sweden's buildings take their income, as BattleManager announces the battle to it.
			GameObject sweden = GameObject.FindGameObjectWithTag("Sweden");
			if (sweden != null)
			{
				sweden.BroadcastMessage("OnStartBuildPhase", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
