// Enemies, screens, effects and the parts no level holds.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static G;
using Object = UnityEngine.Object;

public class ScreenTests
{
	static Camera MakeCamera()
	{
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>().orthographicSize = 10.0f;
		return camera.GetComponent<Camera>();
	}

	/// <summary>
	/// Weights 3 and 1 give a total of 4, so entry 0 holds 3/4 = 75 percent, while index 2 is past
	/// the end and reads as 0 instead of failing; an empty table yields null.
	/// </summary>
	[Fact]
	public void EnemyTablePicksByWeight()
	{
		Clean();
		EnemyTable table = Make<EnemyTable>();
		Assert.Null(table.InstantiateNextEnemy());
		table.AddEntry(Engine.MakePrefab(new GameObject("A")), 3);
		table.AddEntry(Engine.MakePrefab(new GameObject("B")), 1);
		Assert.Equal(4, table.GetTotalWeight());
		Assert.Equal(75f, table.GetWeightPercent(0));
		Assert.Equal(0f, table.GetWeightPercent(2));
		// With seed 1 and 40 draws, A is expected about 30 times; the 21 to 39 range leaves room
		// for random spread while still ruling out an even or reversed split.
		Random.seed = 1;
		for (int i = 0; i < 40; i++)
			table.InstantiateNextEnemy();
		int a = Engine.Objects.FindAll(go => go.name == "A(Clone)").Count;
		Assert.InRange(a, 21, 39);
		// Zeroing A's weight leaves B as the only pick, so the next draw must be B; removing index
		// 5 must be ignored, and removing index 1 then leaves only the zero-weight A, a total of 0
		// and a null draw.
		table.SetEntryWeight(0, 0);
		Assert.Equal(1, table.GetTotalWeight());
		Assert.Equal("B(Clone)", table.InstantiateNextEnemy().name);
		table.RemoveEntry(5);
		table.RemoveEntry(1);
		Assert.Equal(0, table.GetTotalWeight());
		Assert.Null(table.InstantiateNextEnemy());
	}

	/// <summary>
	/// Three nodes at (0,0), (5,0) and (5,5), with a linear time curve over 1 second, give the
	/// expected middle of the flight at node 1.
	/// </summary>
	[Fact]
	public void FlightPathFliesThroughItsNodesAndGoes()
	{
		Clean();
		FlightPath path = Make<FlightPath>("Enemy");
		path.time = 1.0f;
		path.timeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		Recorder recorder = path.gameObject.AddComponent<Recorder>();
		foreach (Vector3 point in new[] { Vector3.zero, new Vector3(5, 0, 0), new Vector3(5, 5, 0) })
		{
			FlightPathNode node = new GameObject("Node").AddComponent<FlightPathNode>();
			node.transform.parent = path.transform;
			node.transform.position = point;
			path.nodes.Add(node);
		}
		// A snapToSpawnPoint node must be moved onto the spawn transform when OnSpawnedEnemy
		// arrives, so node 0 jumps from the origin to (-3,0,0).
		path.nodes[0].pointType = FlightPathNode.PointType.snapToSpawnPoint;
		Transform spawn = new GameObject("Spawn").transform;
		spawn.position = new Vector3(-3, 0, 0);
		Frames(1);
		path.SendMessage("OnSpawnedEnemy", spawn, SendMessageOptions.RequireReceiver);
		AssertNear(spawn.position, path.nodes[0].transform.position);
		// The last node is expected to be unparented on spawn, so it stays put in the world while
		// the path object moves.
		Assert.Null(path.nodes[2].transform.parent);
		Frames(25);
		AssertNear(new Vector3(5, 0, 0), path.transform.position);
		Frames(26);
		// After the full run the path sends PathComplete once, rests on the last node, and both
		// the path and its nodes are destroyed, so Unity's null check turns them false.
		Assert.Equal(new List<string> { "PathComplete" }, recorder.got);
		AssertNear(new Vector3(5, 5, 0), path.transform.position);
		Assert.False(path);
		Assert.False(path.nodes[1]);
	}

	/// <summary>
	/// Adding Kamikaze alone must bring a Health and a Rigidbody with it.
	/// </summary>
	[Fact]
	public void KamikazeBringsHealthAndARigidbody()
	{
		Clean();
		Kamikaze kamikaze = Make<Kamikaze>();
		Assert.NotNull(kamikaze.GetComponent<Health>());
		Assert.NotNull(kamikaze.rigidbody);
	}

