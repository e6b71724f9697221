// Build phase.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static G;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the build phase with clicks and mouse moves as a player would, and reads the results from
/// the GUI lines, the saved data and the maps.
/// </summary>
public class BuildTests
{
	static BuildingManager Manager { get { return BuildingManager.instance; } }

	[Fact]
	public void BuildGUIOffersThePurchaseListGrayWhereItCantBeBuilt()
	{
		Open();
		// At the start only the cottage is green, while the cannon and castle are gray. Clicking
		// the gray cannon does not start placing.
		Assert.Equal(new[] { "Button: Cottage CottageIcon (GreenButton)", "Button: Cannon CannonIcon (GrayButton)", "Button: Castle CastleIcon (GrayButton)", "Button: Battle! (RedButton)" }, Gui);
		Click("Cannon");
		Assert.False(Manager.GetIsPlacingBuilding());

		Place("Cottage", Country.smallBuildingMap, 0);
		Select(Country.smallBuildingMap, 0);
		// A selected cottage offers Info and Repair but no Upgrade. Opening Info hides the Battle
		// button.
		Assert.Equal(new[] { "Button: Info (GreenButton)", "Button: Repair (GreenButton)" }, Gui.FindAll(line => line.StartsWith("Button: Info") || line.StartsWith("Button: Upgrade") || line.StartsWith("Button: Repair")));
		Click("Info");
		Frames(1);
		Assert.DoesNotContain("Button: Battle! (RedButton)", Gui);

		// A registered building GameObject without the building component makes
		// GetAvailableBuildings log an error.
		Manager.buildings.Add(new GameObject("no building"));
		Assert.Contains("Error: Invalid building", Logged(() => Manager.GetAvailableBuildings(DesignEnums.BuildingSize.small)));
	}

	[Fact]
	public void BuildingNeedsEachResourceAndEachPopulation()
	{
		Open();
		BuildingObj cannon = Game.cannon.GetComponent<BuildingObj>();
		// Money equal to the cost is enough, but production one short is not.
		Data.money = cannon.moneyCost;
		Assert.True(Manager.CanAffordBuilding(cannon));
		Data.production = cannon.productionCost - 1;
		Assert.False(Manager.CanAffordBuilding(cannon));
		Data.production = 200;
		// Population is checked apart from resources. There is none until the cottage adds 2
		// workers, and CanBuildBuilding needs both.
		Assert.False(Manager.HasPopulationForBuilding(cannon));
		Assert.False(Manager.CanBuildBuilding(cannon));
		Place("Cottage", Country.smallBuildingMap, 0);
		Assert.Equal(2, Country.workerPopulation);
		Assert.True(Manager.HasPopulationForBuilding(cannon));
		Data.money = 500;
		Assert.True(Manager.CanBuildBuilding(cannon));

		// With nothing selected there is no upgrade. The selected cannon can be upgraded while
		// money lasts, but not at 0.
		Assert.False(Manager.CanUpgradeSelectedBuilding());
		Place("Cannon", Country.mediumBuildingMap, 2);
		Select(Country.mediumBuildingMap, 2);
		Assert.True(Manager.CanUpgradeSelectedBuilding());
		Data.money = 0;
		Assert.False(Manager.CanUpgradeSelectedBuilding());
	}

