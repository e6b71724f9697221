/*
 * Runs the battle phase as a single instance: Awake finds the Sweden-tagged object, and Start
 * tells all managers and Sweden the battle has begun. A right click, read in Update, opens a
 * slow-motion ring of ability buttons. OnGUI draws that ring from the stored centre and closes it.
 * ExitBattle announces the end, returns to the build state and advances the wave.
 */
using UnityEngine;

public class BattleManager : MonoBehaviour {
	//reference
	public BattleCamera battleCamera;
	
	//singleton instance
	static BattleManager _instance = null;

	//data
	AudioLowPassFilter lowpassEffect;
	Sweden sweden;
	bool showAbilityRose = false;
	public DamageNumber damageNumberPrefab;
	public float battleTime = 60f;
	Vector3 abilityRoseCenter = Vector3.zero;
	
	//singleton stuff
	public static BattleManager instance{
		get{return _instance;}
	}
	
	void Awake(){
		if(_instance!=null){
			Debug.LogWarning("Duplicate BattleManager");
			DestroyImmediate(gameObject);	
		}else{
			_instance = this;
		}
		
		//find the main sweden, starting with a tag then going downwards
		GameObject mainsweden = GameObject.FindGameObjectWithTag("Sweden");
		if(mainsweden!=null){
			sweden = mainsweden.GetComponent<Sweden>();
			if(sweden == null){
				Debug.LogError("Invalid Sweden");
			}
		}
	}
	
	void Start () {
		lowpassEffect = gameObject.GetComponent<AudioLowPassFilter>();
		if(lowpassEffect!=null){
			// A cutoff far above the audible range leaves the sound effectively unfiltered.
			lowpassEffect.cutoffFrequency = 50000;
		}

		// The start messages go out only if Awake found a Sweden.
		if(sweden != null){
			AllManagers.BroadcastToAllManagers("OnStartBattlePhase");
			sweden.BroadcastMessage("OnStartBattlePhase",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void Update () {
		//open the ability rose in slow motion around the mouse
		if(sweden != null && Input.GetMouseButtonDown(1)){
			showAbilityRose = true;
			Time.timeScale = 0.1f;
			// Y is flipped because Input counts from the screen bottom while GUI counts from the
			// top.
			abilityRoseCenter = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0f);
		}
	}
	
	void OnGUI(){
		if(showAbilityRose){
			float roseRadius = 100f;
			int abilityCount = sweden.abilities.Count;
			int abilityIndex = 0;
			bool mouseOverAbility = false;
			bool abilityUsed = false;
			
			foreach(Ability ability in sweden.abilities){
				// The angle is 360° divided by the ability count, times the index, in radians:
				// with 4 abilities, index 1 sits 100 pixels below the centre in GUI space. An
				// empty list skips the loop, so the division never runs.
				Vector3 buttonCenter = GetAbilityRosePosition(360f / abilityCount * abilityIndex * Mathf.Deg2Rad, roseRadius);
				Rect buttonRect = new Rect(buttonCenter.x - 32f, buttonCenter.y - 32f, 64f, 64f);
				
				if(ability.abilityGUIContent.image != null && ability.isReady){
					if(GUI.Button(buttonRect, ability.abilityGUIContent.image)){
						ability.DoAbility();
						abilityUsed = true;
					}
				}
				
				// Hover is tested for every ability, even one without a drawn button, so a left
				// click on that slot keeps the rose open.
				if(buttonRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))){
					mouseOverAbility = true;
				}
				abilityIndex++;
			}
			
			//close the rose when an ability was used or the player clicked elsewhere; a right click opens it (again) in Update
			if(abilityUsed || (!mouseOverAbility && Input.GetMouseButtonDown(0))){
				showAbilityRose = false;
				// Restores the normal speed after the 0.1 slow motion set in Update.
				Time.timeScale = 1f;
			}
		}
	}
	
	Vector3 GetAbilityRosePosition(float angle, float radius){
		Vector3 position = abilityRoseCenter;
		position.x += radius * Mathf.Cos(angle);
		position.y += radius * Mathf.Sin(angle);
		return position;
	}


	//=========================================================================
	//functions

	public void StartWave(){
	}
	
	public void EndWave(){
	}
	
	public void EndBattle(){
		EndWave();
		
		//do a camera thingy
		battleCamera.animation.Play("BattleCameraOutro");
	}

	public void ExitBattle(){
		AllManagers.BroadcastToAllManagers("OnEndBattlePhase");
		if(sweden != null){
			sweden.BroadcastMessage("OnEndBattlePhase",SendMessageOptions.DontRequireReceiver);
		}
		GameStateManager.instance.ChangeState(GameStateManager.State.build);
		
		// The wave counter rises only after the switch to build.
		PersistenceManager.instance.persistentData.wave++;
	}
}
