using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh game world for each test: an empty player loop and a temporary save folder.</summary>
public static class World
{
	public static string SaveFolder;

	/// <summary>A new save folder, then the game started on it.</summary>
	public static void Fresh()
	{
		SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
		Restart();
	}

	/// <summary>Empties the world, then builds the first scene as the start program does and runs its
	/// first frame; the save folder stays.</summary>
	public static void Restart()
	{
		PlayerLoop.Reset();
		Debug.unityLogger.logEnabled = System.Environment.GetEnvironmentVariable("UNITY_LOG") == "1";
		FirstScene.Build();
		PlayerLoop.Step();
	}

	public static void MoveStoryTo(int eventNumber, int subEvent)
	{
		EventStage stage;
		stage.eventStageNumber = eventNumber;
		stage.subEventStageNumber = subEvent;
		SharedStorage.Instance.setCurrentEvent(stage);
	}

	/// <summary>The text of the label at that path.</summary>
	public static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	/// <summary>Runs a start program command line, returning what it printed.</summary>
	public static string Do(string line)
	{
		var output = new StringWriter();
		Command.Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), output);
		return output.ToString();
	}
}
