// Test helper: a fresh launch of the game through the scene that start/ builds, driven by the player's commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class Game
{
	readonly StringWriter output = new StringWriter ();
	public readonly string dir = Directory.CreateTempSubdirectory ("game").FullName;
	public string prefs_file => Path.Combine (dir, "PlayerPrefs.json");
	public string boards_file => Path.Combine (dir, "ScoreBoards.json");

	/// <summary>Launches with the PlayerPrefs and score boards that a user wrote (JSON), or none.</summary>
	public Game (string prefs = null, string boards = null)
	{
		// Each launch begins from a new process's state: every static of the game and the stand-ins is cleared.
		foreach (Type t in typeof (Game_Manager).Assembly.GetTypes ().Concat (typeof (GameObject).Assembly.GetTypes ()))
			foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsInitOnly && !f.IsLiteral && !t.ContainsGenericParameters)
					f.SetValue (null, f.FieldType.IsValueType ? Activator.CreateInstance (f.FieldType) : null);
		if (prefs != null) File.WriteAllText (prefs_file, prefs);
		if (boards != null) File.WriteAllText (boards_file, boards);
		Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", prefs_file);
		Environment.SetEnvironmentVariable ("SCOREBOARDS_FILE", boards_file);
		Console.SetOut (output);
		Scene.Build ();
	}

	/// <summary>Runs the commands and returns what the game printed meanwhile.</summary>
	public string Do (params string[] commands)
	{
		int from = output.GetStringBuilder ().Length;
		foreach (string c in commands) Program.Run (c);
		string said = output.ToString ().Substring (from);
		Assert.DoesNotContain ("Exception", said);
		return said;
	}

	/// <summary>The PlayerPrefs file that a first launch saves, with the given values changed.</summary>
	public static string Prefs (params (string key, object value)[] changes)
	{
		var g = new Game ();
		foreach (var (key, value) in changes) {
			if (value is int i) PlayerPrefs.SetInt (key, i);
			else if (value is float f) PlayerPrefs.SetFloat (key, f);
			else PlayerPrefs.SetString (key, (string)value);
		}
		PlayerPrefs.Save ();
		return File.ReadAllText (g.prefs_file);
	}

	public Game_Manager gm => GameObject.Find ("Main Camera").GetComponent<Game_Manager> ();
	public Menu menu => GameObject.Find ("Main Camera").GetComponent<Menu> ();
	public Level_Manager lm => GameObject.Find ("Level_Manager").GetComponent<Level_Manager> ();
	public bool Active (string name) => GameObject.Find (name) != null;

	/// <summary>From launch to the first wave of the stage: splash, play, the stage, the transition.</summary>
	public string Start_Round (string stage = "lvl_1")
	{
		string said = Do ("wait 8", "tap play", "wait 1.5");
		if (Active ("column_1")) said += Do ("tap column_1", "wait 1");
		return said + Do ("tap " + stage, "wait 8");
	}

	public element Matcher_At (int column) => gm.swapers [column].GetComponent<swaper> ()._element.GetComponent<Matcher> ().entity;

	/// <summary>Drags matchers between columns until each visible element of the wave has its matcher below it.</summary>
	public string Match ()
	{
		string said = "";
		Elemental[] wave = Game_Manager.mover.elem_s;
		for (int i = 0; i < 4; i++) {
			if (!wave [i].is_visible || Matcher_At (i) == wave [i].entity) continue;
			int j = Enumerable.Range (0, 4).First (k => Matcher_At (k) == wave [i].entity);
			said += Do ("drag col_" + (i + 1) + " col_" + (j + 1), "wait 0.3");
		}
		return said;
	}
}
