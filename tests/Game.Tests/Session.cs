using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Drives the Player as a user does, with a fresh save folder: a scene, then typed commands. Gives back
// what the Player printed.
public sealed class Session : IDisposable
{
	readonly StringWriter m_output = new StringWriter();
	readonly TextWriter m_console = Console.Out;
	readonly List<string> m_files = new List<string>();

	public Session()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
		TGAds.SharedTGAds().m_apps.Clear();
		SeldeZo.SharedSeldeZo().m_apps.Clear();
		Console.SetOut(m_output);
	}

	public string Start(string scene)
	{
		int from = m_output.GetStringBuilder().Length;
		Program.Start(scene);
		return m_output.ToString().Substring(from);
	}

	public string Run(params string[] commands)
	{
		int from = m_output.GetStringBuilder().Length;
		foreach (string command in commands)
		{
			Program.Run(command);
		}
		return m_output.ToString().Substring(from);
	}

	// What show prints for the newest active object of that name, or null.
	public string Show(string name)
	{
		return Run("show").Split('\n').LastOrDefault(line => line.StartsWith("  " + name + " ["))?.Trim();
	}

	public static T Find<T>(string name) where T : Component
	{
		return Engine.Live().FindLast(g => g.name == name).GetComponent<T>();
	}

	public static string Saved()
	{
		return File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
	}

	// A file under the program's Resources folder, removed again at the end.
	public void WriteResource(string path, string text)
	{
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
		File.WriteAllText(file, text);
		m_files.Add(file);
	}

	public void Dispose()
	{
		Console.SetOut(m_console);
		m_files.ForEach(File.Delete);
		if (Directory.Exists(Application.persistentDataPath))
		{
			Directory.Delete(Application.persistentDataPath, true);
		}
	}
}
