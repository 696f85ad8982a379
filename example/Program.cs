// Does the engine's part for the bar game: registers the scenes, loads "Menu", and runs the frames on
// the stand-in's host while reading the player's input from standard input, one command a line.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Runs the game without a window: registers the scenes, points the host's data path at a per-user
// folder it creates, loads "Menu", then reads commands from standard input until input ends or the
// host sets quit. Blank lines and lines starting with "#" are skipped. Follow handles each
// remaining line and returns null on success or a message, which is printed. Send and Named locate
// objects by name among the active Transforms.
Scenes.Register();
Host.dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
Directory.CreateDirectory(Host.dataPath);
Application.LoadLevel("Menu");

string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
{
	// RemoveEmptyEntries drops the empty words that repeated spaces would make, so "wait   2"
	// still gives two words.
	string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length > 0 && !words[0].StartsWith("#"))
	{
		string problem = Follow(words, line.Trim());
		if (problem != null)
		{
			Console.WriteLine("Can't follow \"" + line.Trim() + "\": " + problem);
		}
	}
}

static string Follow(string[] words, string line)
{
	float x, y;
	KeyCode key;
	switch (words[0])
	{
		case "wait":
			// InvariantCulture makes "0.5" parse the same whatever the machine's locale.
			if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)) { return "wait takes seconds"; }
			Host.Run(x);
			return null;
		case "mouse":
			if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) { return "mouse takes a pixel X Y"; }
			Host.SetMouse(x, y);
			return null;
		case "down":
		case "up":
			Host.SetMouseButton(words[0] == "down");
			return null;
		case "key":
			if (words.Length != 2 || !Enum.TryParse(words[1], out key)) { return "no such key"; }
			Host.PressKey(key);
			Host.Step();
			return null;
		case "send":
			return words.Length == 3 || words.Length == 4 ? Send(words) : "send takes OBJECT METHOD [N]";
		case "type":
			if (words.Length < 2) { return "type takes OBJECT TEXT"; }
			GameObject field = Named(words[1]);
			if (!field || !field.GetComponent<Text>()) { return "no active text field named " + words[1]; }
			// The text is everything after the object name, trimmed: "type Name Hello world" gives
			// "Hello world".
			field.GetComponent<Text>().text = line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim();
			return null;
		case "show":
			foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			{
				Console.WriteLine(text.name + ": " + text.text);
			}
			foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			{
				Console.WriteLine(text.name + ": " + text.text);
			}
			return null;
		default:
			return "unknown command";
	}
}

// What a UI button's click does: calls METHOD, with the whole number N if given, on the named object;
// SetActive N sets the object itself inactive (0) or active, as a listener on a GameObject does.
static string Send(string[] words)
{
	GameObject target = Named(words[1]);
	if (!target) { return "no active object named " + words[1]; }
	int number = 0;
	if (words.Length == 4 && !int.TryParse(words[3], out number)) { return "N must be a whole number"; }
	// SetActive with N is applied to the GameObject itself, since the search below only looks on
	// its MonoBehaviours.
	if (words[2] == "SetActive" && words.Length == 4) { target.SetActive(number != 0); return null; }
	object[] arguments = words.Length == 4 ? new object[] { number } : new object[0];
	Type[] types = words.Length == 4 ? new Type[] { typeof(int) } : Type.EmptyTypes;
	foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
	{
		// The argument types match either no parameters or one int, and the first script with such
		// a method is the one called.
		MethodInfo method = script.GetType().GetMethod(words[2], types);
		if (method != null)
		{
			// If the called method throws, the exception's inner message is returned as the
			// problem.
			try { method.Invoke(script, arguments); }
			catch (TargetInvocationException e) { return e.InnerException.Message; }
			return null;
		}
	}
	return words[1] + " has no method " + words[2] + (words.Length == 4 ? "(int)" : "()");
}

static GameObject Named(string name)
{
	// FindObjectsOfType returns only active objects, so inactive ones are never found, and with
	// duplicate names the first one listed wins.
	foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
	{
		if (t.name == name) { return t.gameObject; }
	}
	return null;
}
