// Opens the game as example/ does, or a clean engine, and plays it as a player would.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Records, in order, each message name it receives, so the tests can check counts and the last
/// one.
/// </summary>
public class Recorder : MonoBehaviour
{
	public List<string> got = new List<string>();
	void OnFadeIn() { got.Add("OnFadeIn"); }
	void OnFadeOut() { got.Add("OnFadeOut"); }
	void OnFire() { got.Add("OnFire"); }
	void PathComplete() { got.Add("PathComplete"); }
	void Done() { got.Add("Done"); }
}

public static class G
{
	/// <summary>
	/// The save folder of the current test, set by Open.
	/// </summary>
	public static string folder;

	/// <summary>The game as example/ opens it, with the tutorial's first message closed.</summary>
	public static void Open(bool closeMessage = true)
	{
		// A new GUID folder for each Open keeps each test's save file apart from the others.
		folder = Path.Combine(Path.GetTempPath(), "sweden-tests-" + Guid.NewGuid());
		Directory.CreateDirectory(folder);
		Game.Open(folder);
		if (closeMessage)
		{
			// Closing the first tutorial message and running 10 frames lets the tests start from
			// the plain build screen.
			Click("JAAAA!");
			Frames(10);
		}
	}

	/// <summary>A clean engine with no level, for the parts that no level holds.</summary>
	public static void Clean()
	{
		Engine.Reset();
	}

	public static PersistenceManager.PersistentData Data { get { return PersistenceManager.instance.persistentData; } }
	public static Sweden Country { get { return BuildingManager.instance.sweden; } }
	public static List<string> Gui { get { return Engine.GUILines; } }

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			Engine.RunFrame();
	}

	public static void Click(string label)
	{
		// Click fails the test when no button has that label, then runs a frame so the game
		// handles the click.
		Assert.True(Engine.Click(label), "no button " + label);
		Engine.RunFrame();
	}

	public static void Mouse(Vector3 screen)
	{
		Engine.MoveMouse(screen.x, screen.y);
		Engine.RunFrame();
	}

	/// <summary>
	/// Each input helper runs one frame so the game sees the change.
	/// </summary>
	public static void Press(int button) { Engine.Press(button); Engine.RunFrame(); }
	public static void Release(int button) { Engine.Release(button); Engine.RunFrame(); }

	/// <summary>The screen point at the middle of a map's slot.</summary>
	public static Vector3 Slot(BuildingMap map, int slot)
	{
		// A slot's middle lies (slot + 0.5) widths along the map's local x and half a width up,
		// turned into a screen point. Slot 2 with size 1 gives local (2.5, 0.5).
		return Camera.main.WorldToScreenPoint(map.transform.TransformPoint((slot + 0.5f) * map.GetSize(), map.GetSize() * 0.5f, 0.0f));
	}

	public static void Battle()
	{
		Click("Battle!");
		Frames(1);
	}

	public static BuildingObj Place(string name, BuildingMap map, int slot)
	{
		Click(name);
		Mouse(Slot(map, slot));
		Release(0);
		return map.GetBuildingAtPosition(slot);
	}

	public static void Select(BuildingMap map, int slot)
	{
		Mouse(Slot(map, slot));
		Press(0);
		Release(0);
	}

	public static void AssertNear(Vector3 expected, Vector3 actual)
	{
		// A squared distance under 1e-4 means the vectors are within 0.01 units.
		Assert.True(Vector3.SqrMagnitude(expected - actual) < 1e-4f, "expected " + expected + ", got " + actual);
	}

	public static T Make<T>(string name = "Thing") where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	public static GameObject Named(string name)
	{
		return Engine.Objects.Find(go => go.name == name);
	}

	public static string Logged(Action action)
	{
		StringWriter writer = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(writer);
		// Console output is restored even when the action throws.
		try { action(); } finally { Console.SetOut(old); }
		return writer.ToString();
	}
}
