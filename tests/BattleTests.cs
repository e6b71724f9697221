// Save, battle and weapons.
using System.IO;
using UnityEngine;
using Xunit;
using static G;
using Object = UnityEngine.Object;

/// <summary>
/// Each test starts from Open, which loads the build level with a fresh save folder, or from Clean,
/// an empty engine for components tested alone. The timings below fit 0.02 s a frame: a ball at 5
/// units/s covers 1 unit in 10 frames.
/// </summary>
public class BattleTests
{
	[Fact]
	public void SaveAndLoadKeepTheDataInPersistentDataPath()
	{
		Open();
		PersistenceManager manager = PersistenceManager.instance;
		Assert.True(manager.HasLoadedPersistentData());
		// Open makes a new temp folder each time, so no save exists yet even though persistent
		// data has loaded.
		Assert.False(manager.HasSave());
		// The 5 is set so the next assertions can show that CreateNewData resets money to 200 and
		// writes save.swd.
		Data.money = 5;
		manager.CreateNewData();
		Assert.True(File.Exists(Path.Combine(folder, "save.swd")));
		Assert.Equal(200, Data.money);
		// The cottage costs 50, so 150 is saved. Money and buildings are changed after Save so
		// that Load must bring them back from the file.
		Place("Cottage", Country.smallBuildingMap, 2);
		manager.Save();
		Data.money = 1;
		Data.buildings.Clear();
		manager.Load();
		Assert.Equal(150, Data.money);
		Assert.Equal("Cottage", Data.buildings[0].buildingTableName);
	}

	[Fact]
	public void BuildLevelRestoresTheSavedBuildings()
	{
		Open();
		// There are three saved entries: a cottage, a name the level cannot instance (it logs a
		// warning and is skipped), and a cannon.
		Data.buildings.Add(new DesignTypes.Building { position = 2, buildingTableName = "Cottage" });
		Data.buildings.Add(new DesignTypes.Building { position = 0, buildingTableName = "Gone" });
		Data.buildings.Add(new DesignTypes.Building { position = 1, buildingTableName = "Cannon" });
		Application.LoadLevel("build");
		// The warning appears while the next frame runs, so that frame is run inside Logged.
		Assert.Contains("Warning: Unable to instance building: Gone", Logged(() => Frames(1)));
		BuildingObj cottage = Country.smallBuildingMap.GetBuildingAtPosition(2);
		// Slot 2 is centered at 2.5 slot widths along the map's local x axis. The restored object
		// holds its own saved entry, the same instance and not a copy.
		AssertNear(Country.smallBuildingMap.transform.TransformPoint(2.5f * Country.smallBuildingMap.GetSize(), 0, 0), cottage.transform.position);
		Assert.Same(Country.smallBuildingParent, cottage.transform.parent);
		Assert.Same(Data.buildings[0], cottage.persistentBuildingData);
		Assert.Same(Country.mediumBuildingMap.GetBuildingAtPosition(1).ability, Assert.Single(Country.abilities));
		Assert.Equal(220, Data.money);
	}

	[Fact]
	public void DamageIsKeptAndDeathRemovesTheBuilding()
	{
		Open();
		BuildingObj cottage = Place("Cottage", Country.smallBuildingMap, 0);
		ExplodeOnDeath explode = cottage.GetComponent<ExplodeOnDeath>();
		// ExplodeOnDeath gets a prefab and a sound here so that its death effects can be seen.
		explode.effectPrefab = Engine.MakePrefab(new GameObject("Boom"));
		explode.explosionSound = new AudioClip();
		Health health = cottage.GetComponent<Health>();
		// The cottage starts at 50 health. 10 damage leaves 40 in its saved entry, and the next 40
		// kill it, which removes the entry and spawns the effect and a one-shot audio object.
		health.ModifyHealth(-10);
		Assert.Equal(40, Data.buildings[0].health);
		health.ModifyHealth(-40);
		Assert.Empty(Data.buildings);
		Assert.NotNull(Named("Boom(Clone)"));
		Assert.True(Named("One shot audio").GetComponent<AudioSource>().isPlaying);
		// The building object is only gone after the frame ends, so the check follows Frames(1).
		Frames(1);
		Assert.False(cottage);
	}