	/// <summary>
	/// The box uses a 0.1 delay, so after 4 frames it must not be drawn or heard yet, and after 3
	/// more it shows its text and plays its opening sound.
	/// </summary>
	[Fact]
	public void MessageBoxAppearsAfterItsDelayAndCallsBackWhenClosed()
	{
		Open();
		Recorder target = Make<Recorder>("Target");
		GUIManager.instance.audio.Stop();
		MessageBox.Show("Hello", "Read me", "Done", target.gameObject, 0.1f);
		Frames(4);
		Transform box = Named("New Game Object").transform;
		AssertNear(Vector3.zero, box.position);
		Assert.DoesNotContain(Gui, line => line.Contains("ModalBlocker") || line.Contains("JAAAA!"));
		Assert.False(GUIManager.instance.audio.isPlaying);
		Frames(3);
		Assert.Contains("Label: Read me (MessageText)", Gui);
		// The box is expected to start sliding in from the top and settle at (390,130) after the
		// remaining frames.
		Assert.InRange(box.position.y, 150, 160);
		Assert.True(GUIManager.instance.audio.isPlaying);
		Assert.Equal("showMessageBoxSound", GUIManager.instance.audio.clip.name);
		Frames(26);
		AssertNear(new Vector3(390, 130, 0), box.position);
		// While the box is up, a click on the battle button must leave the game in the build
		// state.
		Click("Battle!");
		Assert.Equal(GameStateManager.State.build, GameStateManager.instance.state);
		Click("JAAAA!");
		// The callback is delayed for a few frames after the close click, so nothing has arrived
		// after 4 frames and "Done" arrives after 2 more.
		Frames(4);
		Assert.Empty(target.got);
		Frames(2);
		Assert.Equal(new List<string> { "Done" }, target.got);
		Assert.False(box);

		// Two boxes shown back to back: the first click must close the later one, so the later
		// receiver gets its first message while the target keeps the one from the first part, and
		// only the second click reaches the target.
		Recorder later = Make<Recorder>("Later");
		MessageBox.Show("Earlier", "text", "Done", target.gameObject, 0.0f);
		MessageBox.Show("Later", "text", "Done", later.gameObject, 0.0f);
		Frames(2);
		Click("JAAAA!");
		Frames(7);
		Assert.Equal(new[] { 1, 1 }, new[] { target.got.Count, later.got.Count });
		Click("JAAAA!");
		Frames(6);
		Assert.Equal(2, target.got.Count);

		// Each of the eight Show overloads must draw its header; only the four given a picture
		// draw a MessageImage box.
		GUIContent picture = new GUIContent("", Game.Art("map"));
		MessageBox.Show("1", "text");
		MessageBox.Show("2", "text", 0.0f);
		MessageBox.Show("3", "text", "Done", target.gameObject);
		MessageBox.Show("4", "text", "Done", target.gameObject, 0.0f);
		MessageBox.Show("5", picture);
		MessageBox.Show("6", picture, 0.0f);
		MessageBox.Show("7", picture, "Done", target.gameObject);
		MessageBox.Show("8", picture, "Done", target.gameObject, 0.0f);
		Frames(2);
		for (int form = 1; form <= 8; form++)
			Assert.Contains("Label: " + form + " (LargeHeader)", Gui);
		Assert.Equal(4, Gui.FindAll(line => line == "Box: map (MessageImage)").Count);
	}

	/// <summary>
	/// A critical hit of 12 is drawn with the critical style and the " JAA!!" suffix, and after 75
	/// frames it has moved from y 200 to y 180.
	/// </summary>
	[Fact]
	public void DamageNumberDriftsDownFadesAndGoes()
	{
		Clean();
		DamageNumber number = Make<DamageNumber>();
		number.criticalDamageStyle.name = "Critical";
		number.weakDamageStyle.name = "Weak";
		Frames(1);
		number.Show(12, DesignEnums.DamageSeverity.critical, new Vector3(100, 200, 0));
		Frames(1);
		Assert.Equal(new List<string> { "Label: 12 JAA!! (Critical)" }, Gui);
		Frames(75);
		Assert.Equal(180, number.transform.position.y, 3);
		// 12 more frames must finish the fade and destroy the number.
		Frames(12);
		Assert.False(number);

		number = Make<DamageNumber>();
		number.weakDamageStyle.name = "Weak";
		// A weak hit shows the bare number in the weak style.
		number.Show(5, DesignEnums.DamageSeverity.weak, Vector3.zero);
		Frames(1);
		Assert.Equal(new List<string> { "Label: 5 (Weak)" }, Gui);
	}