	[Fact]
	public void PlacingFollowsTheMouseAndDropsOnAnEmptySlot()
	{
		Open();
		// Recorders on both parents catch the fade messages: taking a small building fades the
		// medium row out and the small row in.
		Recorder medium = Country.mediumBuildingParent.gameObject.AddComponent<Recorder>();
		Recorder small = Country.smallBuildingParent.gameObject.AddComponent<Recorder>();
		// Stage 2 is set so the first drop can be seen to step the tutorial to 3.
		Data.tutorialStage = 2;
		Click("Cottage");
		Mouse(Slot(Country.smallBuildingMap, 3));
		BuildingObj preview = Named("Cottage(Clone)").GetComponent<BuildingObj>();
		Assert.Equal(Country.smallBuildingMap.transform.TransformPoint(3.5f * Country.smallBuildingMap.GetSize(), 0, 0).x, preview.transform.position.x, 3);
		Assert.Same(Country.smallBuildingParent, preview.transform.parent);
		Assert.Equal("OnFadeOut", medium.got[medium.got.Count - 1]);
		Assert.Equal("OnFadeIn", small.got[small.got.Count - 1]);
		// Slot 24 lies past the map's last slot, and the preview's position is held at 23.
		Mouse(Slot(Country.smallBuildingMap, 24));
		Assert.Equal(23, preview.mapPosition);
		Mouse(Slot(Country.smallBuildingMap, 3));
		Release(0);

		// Dropping on slot 3 registers the preview there and saves its entry. It takes 50 money
		// and 20 production from 200, shows a +2 pip and plays the build sound.
		Assert.Same(preview, Country.smallBuildingMap.GetBuildingAtPosition(3));
		Assert.Equal(3, Data.buildings[0].position);
		Assert.Equal("Cottage", Data.buildings[0].buildingTableName);
		Assert.Equal(new[] { 150, 180 }, new[] { Data.money, Data.production });
		Assert.Equal("+ 2", Named("Pip(Clone)").GetComponent<Pip>().content.text);
		Assert.Equal("buildSound", Manager.audio.clip.name);
		Assert.Equal(3, Data.tutorialStage);
		Assert.False(Manager.isBuildingSelected);
		Frames(1);
		// This closes the tutorial message shown after the drop.
		Click("JAAAA!");
		Frames(6);

		// Two clicks on Cottage still leave a building in hand, and a drop on the taken slot 3 is
		// refused. A right press then cancels placing and removes the preview.
		Click("Cottage");
		Click("Cottage");
		Mouse(Slot(Country.smallBuildingMap, 3));
		Release(0);
		Assert.True(Manager.GetIsPlacingBuilding());
		Assert.Single(Data.buildings);
		Press(1);
		Assert.False(Manager.GetIsPlacingBuilding());
		Assert.Single(Engine.Objects.FindAll(go => go.name == "Cottage(Clone)"));

		// Placing a cannon adds its ability to the country's list.
		Data.production = 200;
		Data.money = 200;
		Place("Cannon", Country.mediumBuildingMap, 5);
		Assert.Single(Country.abilities);
	}

	[Fact]
	public void HoverShowsTheCursorAndReleaseSelectsOrClears()
	{
		Open();
		Place("Cottage", Country.smallBuildingMap, 0);
		Data.money = 500;
		Place("Cannon", Country.mediumBuildingMap, 1);
		// Hovering a built slot shows a cursor. Pressing and releasing there selects the building
		// and adds a second cursor and an aim handle.
		Mouse(Slot(Country.mediumBuildingMap, 1));
		Assert.NotNull(Named("Cursor(Clone)"));
		Press(0);
		Release(0);
		Assert.Equal("Cannon(Clone)", Manager.GetSelectedBuilding().name);
		Assert.Equal(2, Engine.Objects.FindAll(go => go.name == "Cursor(Clone)").Count);
		Assert.NotNull(Named("AimHandle(Clone)"));

		// Releasing over an empty slot clears the selection and removes the handle.
		Mouse(Slot(Country.mediumBuildingMap, 6));
		Release(0);
		Assert.False(Manager.isBuildingSelected);
		Assert.Null(Named("AimHandle(Clone)"));

		// While the Info panel is open, clicking another building keeps the cannon selected.
		Select(Country.mediumBuildingMap, 1);
		Click("Info");
		Select(Country.smallBuildingMap, 0);
		Assert.Equal("Cannon(Clone)", Manager.GetSelectedBuilding().name);
	}

	[Fact]
	public void InfoPanelSlidesInShowsTheBuildingAndFadesOut()
	{
		Open();
		Place("Cottage", Country.smallBuildingMap, 0);
		Select(Country.smallBuildingMap, 0);
		Mouse(new Vector3(1150, 680, 0));
		Press(0);
		Release(0);
		Click("Info");
		Transform panel = Named("BuildingInfo(Clone)").transform;
		Frames(1);
		// The panel moves in from above toward the screen center: it is between 360 and 390 after
		// one frame and at 640, 360 after 26.
		Assert.True(panel.position.y > 360 && panel.position.y < 390);
		Frames(25);
		Assert.Equal(new Vector3(640, 360, 0).ToString(), panel.position.ToString());
		Assert.Contains("Label: Cottage (MediumHeader)", Gui);
		Assert.Contains("Box: 50 money (BuildingRequirement)", Gui);
		Assert.Contains("Box: 0 workerPopulation (BuildingRequirement)", Gui);
		Assert.Contains("Box: + 20 money (Buff)", Gui);
		Assert.Contains("Box: + 2 workerPopulation (Buff)", Gui);
		// After a frame, money of 10 marks the 50 cost as unmet.
		Data.money = 10;
		Frames(1);
		Assert.Contains("Box: 50 money (BuildingRequirementNotMet)", Gui);
		// Closing fades the panel out. It still exists after 4 frames and is gone by 6, and the
		// selection GUI is no longer hidden.
		Click("JAAA!");
		Frames(4);
		Assert.True(panel);
		Frames(2);
		Assert.False(panel);
		Assert.False(Manager.hideBuildingSelectionGUI);
	}

