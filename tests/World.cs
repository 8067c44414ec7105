using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh game world for each test: an empty player loop and a temporary save folder.</summary>
public static class World
{
	public static string SaveFolder;

	/// <summary>Empties the world; with the first scene, builds it as the start program does and runs
	/// its first frame.</summary>
	public static void Fresh(bool firstScene = true)
	{
		PlayerLoop.Reset();
		Debug.unityLogger.logEnabled = false;
		SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
		if (firstScene)
		{
			FirstScene.Build();
			PlayerLoop.Step();
		}
	}

	/// <summary>Runs a start program command line, returning what it printed.</summary>
	public static string Do(string line)
	{
		var output = new StringWriter();
		Command.Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), output);
		return output.ToString();
	}
}