	/// <summary>
	/// FadeOutMusic(2) must be half done after 50 frames and still playing, then silent and stopped
	/// once it passes its end; FadeInMusic(1) reaches half volume in half as many frames.
	/// </summary>
	[Fact]
	public void MusicFadesOverItsTimeAndIsSilentWhenOff()
	{
		Open();
		MusicManager music = MusicManager.instance;
		AudioSource source = music.audio;
		music.FadeOutMusic(2);
		Frames(50);
		Assert.Equal(0.5f, source.volume, 1);
		Assert.True(source.isPlaying);
		Frames(52);
		Assert.Equal(0f, source.volume);
		Assert.False(source.isPlaying);
		music.FadeInMusic(1);
		Frames(25);
		Assert.Equal(0.5f, source.volume, 1);
		Assert.True(source.isPlaying);

		// With music disabled, neither a fade-in nor the battle phase message may start playback,
		// and the clip must be left on the build music.
		source.Stop();
		music.enableMusic = false;
		music.FadeInMusic(0);
		music.SendMessage("OnStartBattlePhase", SendMessageOptions.RequireReceiver);
		Assert.False(source.isPlaying);
		Assert.Equal("buildMusic", source.clip.name);
	}

	[Fact]
	public void PlayCameraEasesToThePose()
	{
		Open();
		PlayCamera play = Camera.main.GetComponent<PlayCamera>();
		// A 90 degree turn about the view axis makes the camera's right axis point up; halfway
		// through, the camera is expected at x 5 with size 7.5 on its way to 5.
		play.MoveToPosition(new Vector3(10, 0, -10), Quaternion.AngleAxis(90, Vector3.forward), 5.0f);
		Frames(25);
		AssertNear(new Vector3(5, 0, -10), play.transform.position);
		Assert.Equal(7.5f, Camera.main.orthographicSize, 2);
		Frames(26);
		AssertNear(new Vector3(10, 0, -10), play.transform.position);
		AssertNear(Vector3.up, play.transform.right);
		Assert.Equal(5.0f, Camera.main.orthographicSize);
		// Leaving out the size must keep the size of 5 set by the earlier move.
		play.MoveToPosition(Vector3.zero, Quaternion.identity);
		Frames(51);
		AssertNear(Vector3.zero, play.transform.position);
		Assert.Equal(5.0f, Camera.main.orthographicSize);
	}

	[Fact]
	public void CloudsDriftLeftAndGoPastTheirDistance()
	{
		Clean();
		// The emitter sits at x 10 with height 2 and distance 1; all three cloud sizes share one
		// prefab, so any spawned cloud is the same clone.
		CloudEmitter emitter = Make<CloudEmitter>();
		emitter.transform.position = new Vector3(10, 0, 0);
		emitter.height = 2.0f;
		emitter.distance = 1.0f;
		Cloud cloud = Make<Cloud>("Cloud");
		cloud.gameObject.AddComponent<Rigidbody>();
		emitter.smallCloud = emitter.mediumCloud = emitter.largeCloud = (Cloud)Engine.MakePrefab(cloud.gameObject).GetComponent<Cloud>();
		Frames(2);
		GameObject made = Named("Cloud(Clone)");
		// Spawned clouds must start within plus or minus the height and drift left at a speed
		// between 1 and 2.
		Assert.InRange(made.transform.position.y, -2.0f, 2.0f);
		Assert.InRange(made.rigidbody.velocity.x, -2.0f, -1.0f);
		Assert.True(made.transform.position.x < 10);
		// After 60 frames the cloud must have passed its distance and been destroyed, with no
		// other clone left.
		Frames(60);
		Assert.False(made);
		Assert.Null(Named("Cloud(Clone)"));
	}

	[Fact]
	public void MovingBackgroundScrollsAndRecyclesASlice()
	{
		Clean();
		MovingBackground background = Make<MovingBackground>();
		background.numSlices = 4;
		background.speed = 15.0f;
		background.slicePrefabs = new[] { Engine.MakePrefab(new GameObject("Slice")) };
		Frames(1);
		List<GameObject> slices = Engine.Objects.FindAll(go => go.name == "Slice(Clone)");
		// The four slices start one unit apart, each 0.3 to the left of a whole number, in
		// creation order.
		Assert.Equal(new[] { -0.3f, -1.3f, -2.3f, -3.3f }, slices.ConvertAll(s => (float)System.Math.Round(s.transform.position.x, 2)));
		Frames(5);
		slices = Engine.Objects.FindAll(go => go.name == "Slice(Clone)");
		List<float> xs = slices.ConvertAll(s => (float)System.Math.Round(s.transform.position.x, 2));
		// The positions are sorted before comparing because a recycled slice need not keep its
		// place in the object list; the set must have moved left by 0.5.
		xs.Sort();
		Assert.Equal(new[] { -3.8f, -2.8f, -1.8f, -0.8f }, xs);
	}

