// The start's console: opens the game, then reads commands from standard input, one a line, and runs
// a frame after each, printing the GUI of the last frame whenever it changed.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Game.Open(Environment.CurrentDirectory);
		// Starts as null so the first pass always prints, even an empty GUI.
		string shown = null;
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// At most two parts: "click Big Cannon" gives the command click and the argument Big
			// Cannon, with its space kept.
			string[] words = line.Trim().Split(' ', 2);
			string argument = words.Length > 1 ? words[1] : "";
			int frames = 1;
			switch (words[0])
			{
				case "mouse":
					string[] xy = argument.Split(' ');
					Engine.MoveMouse(float.Parse(xy[0]), float.Parse(xy[1]));
					break;
				case "press":
					Engine.Press(int.Parse(argument));
					break;
				case "release":
					Engine.Release(int.Parse(argument));
					break;
				case "click":
					// A missing button is reported, and a frame still runs.
					if (!Engine.Click(argument))
						Console.WriteLine("No button " + argument);
					break;
				case "wait":
					frames = int.Parse(argument);
					break;
				case "objects":
					PrintObjects();
					break;
				// A blank line and an unknown command skip the frame.
				case "":
					continue;
				default:
					Console.WriteLine("Commands: mouse X Y, press B, release B, click TEXT, wait N, objects");
					continue;
			}
			for (int i = 0; i < frames; i++)
				Engine.RunFrame();
			string gui = string.Join("\n", Engine.GUILines);
			if (gui != shown)
			{
				Console.WriteLine("GUI:\n" + gui);
				shown = gui;
			}
		}
	}

	static void PrintObjects()
	{
		foreach (GameObject go in Engine.Objects)
		{
			string screen = Camera.main != null ? " screen " + Camera.main.WorldToScreenPoint(go.transform.position) : "";
			Console.WriteLine(go.name + " world " + go.transform.position + screen);
		}
	}
}
