// The start: reads typed commands from standard input, one a line, runs the frames they ask for and prints
// what the screen shows after each. Commands: a key name (up, down, left, right, ok, back, menu, escape,
// lshift, rshift) held for one frame and released; hold KEY N; tap X Y [N] (1200x720 layout, touched N frames);
// wait N; quit.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		GameHost host = new GameHost();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) continue;
			try
			{
				if (a[0] == "quit") break;
				else if (a[0] == "wait") host.Wait(int.Parse(a[1]));
				else if (a[0] == "hold") host.Hold(a[1], int.Parse(a[2]));
				else if (a[0] == "tap") host.Tap(float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture), a.Length > 3 ? int.Parse(a[3]) : 2);
				else if (Array.IndexOf(GameHost.Keys, a[0]) >= 0) host.Press(a[0]);
				else { Console.WriteLine("unknown command: " + line); continue; }
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("bad command: " + line);
				continue;
			}
			Console.WriteLine("> " + line);
			Console.Write(host.Show());
		}
		return 0;
	}
}