	[Fact]
	public void RavenFacesItsTargetAndCircles()
	{
		Clean();
		CirclingRaven raven = Make<CirclingRaven>();
		raven.gameObject.AddComponent<Animation>();
		raven.lookTarget = new GameObject("Target").transform;
		// A target straight above the raven must turn its right axis to point up.
		raven.lookTarget.position = new Vector3(0, 5, 0);
		Frames(1);
		AssertNear(Vector3.up, raven.transform.right);
		raven.StartCircling();
		Assert.True(raven.animation.IsPlaying("RavenCircle"));
	}

	[Fact]
	public void BuildingVisibilitySwitchesTheRenderer()
	{
		Clean();
		BuildingVisibility visibility = Make<BuildingVisibility>();
		visibility.gameObject.AddComponent<Renderer>();
		// OnHide and OnShow only switch the renderer's enabled flag.
		visibility.SendMessage("OnHide", SendMessageOptions.RequireReceiver);
		Assert.False(visibility.renderer.enabled);
		visibility.SendMessage("OnShow", SendMessageOptions.RequireReceiver);
		Assert.True(visibility.renderer.enabled);
	}

	[Fact]
	public void BuffedFloatAddsFlatThenPercentAndExpiresTemporaryBuffs()
	{
		Clean();
		GameObject a = new GameObject("a"), b = new GameObject("b");
		DesignTypes.BuffedFloat value = new DesignTypes.BuffedFloat(10);
		value.AddBuff(2, 0.25f, a);
		value.AddBuff(0, 0.25f, a);
		Assert.Equal(18f, value.buffedValue);
		value.AddBuff(1, 0, b);
		value.RemoveBuffs(a);
		Assert.Equal(11f, value.buffedValue);
		// A temporary +100 percent must still hold after two updates, 11 × 2 = 22, and must be
		// gone after the third.
		value.AddTemporaryBuff(0, 1, 0.05f);
		value.UpdateTemporaryBuffs();
		value.UpdateTemporaryBuffs();
		Assert.Equal(22f, value.buffedValue);
		value.UpdateTemporaryBuffs();
		Assert.Equal(11f, value.buffedValue);
	}

	static Map MakeMap(int width, int height)
	{
		Map map = Make<Map>();
		map.width = width;
		map.height = height;
		Engine.MakePrefab(map.gameObject);
		return (Map)Object.Instantiate(map);
	}

	[Fact]
	public void MapFindsTilesInRangeAndUnderTheMouse()
	{
		Clean();
		MakeCamera();
		// Tiles are one unit each, so tile (2,1) of a map placed at (1,1) has its center at (1 + 2
		// + 0.5, 1 + 1 + 0.5) = (3.5, 2.5); indices at or past the width, or below zero, give
		// null.
		Map map = MakeMap(4, 3);
		map.transform.position = new Vector3(1, 1, 0);
		Assert.NotNull(map.GetTile(3, 2));
		Assert.Null(map.GetTile(4, 0));
		Assert.Null(map.GetTile(0, -1));
		AssertNear(new Vector3(3.5f, 2.5f, 0), map.GetWorldSpaceCenter(2, 1));
		Mouse(Camera.main.WorldToScreenPoint(new Vector3(3.5f, 2.5f, 0)));
		Assert.Same(map.GetTile(2, 1), map.GetTileUnderMouse());
		Mouse(Vector3.zero);
		Assert.False(map.IsMouseOverTiles());
	}

