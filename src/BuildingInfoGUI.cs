/*
 * Draws a popup panel that shows a building's name, icon, resource costs, population requirements,
 * buff icons and an action button, centered on the object's position read as screen coordinates.
 * Start blocks building selection in BuildingManager and tweens the object down from 30 units
 * above over the fade-in time; OnDestroy lifts the block. Update fades alpha in over 0.5 seconds,
 * and once a button calls StartFadingOut it fades out over 0.1 seconds and destroys the object. In
 * upgrade mode the button requests the upgrade only when CanAffordBuilding allows it.
 */
using UnityEngine;
using System.Collections;

public class BuildingInfoGUI : MonoBehaviour
{
	public enum InfoType
	{
		normal,
		upgrade
	}
	
	public int height = 400;
	public int width = 300;
	
	public InfoType infoType;
	
	public GUISkin skin;
	
	public GUIContent moneyIcon;
	public GUIContent researchIcon;
	public GUIContent productionIcon;
	public GUIContent economyPopulationIcon;
	public GUIContent sciencePopulationIcon;
	public GUIContent workerPopulationIcon;
	
	[HideInInspector]
	public BuildingObj building;
	
	/// <summary>
	/// isFadingIn starts true, so the panel fades in as soon as it exists. timer is shared by both
	/// fades and is reset by StartFadingOut.
	/// </summary>
	private bool isFadingIn = true;
	private bool isFadingOut;
	private bool isShowing;
	private float fadeInTime = 0.5f;
	private float fadeOutTime = 0.1f;
	private float timer;
	private float alpha;
	
	void Start()
	{
		// Both flags stay set for the panel's whole life and are cleared only in OnDestroy, so
		// building selection is blocked while the panel is up.
		BuildingManager.instance.blockBuildingSelection = true;
		BuildingManager.instance.hideBuildingSelectionGUI = true;
		
		Hashtable moveArgs = new Hashtable();
		
		moveArgs.Add("position", transform.position + new Vector3(0.0f, 30.0f, 0.0f)); // Tweaking the value 30 a little up or down will make the animation start from a little lower or upper.
		moveArgs.Add("time", fadeInTime);
		
		iTween.MoveFrom(gameObject, moveArgs);
	}
	
	void OnDestroy()
	{
		BuildingManager.instance.blockBuildingSelection = false;
		BuildingManager.instance.hideBuildingSelectionGUI = false;
	}
	
	void Update()
	{
		if(isFadingIn)
		{
			timer += Time.deltaTime;
			
			// Mathf.Lerp clamps its factor, so alpha rises from 0 to 1: at timer 0.25 with
			// fadeInTime 0.5 it is 0.5.
			alpha = Mathf.Lerp(0.0f, 1.0f, timer / fadeInTime);
			
			if(timer >= fadeInTime)
			{
				alpha = 1.0f;
				isFadingIn = false;
			}
		}
		
		if(isFadingOut)
		{
			timer += Time.deltaTime;
			
			alpha = Mathf.Lerp(1.0f, 0.0f, timer / fadeOutTime);
			
			// The fade-out always starts from full alpha, even after a click during the fade-in.
			// Destroying the object here runs OnDestroy.
			if(timer >= fadeOutTime)
			{	
				Destroy(gameObject);
			}
		}
	}
	
	void StartFadingOut()
	{
		isFadingIn = false;
		isFadingOut = true;
		timer = 0.0f;
	}
	
