using System;
using UnityEngine;

/// <summary>
/// Unity's part: loads the Game scene, runs frames for the typed commands and prints the screen.
/// PlayerPrefs live in a file (--prefs FILE, default PlayerPrefs.txt), saved when the input ends.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		int prefs = Array.IndexOf(args, "--prefs");
		Host.UsePrefsFile(prefs >= 0 ? args[prefs + 1] : "PlayerPrefs.txt");
		Scenes.Register();
		Commands.Load("Game");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Commands.Run(line, Console.Out);
		}
		PlayerPrefs.Save();
	}
}