	[Fact]
	public void BuildingMapKeepsItsSlotsAndCursors()
	{
		Clean();
		MakeCamera();
		BuildingMap map = Make<BuildingMap>();
		map.width = 12;
		map.cursor = Engine.MakePrefab(new GameObject("Cursor"));
		map.cursor.AddComponent<Renderer>();
		// Large buildings are expected to take four times the small size: 4 × 0.99712 = 3.98848.
		Assert.Equal(0.99712f, map.GetSize());
		map.mapSize = DesignEnums.BuildingSize.large;
		Assert.Equal(3.98848f, map.GetSize());
		map.mapSize = DesignEnums.BuildingSize.medium;
		BuildingObj building = Make<BuildingObj>();
		building.mapPosition = 12;
		// With width 12 the valid slots are 0 to 11, so 12 is out of range; placing into a filled
		// slot and reading slot -1 must each log an error.
		Assert.Contains("Error: building map position out of range", Logged(() => map.AddBuilding(building)));
		building.mapPosition = 3;
		map.AddBuilding(building);
		Assert.Contains("Error: building already placed at map location", Logged(() => map.AddBuilding(building)));
		Assert.Same(building, map.GetBuildingAtPosition(3));
		Assert.Contains("Error: invalid building position", Logged(() => Assert.Null(map.GetBuildingAtPosition(-1))));
		Mouse(Slot(map, 3));
		Assert.True(map.IsMouseOverMap());
		Assert.Equal(3, map.GetPositionOverMap());
		Assert.Same(building, map.GetBuildingUnderMouse());
		map.RemoveBuilding(3);
		Assert.Null(map.GetBuildingAtPosition(3));

		// Snapping to slot 2 puts the object at the slot's center, 2.5 sizes along, on the map's
		// bottom edge; the cursor for slot 3 sits at 3.5 sizes along and half a size up.
		map.SnapToMapBottom(building.transform, 2);
		AssertNear(map.transform.TransformPoint(2.5f * map.GetSize(), 0, 0), building.transform.position);
		map.ShowCursor();
		Frames(1);
		GameObject cursor = Named("Cursor(Clone)");
		AssertNear(map.transform.TransformPoint(3.5f * map.GetSize(), 0.5f * map.GetSize(), 0), cursor.transform.position);
		Assert.True(cursor.renderer.enabled);
		// Moving the mouse off the map must hide the cursor, and once disabled ShowCursor must not
		// create one.
		Mouse(Vector3.zero);
		Assert.False(cursor.renderer.enabled);
		map.DisableCursor();
		map.ShowCursor();
		Frames(1);
		Assert.Null(Named("Cursor(Clone)"));
	}

	[Fact]
	public void BuildingTableInstantiatesByNameOrEntry()
	{
		Clean();
		BuildingTable table = Make<BuildingTable>();
		table.GetEntryList().Add(new BuildingTable.Entry { name = "Hut", prefab = Engine.MakePrefab(new GameObject("Hut")) });
		// An entry with no prefab, and a null entry, must each log an error and return null.
		table.GetEntryList().Add(new BuildingTable.Entry { name = "Broken" });
		Frames(1);
		Assert.Equal("Hut(Clone)", table.InstantiateBuilding("Hut").name);
		Assert.Contains("Error: Invalid building prefab", Logged(() => Assert.Null(table.InstantiateBuilding("Broken"))));
		Assert.Contains("Error: Invalid building table entry", Logged(() => Assert.Null(table.InstantiateBuilding((BuildingTable.Entry)null))));
	}

	static int Drawn(string kind)
	{
		return Engine.DrawGizmos().FindAll(line => line.StartsWith(kind)).Count;
	}

	[Fact]
	public void EditorGuidesDrawGridsBoxesPathsAndMuzzles()
	{
		// A 2 by 1 grid draws 5 lines, one for each of its 3 column edges and 2 row edges, and one
		// icon per tile.
		Clean();
		MakeMap(2, 1).showGrid = true;
		Assert.Equal(5, Drawn("Line"));
		Assert.Equal(2, Drawn("Icon"));
		Engine.Reset();
		BuildingMap buildingMap = Make<BuildingMap>();
		buildingMap.width = 3;
		buildingMap.showGrid = true;
		Assert.Equal(6, Drawn("Line"));
		Engine.Reset();
		Make<CloudEmitter>();
		Assert.Equal(1, Drawn("WireCube"));
		Engine.Reset();
		FlightPath path = Make<FlightPath>();
		path.nodes.Add(Make<FlightPathNode>());
		path.nodes.Add(Make<FlightPathNode>());
		Assert.Equal(20, Drawn("Line"));
		Engine.Reset();
		MultiGun gun = Make<MultiGun>();
		gun.muzzleLocation = new GameObject("Muzzle").transform;
		gun.muzzleLocationList = new[] { gun.muzzleLocation, new GameObject("Other").transform };
		Assert.Equal(3, Drawn("Line"));
	}
}