	void OnGUI()
	{
		// With x 500 and width 300, the panel's left edge is at 350.
		Rect rect = new Rect(transform.position.x - width * 0.5f, transform.position.y - height * 0.5f, width, height);
		
		if(building != null)
		{
			GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			
			GUILayout.BeginArea(rect, skin.GetStyle("Box"));
			GUILayout.BeginVertical();
			
			GUILayout.Label(building.displayName, skin.GetStyle("MediumHeader"));
			
			GUILayout.Box(building.buildingIcon, skin.GetStyle("BuildingIconBox"));
			
			GUILayout.Label("Cost", skin.GetStyle("BuildingRequirementHeader"));
			
			GUILayout.BeginHorizontal();
			
			GUILayout.BeginHorizontal();
			
			// Each shared icon holds its number as text only while its box is drawn and is cleared
			// right after. The not-met style is used when stock is below the requirement: money
			// 100 against cost 150 draws BuildingRequirementNotMet.
			moneyIcon.text = building.moneyCost.ToString();
			
			if(PersistenceManager.instance.persistentData.money >= building.moneyCost)
				GUILayout.Box(moneyIcon, skin.GetStyle("BuildingRequirement"));
			else
				GUILayout.Box(moneyIcon, skin.GetStyle("BuildingRequirementNotMet"));
			
			moneyIcon.text = string.Empty;
			
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			
			researchIcon.text = building.researchCost.ToString();
			
			if(PersistenceManager.instance.persistentData.research >= building.researchCost)
				GUILayout.Box(researchIcon, skin.GetStyle("BuildingRequirement"));
			else
				GUILayout.Box(researchIcon, skin.GetStyle("BuildingRequirementNotMet"));
			
			researchIcon.text = string.Empty;
			
			GUILayout.EndHorizontal();
			
			GUILayout.BeginVertical();
			
			productionIcon.text = building.productionCost.ToString();
			
			if(PersistenceManager.instance.persistentData.production >= building.productionCost)
				GUILayout.Box(productionIcon, skin.GetStyle("BuildingRequirement"));
			else
				GUILayout.Box(productionIcon, skin.GetStyle("BuildingRequirementNotMet"));
			
			productionIcon.text = string.Empty;
			
			GUILayout.EndHorizontal();
			
			GUILayout.EndHorizontal();
			
			GUILayout.Label("Population Reqs", skin.GetStyle("BuildingRequirementHeader"));
		
			GUILayout.BeginHorizontal();
			
			GUILayout.BeginHorizontal();
			
			economyPopulationIcon.text = building.economyRequirement.ToString();
			
			if(BuildingManager.instance.sweden.economyPopulation >= building.economyRequirement)
				GUILayout.Box(economyPopulationIcon, skin.GetStyle("BuildingRequirement"));
			else
				GUILayout.Box(economyPopulationIcon, skin.GetStyle("BuildingRequirementNotMet"));
			
			economyPopulationIcon.text = string.Empty;
			
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			
			sciencePopulationIcon.text = building.scienceRequirement.ToString();
			
			if(BuildingManager.instance.sweden.sciencePopulation >= building.scienceRequirement)
				GUILayout.Box(sciencePopulationIcon, skin.GetStyle("BuildingRequirement"));
			else
				GUILayout.Box(sciencePopulationIcon, skin.GetStyle("BuildingRequirementNotMet"));
			
			sciencePopulationIcon.text = string.Empty;
			
			GUILayout.EndHorizontal();
			
			GUILayout.BeginVertical();
			
			workerPopulationIcon.text = building.workerRequirement.ToString();
			
			if(BuildingManager.instance.sweden.workerPopulation >= building.workerRequirement)
				GUILayout.Box(workerPopulationIcon, skin.GetStyle("BuildingRequirement"));
			else
				GUILayout.Box(workerPopulationIcon, skin.GetStyle("BuildingRequirementNotMet"));
			
			workerPopulationIcon.text = string.Empty;
			
			GUILayout.EndHorizontal();
			
			GUILayout.EndHorizontal();
			
			// Buff icons appear only when the building has a BuildingBuffs component; a null list
			// leaves an empty box.
			BuildingBuffs buffs = building.GetComponent<BuildingBuffs>();
			
			if(buffs != null)
			{
				GUILayout.BeginVertical(skin.GetStyle("Box"));
				
				GUIContent[] iconBuffList = buffs.GetBuffGUIContent();
				
				if(iconBuffList != null)
				{
					foreach(GUIContent iconBuff in iconBuffList)
					{
						GUILayout.Box(iconBuff, skin.GetStyle("Buff"));
					}
				}
				
				GUILayout.EndVertical();
			}
			
			GUILayout.FlexibleSpace();
			
			if(infoType == InfoType.normal)
			{
				if(GUILayout.Button("JAAA!", skin.GetStyle("GreenButton"), GUILayout.Height(30.0f)))
				{
					StartFadingOut();
				}
			}
			else if(infoType == InfoType.upgrade)
			{
				// When the building can't be afforded, a gray button is drawn and its click is
				// ignored, so the panel stays until closed with X.
				if(BuildingManager.instance.CanAffordBuilding(building))
				{
					if(GUILayout.Button("Upgrade!", skin.GetStyle("GreenButton"), GUILayout.Height(30.0f)))
					{
						StartFadingOut();
						
						BuildingManager.instance.UpgradeSelectedBuilding();
					}
				}
				else
				{
					GUILayout.Button("Upgrade!", skin.GetStyle("GrayButton"), GUILayout.Height(30.0f));
				}
			}
			
			GUILayout.EndVertical();
			
			GUILayout.EndArea();
			
			// The 32 by 32 close button sits outside the layout area, centered on the panel's
			// top-right corner by the 16 pixel offsets.
			if(GUI.Button(new Rect(rect.x + rect.width - 16.0f, rect.y - 16.0f, 32.0f, 32.0f), "X", skin.GetStyle("RedButton")))
			{
				StartFadingOut();
			}
						
			// Restores the tint so later GUI drawing isn't faded by this panel's alpha.
			GUI.color = Color.white;
		}
	}
}