	[Fact]
	public void RightClickOpensTheAbilityRoseInSlowMotion()
	{
		Open();
		Place("Cottage", Country.smallBuildingMap, 0);
		Place("Cannon", Country.mediumBuildingMap, 1);
		// This money and production pay for a second cannon and its upgrade.
		Data.money = Data.production = 500;
		Place("Cannon", Country.mediumBuildingMap, 3);
		Select(Country.mediumBuildingMap, 3);
		Click("Upgrade");
		Frames(1);
		Click("Upgrade!");
		Frames(7);
		Battle();
		// After 160 frames the battle is running. A right click at the screen center opens the
		// ability rose and drops time to a tenth of normal speed.
		Frames(160);
		Engine.MoveMouse(640, 360);
		Press(1);
		Release(1);
		Assert.Equal(0.1f, Time.timeScale);
		Assert.Single(Gui.FindAll(line => line == "Button: cannonAbility"));
		// Pressing left 100 pixels right of the center keeps the rose up. Clicking its
		// cannonAbility button restores full speed, and within 10 frames an active cannonball
		// exists.
		Mouse(new Vector3(740, 360, 0));
		Press(0);
		Assert.Contains("Button: cannonAbility", Gui);
		Click("cannonAbility");
		Assert.Equal(1f, Time.timeScale);
		Frames(10);
		Assert.Contains(Engine.Objects, go => go.name == "Cannonball(Clone)" && go.active);

		// A second right click closes the rose, and a left press elsewhere afterwards leaves time
		// at normal speed.
		Press(1);
		Assert.DoesNotContain("Button: cannonAbility", Gui);
		Mouse(new Vector3(100, 100, 0));
		Press(0);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AbilityIsReadyWhenTheBurstHasCooledDown()
	{
		Clean();
		ControlledFire fire = Make<ControlledFire>();
		fire.enableBurstFire = true;
		fire.burstCooldown = 1.0f;
		Ability ability = fire.gameObject.AddComponent<Ability>();
		Recorder recorder = fire.gameObject.AddComponent<Recorder>();
		// With a 1 s burst cooldown, the ability is not ready after 10 frames (0.2 s) but is after
		// 55 (1.1 s). Using it fires once and makes it unready again.
		Frames(10);
		Assert.False(ability.isReady);
		Frames(45);
		Assert.True(ability.isReady);
		ability.DoAbility();
		Frames(60);
		Assert.Single(recorder.got);
		Assert.False(ability.isReady);
	}

	[Fact]
	public void ClickToFireFiresWhileTheButtonIsHeld()
	{
		Clean();
		ControlledFire fire = Make<ControlledFire>();
		fire.rate = 0.5f;
		fire.timerOffset = 0.0f;
		fire.gameObject.AddComponent<ClickToFire>();
		Recorder recorder = fire.gameObject.AddComponent<Recorder>();
		// Presses before OnStartFiring do nothing. After it, a press fires at once, and holding
		// for 26 frames (0.52 s) at a 0.5 s rate fires a second time.
		Press(0);
		Assert.Empty(recorder.got);
		Release(0);
		fire.SendMessage("OnStartFiring", SendMessageOptions.RequireReceiver);
		Press(0);
		Assert.Single(recorder.got);
		Frames(26);
		Assert.Equal(2, recorder.got.Count);
		// Releasing stops further shots, and after OnStopFiring a held button fires nothing.
		Release(0);
		Frames(60);
		Assert.Equal(2, recorder.got.Count);
		fire.SendMessage("OnStopFiring", SendMessageOptions.RequireReceiver);
		Press(0);
		Frames(60);
		Assert.Equal(2, recorder.got.Count);
	}

	[Fact]
	public void ControlledFireSendsOnFireAtItsRateAndStopsAfterABurst()
	{
		Clean();
		ControlledFire fire = Make<ControlledFire>();
		fire.rate = 0.1f;
		fire.timerOffset = 0.0f;
		Recorder recorder = fire.gameObject.AddComponent<Recorder>();
		// At a 0.1 s rate with no timer offset, 51 frames (1.02 s) give exactly 10 OnFire
		// messages.
		fire.StartFiring();
		Frames(51);
		Assert.Equal(10, recorder.got.Count);

		fire.StopFiring();
		recorder.got.Clear();
		// With bursts of 3 and a 1 s cooldown, 40 frames fire only 3 shots and leave the burst
		// unready. Thirty frames later it is ready again but has fired no more.
		fire.enableBurstFire = true;
		fire.burstSize = 3;
		fire.burstCooldown = 1.0f;
		fire.StartFiring();
		Frames(40);
		Assert.Equal(3, recorder.got.Count);
		Assert.False(fire.burstReadyToFire);
		Frames(30);
		Assert.True(fire.burstReadyToFire);
		Assert.Equal(3, recorder.got.Count);
	}

	/// <summary>
	/// Builds a ball at 5 units/s with a 0.5 s life and explosion and trail prefabs, then makes the
	/// ball itself a prefab for the gun's pool.
	/// </summary>
	static Projectile MakeProjectile()
	{
		Projectile ball = Make<Projectile>("Ball");
		ball.velocity = 5.0f;
		ball.life = 0.5f;
		ball.explosionEffectPrefab = Engine.MakePrefab(new GameObject("Boom")).AddComponent<ParticleEmitter>();
		ball.trailEffectPrefab = Engine.MakePrefab(new GameObject("Trail")).AddComponent<ParticleEmitter>();
		Engine.MakePrefab(ball.gameObject);
		return ball;
	}

	[Fact]
	public void GunFiresPooledProjectilesThatComeBackAfterTheirLife()
	{
		Clean();
		Gun gun = Make<Gun>();
		gun.projectilePrefab = MakeProjectile();
		// A pool of one means the only ball is taken after one shot, so
		// GetFirstAvailableProjectile returns null until the ball comes back.
		gun.poolSize = 1;
		gun.muzzleLocation = new GameObject("Muzzle").transform;
		gun.muzzleLocation.position = new Vector3(1, 2, 0);
		// Turning the muzzle 90 degrees about z points its up axis along -x, the way the ball
		// travels: 10 frames move it from x 1 to x 0.
		gun.muzzleLocation.rotation = Quaternion.AngleAxis(90, Vector3.forward);
		Frames(1);
		gun.SendMessage("OnFire", SendMessageOptions.RequireReceiver);
		Projectile shot = Named("Ball(Clone)").GetComponent<Projectile>();
		Assert.True(shot.gameObject.active);
		AssertNear(new Vector3(1, 2, 0), shot.transform.position);
		Assert.Null(gun.GetFirstAvailableProjectile());
		Frames(10);
		AssertNear(new Vector3(0, 2, 0), shot.transform.position);
		// After 26 frames, past its 0.5 s life, the ball is inactive with zero velocity, has left
		// an explosion, has detached its trail, and is free in the pool again.
		Frames(16);
		Assert.False(shot.gameObject.active);
		AssertNear(Vector3.zero, shot.rigidbody.velocity);
		Assert.NotNull(Named("Boom(Clone)"));
		Assert.Null(Named("Trail(Clone)").transform.parent);
		Assert.Same(shot, gun.GetFirstAvailableProjectile());
	}

	[Fact]
	public void MultiGunFiresFromEachMuzzleInTurnSkippingAMissingOne()
	{
		Clean();
		MultiGun gun = Make<MultiGun>();
		gun.projectilePrefab = MakeProjectile();
		gun.poolSize = 3;
		Transform left = new GameObject("Left").transform, right = new GameObject("Right").transform;
		left.position = new Vector3(-1, 0, 0);
		right.position = new Vector3(1, 0, 0);
		// The null middle muzzle makes the second OnFire log a warning and fire nothing. So three
		// messages give two balls, at the left and then the right muzzle.
		gun.muzzleLocationList = new Transform[] { left, null, right };
		Frames(1);
		gun.SendMessage("OnFire", SendMessageOptions.RequireReceiver);
		Assert.Contains("Warning: Invalid muzzle location", Logged(() => gun.SendMessage("OnFire", SendMessageOptions.RequireReceiver)));
		gun.SendMessage("OnFire", SendMessageOptions.RequireReceiver);
		var fired = Engine.Objects.FindAll(go => go.name == "Ball(Clone)" && go.active);
		Assert.Equal(2, fired.Count);
		AssertNear(left.position, fired[0].transform.position);
		AssertNear(right.position, fired[1].transform.position);
	}

	[Fact]
	public void LobbedProjectileArcsSinksJittersAndTumbles()
	{
		Clean();
		LobbedProjectile lob = Make<LobbedProjectile>();
		Transform sprite = new GameObject("Sprite").transform;
		sprite.parent = lob.transform;
		lob.velocity = 2.0f;
		lob.acceleration = 0.5f;
		lob.sinkRate = 0.1f;
		lob.enableLobJitter = lob.enableTumble = true;
		lob.arcJitter = 1.0f;
		Gun gun = Make<Gun>();
		// Fire puts the jittered arc, between 1 and 2 with jitter 1, in x and the 2 units/s
		// velocity in y, and tilts the sprite 15 to 75 degrees.
		lob.Fire(gun);
		float arc = lob.rigidbody.velocity.x;
		Assert.InRange(arc, 1.0f, 2.0f);
		AssertNear(new Vector3(arc, 2, 0), lob.rigidbody.velocity);
		Assert.InRange(Vector3.Angle(Vector3.up, sprite.up), 15.0f, 75.0f);
		// One frame adds acceleration 0.5 × 0.02 = 0.01 to y and takes sinkRate 0.1 × 0.02 = 0.002
		// from x. The tumble turns the sprite 2 degrees a frame.
		Frames(1);
		AssertNear(new Vector3(arc - 0.002f, 2.01f, 0), lob.rigidbody.velocity);
		float angle = Vector3.Angle(Vector3.up, sprite.up);
		Frames(1);
		Assert.Equal(angle + 2.0f, Vector3.Angle(Vector3.up, sprite.up), 2);

		// A pooled lob starts each shot from its set arc and sink.
		lob.sinkJitter = 1.0f;
		for (int shot = 0; shot < 5; shot++)
		{
			lob.DestroyProjectile();
			lob.Fire(gun);
			arc = lob.rigidbody.velocity.x;
			Assert.InRange(arc, 1.0f, 2.0f);
			Frames(1);
			// The drop in x over one frame, divided by 0.02, gives the sink rate used. It must lie
			// between the 0.1 base and 0.1 plus the 1.0 sink jitter, with slack for rounding.
			Assert.InRange((arc - lob.rigidbody.velocity.x) / 0.02f, 0.099f, 1.101f);
		}
	}

	[Fact]
	public void MouseAimTurnsTowardTheMouseWhileFiring()
	{
		Open();
		MouseAim aim = Make<MouseAim>();
		// The mouse sits 72 pixels left of and above the screen center. Before OnStartFiring the
		// aim has not turned.
		Mouse(new Vector3(640 - 72, 360 + 72, 0));
		AssertNear(Vector3.right, aim.transform.right);
		aim.SendMessage("OnStartFiring", SendMessageOptions.RequireReceiver);
		Frames(1);
		// After one firing frame the object's -right lies along the 45-degree diagonal toward the
		// mouse. After OnStopFiring, a new mouse point no longer turns it.
		AssertNear(new Vector3(-0.7071f, 0.7071f, 0), -aim.transform.right);
		aim.SendMessage("OnStopFiring", SendMessageOptions.RequireReceiver);
		Mouse(new Vector3(640, 720, 0));
		AssertNear(new Vector3(-0.7071f, 0.7071f, 0), -aim.transform.right);
	}

	[Fact]
	public void ManualAimTurnsTheGunTowardItsDraggedHandle()
	{
		Open();
		Place("Cottage", Country.smallBuildingMap, 0);
		BuildingObj cannon = Place("Cannon", Country.mediumBuildingMap, 1);
		Select(Country.mediumBuildingMap, 1);
		Transform handle = Named("AimHandle(Clone)").transform;
		// The handle's position is scaled by 1280 and 720 to give its pixel point. Dragging it 3,
		// 3 world units up and right of the cannon turns the cannon's up axis to that diagonal.
		Mouse(new Vector3(handle.position.x * 1280, handle.position.y * 720, 0));
		Press(0);
		Mouse(Camera.main.WorldToScreenPoint(cannon.transform.position + new Vector3(3, 3, 0)));
		Frames(1);
		AssertNear(new Vector3(0.7071f, 0.7071f, 0), cannon.transform.up);
	}
}
