// The start: it does the Unity player's part. It builds the objects that the game's scenes and prefabs
// would hold, with blank placeholder art, registers the levels, loads "build" and runs frames.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefab handles filled by MakePrefabs and read later: battlePrefab by MakeManagers, and the four
/// buildings by the build level's BuildingManager list.
/// </summary>
public static class Game
{
	public static GameObject battlePrefab, cottage, cannon, bigCannon, castle;

	static GUISkin skin;
	static GameObject cursorPrefab, infoPrefab;

	/// <summary>Opens the game on a clean engine: the managers wake, then "build" loads and starts.</summary>
	public static void Open(string saveFolder)
	{
		// Reset also sets persistentDataPath back to ".", so the save folder has to be assigned
		// after it, not before.
		Engine.Reset();
		Application.persistentDataPath = saveFolder;
		skin = new GUISkin { name = "Skin" };
		// Prefabs come before the managers because MakeManagers hands battlePrefab to
		// GameStateManager; in the other order it would get null.
		MakePrefabs();
		MakeManagers();
		// This frame wakes and starts the managers while no level is pending, so they are ready
		// before any level object runs.
		Engine.RunFrame();
		Engine.RegisterLevel("build", MakeBuildLevel);
		// Each level builder ends by making a Play object, which GameStateManager names as the
		// sender of OnPlay once the level's objects have started.
		Engine.RegisterLevel("gameover", () => { Make("DeathGUI").AddComponent<DeathGUI>(); Make("Play").AddComponent<Play>(); });
		Engine.RegisterLevel("splash", () => Make("Play").AddComponent<Play>());
		// LoadLevel only records the name; the next RunFrame loads it first, calling
		// MakeBuildLevel, then wakes and starts the new objects in that same frame.
		Application.LoadLevel("build");
		Engine.RunFrame();
	}