	[Fact]
	public void UpgradeReplacesTheSelectedBuildingInItsSlot()
	{
		Open();
		Place("Cottage", Country.smallBuildingMap, 0);
		Data.money = 400;
		BuildingObj old = Place("Cannon", Country.mediumBuildingMap, 2);
		Select(Country.mediumBuildingMap, 2);
		// With 100 money the Upgrade! click leaves the old cannon in place. At 400 it puts a Big
		// Cannon in slot 2 for 120 money (400 to 280).
		Data.money = 100;
		Click("Upgrade");
		Frames(1);
		Click("Upgrade!");
		Assert.True(old);
		Data.money = 400;
		Frames(1);
		Click("Upgrade!");
		BuildingObj upgrade = Country.mediumBuildingMap.GetBuildingAtPosition(2);
		Assert.Equal("Big Cannon(Clone)", upgrade.name);
		Assert.Same(Country.mediumBuildingParent, upgrade.transform.parent);
		// The upgrade's saved entry keeps slot 2 with 150 health, and the count stays at 2, so the
		// cannon's entry is replaced rather than added to.
		Assert.Equal(new[] { 2, 150 }, new[] { Data.buildings[1].position, Data.buildings[1].health });
		Assert.Equal("Big Cannon", Data.buildings[1].buildingTableName);
		Assert.Equal(2, Data.buildings.Count);
		Assert.Equal(280, Data.money);
		Assert.Equal("+ 2", Named("Pip(Clone)").GetComponent<Pip>().content.text);
		Assert.Equal("upgradeSound", Manager.audio.clip.name);
		Assert.Same(upgrade, Manager.GetSelectedBuilding());
		// The selection moves to the upgrade, and the old cannon is gone only after the next
		// frame.
		Frames(1);
		Assert.False(old);
	}

	[Fact]
	public void RepairAddsHealthForMoney()
	{
		Open();
		BuildingObj cottage = Place("Cottage", Country.smallBuildingMap, 0);
		Select(Country.smallBuildingMap, 0);
		// One repair raises the cottage from 50 to 70 health for 30 money.
		Click("Repair");
		Assert.Equal(70, cottage.GetComponent<Health>().health);
		Assert.Equal(120, Data.money);
		Assert.Equal("upgradeSound", Manager.audio.clip.name);
	}

	[Fact]
	public void BuildPhaseBringsIncomeWithItsPips()
	{
		Open();
		Place("Cottage", Country.smallBuildingMap, 0);
		// After 120 build frames, starting to place a cottage, then going to battle and back,
		// gives one income of 20 money. Production stays at 180, and a money pip shows the gain.
		Frames(120);
		Click("Cottage");
		Battle();
		Click("To Build!");
		Frames(1);
		Assert.Equal(new[] { 170, 180 }, new[] { Data.money, Data.production });
		Pip pip = Named("Pip(Clone)").GetComponent<Pip>();
		Assert.Equal("+ 20", pip.content.text);
		Assert.Equal("money", pip.content.image.name);

		float y = pip.transform.position.y;
		// The pip sinks 20 units over 100 frames and is destroyed within 12 more.
		Frames(100);
		Assert.Equal(y - 20, pip.transform.position.y, 3);
		Frames(12);
		Assert.False(pip);
	}

	[Fact]
	public void TutorialStepsAtTheWaveOneBuildPhaseAndTheFirstPlacing()
	{
		Open();
		Battle();
		Click("To Build!");
		Frames(2);
		// The first battle raises the wave to 1 and steps the tutorial to stage 2 with its
		// message.
		Assert.Equal(1, Data.wave);
		Assert.Equal(2, Data.tutorialStage);
		Assert.Contains("Label: The enemy is coming. Build more to defend Sweden. (MessageText)", Gui);

		// With the tutorial off, StepTutorial leaves the stage unchanged.
		Data.tutorialEnabled = false;
		GameObject.FindGameObjectWithTag("Tutorial").GetComponent<BuildTutorial>().StepTutorial();
		Assert.Equal(2, Data.tutorialStage);
	}
}
