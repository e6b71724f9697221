// Game flow.
using UnityEngine;
using Xunit;
using static G;
using Object = UnityEngine.Object;

/// <summary>
/// Tests moving between the splash, build, battle and game-over levels, and the music that goes
/// with each.
/// </summary>
public class FlowTests
{
	static AudioSource Music { get { return MusicManager.instance.GetComponent<AudioSource>(); } }

	[Fact]
	public void OpeningTheGameStartsTheBuildPhaseOnNewGameData()
	{
		// Open(false) leaves the welcome message up so its text can be checked. New game data
		// starts at 200 money, production and research, wave 0 and tutorial stage 1.
		Open(false);
		Assert.Equal("build", Application.loadedLevelName);
		Assert.True(Music.isPlaying);
		Assert.Equal("buildMusic", Music.clip.name);
		Assert.Equal(new[] { 200, 200, 200, 0, 1 }, new[] { Data.money, Data.production, Data.research, Data.wave, Data.tutorialStage });
		Assert.Contains("Label: Welcome to Sweden! Buy a building above and drop it on its row. (MessageText)", Gui);
		Assert.Contains("Button: Battle! (RedButton)", Gui);

		PersistenceManager first = PersistenceManager.instance;
		// Copying the object that holds PersistenceManager logs a duplicate after a frame. The
		// first instance stays, and the copy loses its MusicManager child.
		GameObject copy = (GameObject)Object.Instantiate(first.transform.parent.gameObject);
		Assert.Contains("Duplicate PersistenceManager", Logged(() => Frames(1)));
		Assert.Same(first, PersistenceManager.instance);
		Assert.Null(copy.transform.Find("MusicManager"));
	}

	[Fact]
	public void BattleEndsTheBuildPhaseAndStartsTheBattlePhase()
	{
		Open();
		Place("Cottage", Country.smallBuildingMap, 1);
		Select(Country.smallBuildingMap, 1);
		Assert.True(BuildingManager.instance.isBuildingSelected);
		Data.wave = 3;
		Battle();
		// Starting a battle clears the selection and cursor, sets the low-pass cutoff to 50000,
		// and switches to splash music at full volume.
		Assert.False(BuildingManager.instance.isBuildingSelected);
		Assert.Null(Named("Cursor(Clone)"));
		Assert.Equal(GameStateManager.State.battle, GameStateManager.instance.state);
		Assert.Equal(50000f, BattleManager.instance.GetComponent<AudioLowPassFilter>().cutoffFrequency);
		Assert.Equal("splashMusic", Music.clip.name);
		Assert.Equal(1f, Music.volume);
		Assert.Contains("Button: To Build!", Gui);
	}

	[Fact]
	public void BattleWithoutTaggedSwedenIsNotAnnounced()
	{
		Open();
		// With the country untagged, no battle music starts and a right click throws nothing, but
		// To Build still returns to the build state.
		Country.gameObject.tag = "Untagged";
		Battle();
		Frames(120);
		Assert.Equal("buildMusic", Music.clip.name);
		Assert.False(Music.isPlaying);
		Assert.DoesNotContain("Exception", Logged(() => { Press(1); Release(1); }));
		Click("To Build!");
		Frames(1);
		Assert.Equal(GameStateManager.State.build, GameStateManager.instance.state);
	}

	[Fact]
	public void ToBuildEndsTheBattleAndStartsTheNextBuildPhase()
	{
		Open();
		Battle();
		Click("To Build!");
		Frames(1);
		// Coming back destroys the BattleManager and raises the wave from 0 to 1.
		Assert.Equal(GameStateManager.State.build, GameStateManager.instance.state);
		Assert.False(BattleManager.instance);
		Assert.Equal(1, Data.wave);
		Assert.Equal("buildMusic", Music.clip.name);
		Assert.Contains("Button: Battle! (RedButton)", Gui);
	}

	[Fact]
	public void KillingAnEndBattleWhenKilledObjectPlaysTheOutro()
	{
		Open();
		Battle();
		Make<EndBattleWhenKilled>().gameObject.AddComponent<Health>().ModifyHealth(-100);
		Assert.True(BattleManager.instance.battleCamera.animation.IsPlaying("BattleCameraOutro"));
	}

	static void Lose()
	{
		// Kills a LoseWhenDestroyed object; two frames later the game-over level is loaded.
		Make<LoseWhenDestroyed>().gameObject.AddComponent<Health>().ModifyHealth(-100);
		Frames(2);
		Assert.Equal("gameover", Application.loadedLevelName);
	}

	[Fact]
	public void LosingWithoutASaveShowsNothing()
	{
		Open();
		Lose();
		Assert.Empty(Gui);
	}

	[Fact]
	public void LosingWithASaveOffersContinueAndExit()
	{
		Open();
		Place("Cottage", Country.smallBuildingMap, 4);
		PersistenceManager.instance.Save();
		Battle();
		Lose();
		// With a save, game over offers Continue, which reloads the build level with the saved
		// cottage in slot 4. It also offers Exit, which goes to the splash level and its music.
		Assert.Equal(new[] { "Label: You are dead.", "Button: Continue", "Button: Exit" }, Gui);
		Click("Continue");
		Frames(1);
		Assert.Equal("build", Application.loadedLevelName);
		Assert.Equal("Cottage(Clone)", Country.smallBuildingMap.GetBuildingAtPosition(4).name);

		Lose();
		Click("Exit");
		Frames(1);
		Assert.Equal("splash", Application.loadedLevelName);
		Assert.Equal("splashMusic", Music.clip.name);
	}

	[Fact]
	public void DoNotDestroyKeepsItsObjectThroughLevelLoads()
	{
		Clean();
		// An empty level lets the test check that only the DoNotDestroy object survives a load.
		Engine.RegisterLevel("empty", () => { });
		GameObject kept = Make<DoNotDestroy>().gameObject;
		GameObject other = new GameObject("other");
		Frames(1);
		Application.LoadLevel("empty");
		Frames(1);
		Assert.True(kept);
		Assert.False(other);
	}
}
