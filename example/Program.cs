/*
 * Drives the game from standard input: an optional integer argument seeds UnityEngine.Random, Menu
 * starts with one frame, and then each line, cut at any #, goes to Commands.Run, with non-empty
 * replies printed.
 */
using System;
using UnityEngine;

// Unity 播放器的部分：建场景，从菜单开始，逐行执行标准输入的命令
public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
		Scenes.Register();
		Host.Start("Menu");
		Host.Frame();
		string line;
		while (Host.Running && (line = Console.ReadLine()) != null)
		{
			int c = line.IndexOf('#');
			if (c >= 0) line = line.Substring(0, c);
			line = line.Trim();
			if (line.Length == 0) continue;
			if (line == "quit") break;
			string r;
			try { r = Commands.Run(line); }
			catch (FormatException e) { r = e.Message; }
			if (r.Length > 0) Console.WriteLine(r);
		}
	}
}
