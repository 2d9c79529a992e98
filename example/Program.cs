// Starts the game: the logo scene first, then one command a line from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Game.Begin("playerprefs.txt");
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null)
			Game.Command(line);
	}
}