	/// <summary>
	/// Every call makes a new texture, so the money icon of BuildingInfoGUI and the one of
	/// BuildingManager are two objects with the same name.
	/// </summary>
	public static Texture2D Art(string name) { return new Texture2D { name = name }; }
	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	/// <summary>
	/// With no parent the object sits at the root, where a level load destroys it unless it is
	/// kept; children go with their parent.
	/// </summary>
	public static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = parent;
		return go;
	}

	static void MakeManagers()
	{
		// Tagged Manager so that AllManagers broadcasts reach it and every manager under it.
		GameObject managers = Make("Managers", null, "Manager");
		managers.AddComponent<DoNotDestroy>();
		Make("PersistenceManager", managers.transform).AddComponent<PersistenceManager>();
		GameObject gui = Make("GUIManager", managers.transform);
		gui.AddComponent<AudioSource>();
		GUIManager guiManager = gui.AddComponent<GUIManager>();
		guiManager.skin = skin;
		guiManager.showMessageBoxSound = Clip("showMessageBoxSound");
		// The Pip is turned into a prefab right away, so it never wakes; PipManager only holds it
		// as the template.
		Pip pip = Make("Pip").AddComponent<Pip>();
		pip.skin = skin;
		pip.pipTail = Art("pipTail");
		Engine.MakePrefab(pip.gameObject);
		Make("PipManager", managers.transform).AddComponent<PipManager>().pipPrefab = pip;
		GameObject music = Make("MusicManager", managers.transform);
		music.AddComponent<AudioSource>();
		MusicManager musicManager = music.AddComponent<MusicManager>();
		musicManager.waveMusic = Clip("waveMusic");
		musicManager.splashMusic = Clip("splashMusic");
		musicManager.buildMusic = Clip("buildMusic");
		Make("GameStateManager", managers.transform).AddComponent<GameStateManager>().battlePrefab = battlePrefab;
	}

	/// <summary>
	/// The icon's text is the building's name and its image is that name plus Icon, e.g. Cottage
	/// and CottageIcon; the console's click command finds buttons by that text.
	/// </summary>
	static BuildingObj MakeBuilding(string name, DesignEnums.BuildingSize size, int health, int money, int production, int research)
	{
		BuildingObj building = Make(name).AddComponent<BuildingObj>();
		building.displayName = name;
		building.size = size;
		building.moneyCost = money;
		building.productionCost = production;
		building.researchCost = research;
		building.buildingIcon = new GUIContent(name, Art(name + "Icon"));
		building.GetComponent<Health>().health = health;
		return building;
	}

	static void MakePrefabs()
	{
		cursorPrefab = Make("Cursor");
		cursorPrefab.AddComponent<Renderer>();
		Engine.MakePrefab(cursorPrefab);

		BuildingInfoGUI info = Make("BuildingInfo").AddComponent<BuildingInfoGUI>();
		info.skin = skin;
		info.moneyIcon = new GUIContent("", Art("money"));
		info.researchIcon = new GUIContent("", Art("research"));
		info.productionIcon = new GUIContent("", Art("production"));
		info.economyPopulationIcon = new GUIContent("", Art("economyPopulation"));
		info.sciencePopulationIcon = new GUIContent("", Art("sciencePopulation"));
		info.workerPopulationIcon = new GUIContent("", Art("workerPopulation"));
		infoPrefab = Engine.MakePrefab(info.gameObject);

		// Health 50, costing 50 money, 20 production and no research; once placed it pays 20 money
		// each build phase and adds 2 worker population.
		BuildingObj small = MakeBuilding("Cottage", DesignEnums.BuildingSize.small, 50, 50, 20, 0);
		BuildingBuffs cottageBuffs = small.gameObject.AddComponent<BuildingBuffs>();
		cottageBuffs.flatMoneyBonus = 20;
		cottageBuffs.flatWorkerPopulationBonus = 2;
		cottage = Engine.MakePrefab(small.gameObject);

		// Made before the Cannon, whose upgrade field points at it, and kept out of the purchase
		// list.
		BuildingObj upgrade = MakeBuilding("Big Cannon", DesignEnums.BuildingSize.medium, 150, 120, 60, 0);
		upgrade.showInPurchaseList = false;
		upgrade.workerRequirement = 2;
		bigCannon = Engine.MakePrefab(upgrade.gameObject);

		// The cannonball and the aim handle stay in the scene until they become prefabs where they
		// are handed to the Gun and to ManualAim.
		Projectile ball = Make("Cannonball").AddComponent<Projectile>();
		ball.velocity = 10.0f;
		ball.life = 1.0f;
		AimGUI aim = Make("AimHandle").AddComponent<AimGUI>();
		aim.handleTexture = Art("aimHandle");

		BuildingObj medium = MakeBuilding("Cannon", DesignEnums.BuildingSize.medium, 100, 100, 50, 0);
		medium.workerRequirement = 2;
		medium.upgrade = upgrade;
		Gun gun = medium.gameObject.AddComponent<Gun>();
		gun.projectilePrefab = (Projectile)Engine.MakePrefab(ball.gameObject).GetComponent<Projectile>();
		gun.poolSize = 5;
		// The muzzle is a child of the Cannon, so MakePrefab below takes it along, and Instantiate
		// points each copy's muzzleLocation at the copied muzzle, not at this one.
		gun.muzzleLocation = Make("Muzzle", medium.transform).transform;
		gun.muzzleLocation.position = new Vector3(0.0f, 1.5f, 0.0f);
		// ControlledFire goes on before Ability, because Ability's readiness and firing both read
		// the ControlledFire on the same object.
		ControlledFire fire = medium.gameObject.AddComponent<ControlledFire>();
		fire.enableBurstFire = true;
		fire.burstSize = 3;
		fire.rate = 0.2f;
		medium.ability = medium.gameObject.AddComponent<Ability>();
		medium.ability.abilityGUIContent = new GUIContent("", Art("cannonAbility"));
		medium.gameObject.AddComponent<ManualAim>().aimGUIPrefab = (AimGUI)Engine.MakePrefab(aim.gameObject).GetComponent<AimGUI>();
		cannon = Engine.MakePrefab(medium.gameObject);

		// 300 health, 300 money, 100 production and 100 research; it yields 30 research each build
		// phase and 3 economy population.
		BuildingObj large = MakeBuilding("Castle", DesignEnums.BuildingSize.large, 300, 300, 100, 100);
		BuildingBuffs castleBuffs = large.gameObject.AddComponent<BuildingBuffs>();
		castleBuffs.flatResearchBonus = 30;
		castleBuffs.flatEconomyPopulationBonus = 3;
		castle = Engine.MakePrefab(large.gameObject);

		// The battle root is tagged Manager so that broadcasts reach a copy of it in the scene;
		// its camera child becomes a prefab along with it.
		GameObject battle = Make("Battle", null, "Manager");
		battle.AddComponent<AudioLowPassFilter>();
		BattleManager battleManager = battle.AddComponent<BattleManager>();
		battleManager.damageNumberPrefab = (DamageNumber)Engine.MakePrefab(Make("DamageNumber")).AddComponent<DamageNumber>();
		battle.AddComponent<BattleGUI>().skin = skin;
		GameObject battleCamera = Make("BattleCamera", battle.transform);
		battleManager.battleCamera = battleCamera.AddComponent<BattleCamera>();
		battleCamera.AddComponent<Animation>();
		battlePrefab = Engine.MakePrefab(battle);
	}

	/// <summary>
	/// The map's left edge is put at world x -12, and y picks its row, with the small map highest.
	/// </summary>
	static BuildingMap MakeMap(string name, Transform sweden, DesignEnums.BuildingSize size, int width, float y)
	{
		BuildingMap map = Make(name, sweden).AddComponent<BuildingMap>();
		map.mapSize = size;
		map.width = width;
		map.cursor = cursorPrefab;
		map.transform.position = new Vector3(-12.0f, y, 0.0f);
		return map;
	}

	/// <summary>The "build" level. On the 1280 x 720 screen the small map's slots lie at y 432 to 468 from
	/// x 208, 36 px each; the medium map's at y 324 to 396 from x 208, 72 px each; the large map's at
	/// y 144 to 288 from x 208, 144 px each.</summary>
	static void MakeBuildLevel()
	{
		GameObject camera = Make("Main Camera", null, "MainCamera");
		camera.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
		// At z -10 with size 10 on 1280 x 720 the camera shows 35.56 by 20 units, so one unit is
		// 36 px: x -12 gives (-12 / 35.56 + 0.5) * 1280 = 208 px, and the small map's y 2 gives (2
		// / 20 + 0.5) * 720 = 432 px.
		camera.AddComponent<Camera>().orthographicSize = 10.0f;
		camera.AddComponent<PlayCamera>().interpolationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));

		// Tagged Sweden because GameStateManager finds it by that tag to send OnStartBuildPhase to
		// everything under it.
		Sweden sweden = Make("Sweden", null, "Sweden").AddComponent<Sweden>();
		sweden.smallBuildingMap = MakeMap("SmallBuildingMap", sweden.transform, DesignEnums.BuildingSize.small, 24, 2.0f);
		sweden.mediumBuildingMap = MakeMap("MediumBuildingMap", sweden.transform, DesignEnums.BuildingSize.medium, 12, -1.0f);
		sweden.largeBuildingMap = MakeMap("LargeBuildingMap", sweden.transform, DesignEnums.BuildingSize.large, 6, -6.0f);
		sweden.smallBuildingParent = Make("SmallBuildings", sweden.transform).transform;
		sweden.mediumBuildingParent = Make("MediumBuildings", sweden.transform).transform;
		sweden.largeBuildingParent = Make("LargeBuildings", sweden.transform).transform;

		GameObject managerObject = Make("BuildingManager", null, "Manager");
		managerObject.AddComponent<AudioSource>();
		BuildingManager manager = managerObject.AddComponent<BuildingManager>();
		manager.sweden = sweden;
		manager.buildings = new List<GameObject> { cottage, cannon, bigCannon, castle };
		manager.buildingInfoGUIPrefab = infoPrefab.GetComponent<BuildingInfoGUI>();
		manager.moneyIcon = Art("money");
		manager.researchIcon = Art("research");
		manager.productionIcon = Art("production");
		manager.economyPopulationIcon = Art("economyPopulation");
		manager.sciencePopulationIcon = Art("sciencePopulation");
		manager.workerPopulationIcon = Art("workerPopulation");
		manager.buildSound = Clip("buildSound");
		manager.upgradeSound = Clip("upgradeSound");
		managerObject.AddComponent<BuildGUI>();

		// Stage 1 shows the first message and stage 3 the last; steps past the third raise the
		// stage but show nothing.
		Make("Tutorial", null, "Tutorial").AddComponent<BuildTutorial>().messages = new List<string>
		{
			"Welcome to Sweden! Buy a building above and drop it on its row.",
			"The enemy is coming. Build more to defend Sweden.",
			"JAAA! Sweden grows. Press Battle! when you are ready."
		};
		// Made last, so its OnPlay comes once the level's other objects have started, and that
		// starts the build phase.
		Make("Play").AddComponent<Play>();
	}
}
