// The start program: builds the first scene, then runs the player loop and reads typed commands
// on standard input, one a line, that drive the device:
//   wait SECONDS      run the game for that many seconds
//   click PATH        tap a GameObject, e.g. UI Root/GameLogo/SaveSlotA
//   drag PATH DX DY   drag a GameObject by a screen delta
//   key KEYCODE       press a key for a frame, e.g. key Escape
//   show              print the scene, then the active objects under the UI root with their
//                     label texts
//   quit              end (so does the end of input)
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		FirstScene.Build();
		PlayerLoop.Step();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			if (!Command.Run(words, Console.Out)) break;
		}
		return 0;
	}
}

/// <summary>The typed commands, for the start program and for tests that drive it.</summary>
public static class Command
{
	/// <summary>Runs one command; false at quit.</summary>
	public static bool Run(string[] words, System.IO.TextWriter output)
	{
		string rest = string.Join(" ", words, 1, words.Length - 1);
		switch (words[0])
		{
			case "quit":
				return false;
			case "wait":
				PlayerLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "click":
				GameObject target = Find(rest, output);
				if (target == null) break;
				Input.device.Click(target, Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(target.transform.position) : Vector2.zero);
				Settle();
				break;
			case "drag":
				GameObject dragged = Find(string.Join(" ", words, 1, words.Length - 3), output);
				if (dragged == null) break;
				Input.device.Drag(dragged, new Vector2(float.Parse(words[words.Length - 2], CultureInfo.InvariantCulture), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture)));
				Settle();
				break;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(rest, true, out key)) { output.WriteLine("unknown key " + rest); break; }
				Input.device.PressKey(key);
				Settle();
				break;
			case "show":
				output.WriteLine("scene " + Application.loadedLevelName);
				GameObject root = GameObject.Find("UI Root");
				if (root != null) Show(root.transform, "UI Root", output);
				break;
			default:
				output.WriteLine("unknown command " + words[0] + " (wait, click, drag, key, show, quit)");
				break;
		}
		return true;
	}

	/// <summary>The active object at that path, or null after saying there is none.</summary>
	static GameObject Find(string path, System.IO.TextWriter output)
	{
		GameObject found = GameObject.Find(path);
		if (found == null) output.WriteLine("no active object at " + path);
		return found;
	}

	/// <summary>Runs frames until the device's queued input is delivered.</summary>
	static void Settle()
	{
		for (int i = 0; i < 100 && Input.device.anyPending; i++) PlayerLoop.Step();
		PlayerLoop.Run(PlayerLoop.frameTime * 3);
	}

	/// <summary>Each visible widget or live button: a label's text, a texture's name, its alpha
	/// when faded, and "(hidden)" when scaled to nothing.</summary>
	static void Show(Transform t, string path, System.IO.TextWriter output)
	{
		foreach (Transform child in t)
		{
			if (!child.gameObject.activeSelf) continue;
			string childPath = path + "/" + child.name;
			UIWidget widget = child.GetComponent<UIWidget>();
			Collider collider = child.GetComponent<Collider>();
			bool visible = widget != null && widget.enabled;
			if (visible || (collider != null && collider.enabled))
			{
				string line = childPath;
				if (visible && widget is UILabel) line += ": " + ((UILabel)widget).text.Replace("\n", " / ");
				if (visible && widget is UITexture && ((UITexture)widget).mainTexture != null) line += " [" + ((UITexture)widget).mainTexture.name + "]";
				if (visible && widget.alpha < 0.995f) line += " (alpha " + widget.alpha.ToString("0.00", CultureInfo.InvariantCulture) + ")";
				if (child.lossyScale.x == 0) line += " (hidden)";
				output.WriteLine(line);
			}
			Show(child, childPath, output);
		}
	}
}
