// The host's frame loop: builds the scene, runs frames at 60 a second and reads the player's commands, one a line,
// from standard input (tap NAME, drag FROM TO, wait SECONDS, show). At the end of input PlayerPrefs are saved.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const float frame = 1f / 60f;

	public static void Main ()
	{
		Scene.Build ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			Run (line);
		}
		PlayerPrefs.Save ();
	}

	public static void Run (string line)
	{
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) {
			return;
		}
		switch (w [0]) {
		case "tap":
			Tap (w [1]);
			break;
		case "drag":
			Drag (w [1], w [2]);
			break;
		case "wait":
			Frames ((int)Math.Round (float.Parse (w [1], CultureInfo.InvariantCulture) * 60));
			break;
		case "show":
			Show ();
			break;
		default:
			Console.WriteLine ("unknown command: " + line);
			break;
		}
	}

	static void Frames (int n)
	{
		for (int i = 0; i < n; i++) {
			Engine.Frame (frame);
		}
	}

	static GameObject Find (string name)
	{
		GameObject go = GameObject.Find (name);
		if (go == null) {
			Console.WriteLine ("no active object " + name);
		}
		return go;
	}

	/// <summary>Only what the screen shows can be touched.</summary>
	static bool On_Screen (GameObject go, Vector3 at)
	{
		Vector3 p = Camera.main.WorldToScreenPoint (at);
		if (p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height) {
			return true;
		}
		Console.WriteLine (go.name + " is off the screen");
		return false;
	}

	static void Touch (Vector3 world, bool down)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint (world);
		Input.Touch (down);
		Frames (1);
	}

	/// <summary>Presses and releases on the object: at its collider's centre, or through a UI button's onClick.</summary>
	static void Tap (string name)
	{
		GameObject go = Find (name);
		if (go == null) {
			return;
		}
		Button b = go.GetComponent<Button> ();
		Collider2D c = go.GetComponent<Collider2D> ();
		if (b == null && c == null) {
			Console.WriteLine (name + " has nothing to tap");
			return;
		}
		Vector3 at = b != null ? go.transform.position : c.bounds.center;
		if (!On_Screen (go, at)) {
			return;
		}
		if (b != null) {
			b.onClick.Invoke ();
			Frames (1);
			return;
		}
		Touch (at, true);
		Touch (at, false);
	}

	static void Drag (string from, string to)
	{
		GameObject a = Find (from), b = Find (to);
		if (a == null || b == null) {
			return;
		}
		Vector3 start = a.GetComponent<Collider2D> ().bounds.center, end = b.GetComponent<Collider2D> ().bounds.center;
		if (!On_Screen (a, start) || !On_Screen (b, end)) {
			return;
		}
		Touch (start, true);
		for (int i = 1; i <= 6; i++) {
			Touch (Vector3.Lerp (start, end, i / 6f), true);
		}
		Touch (end, false);
	}

	/// <summary>Prints the active texts, the GUI labels, then each column's matcher and the falling wave, left to right.</summary>
	static void Show ()
	{
		Game_Manager gm = GameObject.Find ("Main Camera").GetComponent<Game_Manager> ();
		// Game_Manager.Start places the matchers on the first frame.
		if (gm.swapers [0].GetComponent<swaper> ()._element == null) {
			Console.WriteLine ("nothing is shown before the first frame");
			return;
		}
		foreach (GameObject go in Engine.Scene.Where (o => o.activeInHierarchy)) {
			if (go.GetComponent<Text> () != null) {
				Console.WriteLine (go.name + ": " + go.GetComponent<Text> ().text);
			}
			if (go.GetComponent<TextMesh> () != null) {
				Console.WriteLine (go.name + ": " + go.GetComponent<TextMesh> ().text);
			}
		}
		foreach (string label in Engine.Labels) {
			Console.WriteLine ("GUI: " + label);
		}
		Console.WriteLine ("matchers: " + string.Join (" ", gm.swapers.Select (s => s.GetComponent<swaper> ()._element.GetComponent<Matcher> ().entity)));
		if (Game_Manager.mover != null) {
			Console.WriteLine ("wave: " + string.Join (" ", Game_Manager.mover.elem_s.Select (e => e.is_visible ? e.entity.ToString () : "-")));
		}
	}
}
