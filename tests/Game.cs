// Test helper: a fresh host on its own data folder, the scene loaded as the player loads it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	public readonly Host Host;
	public readonly string Data;

	public Game(string scene = "Splash", string data = null, string device = null)
	{
		Data = data ?? Path.Combine(Path.GetTempPath(), "chavo-" + Guid.NewGuid().ToString("N"));
		Host = new Host(Data, device);
		Host.Load(scene);
	}

	public string Run(params string[] commands)
	{
		return string.Join("\n", commands.Select(Host.Execute).Where(a => a.Length > 0));
	}

	public string Show() { return Host.Show(); }

	public void Dispose()
	{
		Assert.Empty(Engine.errors);
	}
}
