/*
 * Resets the static state the game keeps between scenes, optionally points the save path at a new
 * temporary directory, then starts a scene and runs text commands while capturing console output.
 * Parallel execution is disabled for the whole assembly because every test shares these statics
 * and Console.Out.
 */
using System;
using System.IO;
using System.Reflection;
using IceEngine.Patterns;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// 测试用：清掉上一个测试留下的静态状态，在临时存档目录里重新开一个场景，执行命令
public static class TestHost
{
	const BindingFlags PrivateStatic = BindingFlags.NonPublic | BindingFlags.Static;

	public static void Start(string scene = "Menu", bool freshSave = true)
	{
		// Passing false keeps the previous directory, which is how a restart with existing saved
		// data is simulated.
		if (freshSave)
		{
			string dir = Path.Combine(Path.GetTempPath(), "RoadRacerTest", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Application.persistentDataPath = dir;
		}
		Host.Reset();
		BaseUI.ClearShowList();
		Facade.Instance.RemoveMediator(0);
		Facade.Instance.RemoveMediator(GameMediator.NAME);
		Car.ClearActiveCars();
		// Private static flags are reset by reflection so the main menu and DelayInvoke behave as
		// on first use.
		typeof(MainMenu).GetField("firstEnter", PrivateStatic).SetValue(null, true);
		typeof(DelayInvoke).GetField("hasInit", PrivateStatic).SetValue(null, false);
		Global.m_gamePause = false;
		Global.isShowMagnet = false;
		Global.isShowGod = false;
		LocalDB.Init();
		Scenes.Register();
		Host.Start(scene);
		Host.Frame();
	}

	// 逐行执行命令，返回其间打印的行（RiseSdk、Application）和各命令的输出（空输出略去）
	public static string Run(params string[] lines)
	{
		TextWriter old = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		string all = "";
		try
		{
			foreach (string line in lines)
			{
				string r = Commands.Run(line);
				if (r.Length > 0) all += r + "\n";
			}
		}
		finally { Console.SetOut(old); }
		// Console lines come first, then the command outputs in order.
		return printed + all;
	}
}
