/*
 * Holds a building's design data (costs, population requirements, upgrade target, ability and
 * icon) and keeps its persistent save record in step with what happens to it. Handlers named for
 * messages copy health into the record on damage, drop the record from the persistent building
 * list on death, register the ability once the building is placed, and show floating resource pips
 * for positive flat buff bonuses when a build phase starts. Health and BuildingBuffs are cached in
 * Start.
 */
using UnityEngine;

[RequireComponent(typeof(ExplodeOnDeath))]
[RequireComponent(typeof(Health))]
public class BuildingObj : MonoBehaviour
{
	public string displayName;
	
	public DesignEnums.BuildingSize size;
	
	public bool showInPurchaseList = true;
	
	public int moneyCost;
	public int researchCost;
	public int productionCost;
	
	public int economyRequirement;
	public int scienceRequirement;
	public int workerRequirement;
	
	public int upgradeMoneyCost
	{
		get
		{	
			// Upgrade costs are half the absolute difference from the upgrade's cost, truncated:
			// money 100 to 250 gives 75, and 101 to 250 gives 74. With no upgrade they are 0.
			if(upgrade == null)
				return 0;
			else
				return (int)(Mathf.Abs(upgrade.moneyCost - moneyCost) * 0.5f);
		}
	}
	
	public int upgradeResearchCost
	{
		get
		{	
			if(upgrade == null)
				return 0;
			else
				return (int)(Mathf.Abs(upgrade.researchCost - researchCost) * 0.5f);
		}
	}
	
	public int upgradeProductionCost
	{
		get
		{	
			if(upgrade == null)
				return 0;
			else
				return (int)(Mathf.Abs(upgrade.productionCost - productionCost) * 0.5f);
		}
	}
	
	public BuildingObj upgrade;
	
	public Ability ability;
	
	public GUIContent buildingIcon;
	
	[HideInInspector]
	public DesignTypes.Building persistentBuildingData;
	
	public int mapPosition;
	
	private Health health;
	
	private BuildingBuffs buffs;
	
	void Start()
	{
		health = GetComponent<Health>();
		buffs = GetComponent<BuildingBuffs>();
	}
	
	/// <summary>
	/// Vertical screen offset for the pips, larger for larger buildings; an unknown size gives 0.
	/// </summary>
	public float GetPipOffset()
	{
		if(size == DesignEnums.BuildingSize.small)
			return -15.0f;
		else if(size == DesignEnums.BuildingSize.medium)
			return -25.0f;
		else if(size == DesignEnums.BuildingSize.large)
			return -50.0f;
		else
			return 0.0f;
	}
	
	void OnTookDamage()
	{		
		if(persistentBuildingData != null)
		{
			persistentBuildingData.health = health.health;
		}
		else
		{
			Debug.LogWarning("Invalid building persistent data when building took damage");
		}
	}
	
	void OnKilled()
	{
		if(persistentBuildingData != null)
		{
			// Removing the record keeps a destroyed building out of persistent data.
			PersistenceManager.instance.persistentData.buildings.Remove(persistentBuildingData);
		}
		else
		{
			Debug.LogWarning("Invalid building persistent data when building was destroyed");
		}
	}
	
	void OnPlacedBuilding() // called when placed on the map
	{
		// the reason we gave them abilities instead of having abilities all the time is otherwise you'd get the ability for the preview as well
		
		if(ability != null)
		{
			BuildingManager.instance.sweden.AddAbility(ability);
		}
	}
	
	void OnStartBuildPhase()
	{
		GUIContent moneyContent 	= new GUIContent(string.Empty, BuildingManager.instance.moneyIcon);
		GUIContent productionContent = new GUIContent(string.Empty, BuildingManager.instance.productionIcon);
		GUIContent researchContent 	= new GUIContent(string.Empty, BuildingManager.instance.researchIcon);
				
		if(buffs != null)
		{
			if(buffs.flatMoneyBonus > 0)
			{
				moneyContent.text = "+ " + buffs.flatMoneyBonus;
				// Each pip is placed at the building's screen position, shifted by GetPipOffset. A
				// building without BuildingBuffs shows none.
				PipManager.instance.ShowPip(moneyContent, Camera.main.WorldToScreenPoint(gameObject.transform.position) + new Vector3(0, GetPipOffset()));
			}
				
			if(buffs.flatProductionBonus > 0)
			{
				productionContent.text = "+ " + buffs.flatProductionBonus;
				PipManager.instance.ShowPip(productionContent, Camera.main.WorldToScreenPoint(gameObject.transform.position) + new Vector3(0, GetPipOffset()));
			}
			
			if(buffs.flatResearchBonus > 0)
			{
				researchContent.text = "+ " + buffs.flatResearchBonus;
				PipManager.instance.ShowPip(researchContent, Camera.main.WorldToScreenPoint(gameObject.transform.position) + new Vector3(0, GetPipOffset()));
			}
		}
	}
}
