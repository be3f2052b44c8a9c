/*
 * Drives the menu scene through text commands run by TestHost. Tests assert on the widget dump
 * that "show" prints and on the lines the SDK and Application stubs write to the console. Most
 * tests start a fresh scene with an empty save directory and set LocalDB fields directly when they
 * need a precondition. They then check both the rendered widgets and the saved values. The last
 * test instead launches the sample program twice as a child process sharing one home directory, to
 * show that saved data survives a restart.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// 第 1-12 项：菜单场景，经示例程序的命令
public class MenuTests
{
	// 执行命令，返回打印的行（RiseSdk、Application）和命令的输出
	static string Run(params string[] cmds) { return TestHost.Run(cmds); }

	static string Show() { return Run("show"); }

	[Fact]
	public void MainMenuOpensCarSelectionHelpRankMoreAndRate()
	{
		TestHost.Start();
		Assert.Contains("MainMenu/play", Show());
		Assert.Contains("SelectCarDlg/playBtn", Run("click play", "show"));
		// Once car selection is open, the main menu's buttons no longer appear in the dump.
		Assert.DoesNotContain("MainMenu/play", Show());
		// The leading back closes car selection before help is opened. The later steps use the
		// same pattern.
		Assert.Contains("HelpDlg/backBtn", Run("back", "click help", "show"));
		Assert.Contains("RankDlg/backBtn", Run("back", "click rank", "show"));
		Assert.Contains("RiseSdk: ShowMore", Run("back", "click more"));
		string s = Run("click rate", "show");
		Assert.Contains("RateDlg/confirmBtn", s);
		Assert.DoesNotContain("button UIRoot/Camera/Anchor/MainUI/MainMenu/play", s);   // 对话框下的按钮不响应
	}

	[Fact]
	public void HelpReturnsToTheMainMenuByItsButtonAndByBack()
	{
		TestHost.Start();
		string s = Run("click help", "click backBtn", "show");
		Assert.Contains("MainMenu/play", s);
		Assert.DoesNotContain("HelpDlg", s);
		s = Run("click help", "back", "show");
		Assert.Contains("MainMenu/play", s);
		Assert.DoesNotContain("HelpDlg", s);
	}

	[Fact]
	public void RankListShowsSavedScoresBestFirstAndHidesEmptyRows()
	{
		TestHost.Start();
		LocalDB.addScore("Bo", 50);
		LocalDB.addScore("Al", 80);
		string s = Run("click rank", "show");
		// Rows are sorted by score, highest first: Al (80) comes before Bo (50). With only two
		// scores saved, Row2 is not shown at all.
		Assert.Contains("Row0/idx = \"1\"", s);
		Assert.Contains("Row0/namefield = \"Al\"", s);
		Assert.Contains("Row0/score = \"80\"", s);
		Assert.Contains("Row1/idx = \"2\"", s);
		Assert.Contains("Row1/namefield = \"Bo\"", s);
		Assert.DoesNotContain("Row2", s);
		Assert.Contains("MainMenu/play", Run("click backBtn", "show"));
	}

	[Fact]
	public void RankListKeepsTheTenBestAndPutsATieAfterTheOlderScore()
	{
		TestHost.Start();
		// Scores 10 to 100 fill all ten slots, with P10 (100) first.
		for (int i = 1; i <= 10; i++) LocalDB.addScore("P" + i, i * 10);
		LocalDB.addScore("Low", 5);          // 不进榜
		LocalDB.addScore("Tie", 50);         // 同分排在旧的之后，最低的 10 分被挤掉
		Assert.Equal(10, LocalDB.rankList.Count);
		Assert.Equal("P10", LocalDB.rankList[0].name);
		// Traced order after Tie: P10 100, P9 90, P8 80, P7 70, P6 60, P5 50, Tie 50, P4 40, P3
		// 30, P2 20. P1 (10) drops off and Low (5) never gets in.
		Assert.Equal("P5", LocalDB.rankList[5].name);
		Assert.Equal("Tie", LocalDB.rankList[6].name);
		Assert.Equal("P2", LocalDB.rankList[9].name);
		string s = Run("click rank", "show");
		Assert.Contains("Row9/namefield = \"P2\"", s);
		Assert.DoesNotContain("\"Low\"", s);
	}

	[Fact]
	public void CarSelectionBrowsesTheFourCarsAndSelectsOnlyUnlockedOnes()
	{
		TestHost.Start();
		string s = Run("click play", "wait 0.5", "show");
		Assert.Contains("carName = \"Roadster\"", s);
		Assert.Contains("price = \"$0\"", s);
		// Roadster is free, so there is no lock mask or buy button, and it shows rank B with life
		// 1.
		Assert.Contains("infoPanel/rankB ", s);
		Assert.Contains("infoPanel/life1 ", s);
		Assert.DoesNotContain("/lockMask ", s);
		Assert.DoesNotContain("/buyBtn", s);
		s = Run("click RightBtn", "wait 0.5", "show");
		Assert.Contains("carName = \"Muscle\"", s);
		Assert.Contains("price = \"$300\"", s);
		Assert.Contains("speedBar width=200 fill=0.2 ", s);   // 80/400
		Assert.Contains("accBar width=200 fill=0.33 ", s);    // 10/30
		Assert.Contains("handleBar width=200 fill=0.5 ", s);  // 2.5/5
		Assert.Contains("infoPanel/life2 ", s);
		Assert.DoesNotContain("infoPanel/life1 ", s);
		Assert.Contains("/lockMask ", s);
		Assert.Contains("/buyBtn", s);
		s = Run("click LeftBtn", "click LeftBtn", "show");    // 从第一辆往左绕到最后一辆
		Assert.Contains("carName = \"Super\"", s);
		Assert.Contains("infoPanel/rankS ", s);
		Assert.Contains("infoPanel/life4 ", s);
		Assert.Equal(0, LocalDB.selectCar);                    // 锁着的车不被选中
	}

	[Fact]
	public void BuyingUnlocksWithEnoughGoldElseOpensNotEnoughGold()
	{
		TestHost.Start();
		// 400 gold buys the $300 Muscle, leaving 100. The bought car also becomes the selected
		// one.
		LocalDB.gold = 400;
		string s = Run("click play", "click RightBtn", "click buyBtn", "show");
		Assert.Contains("SelectCarDlg/gold = \"100\"", s);
		Assert.DoesNotContain("/lockMask ", s);
		Assert.Equal(3, LocalDB.unlockCar);
		Assert.Equal(1, LocalDB.selectCar);
		s = Run("click RightBtn", "click playBtn", "show");   // 锁着的车点 play：钱不够
		Assert.Contains("NotEnoughGoldDlg/cancelBtn", s);
		Assert.DoesNotContain("button UIRoot/Camera/Anchor/MainUI/SelectCarDlg/playBtn", s);
		// The level stays Menu, so pressing play on a locked car never starts the game.
		Assert.Equal("Menu", Application.loadedLevelName);
		s = Run("click cancelBtn", "wait 0.5", "show");
		Assert.DoesNotContain("NotEnoughGoldDlg", s);
		Assert.Contains("button UIRoot/Camera/Anchor/MainUI/SelectCarDlg/playBtn", s);
		// Cancelling the dialog spends nothing and relocks nothing.
		Assert.Equal(100, LocalDB.gold);
		Assert.Equal(3, LocalDB.unlockCar);
	}

	[Fact]
	public void FreeCoinsComeFromTheRewardedVideoAndAreSaved()
	{
		TestHost.Start();
		// Each FreeBtn press plays a rewarded video and adds 100 gold.
		string s = Run("click play", "click FreeBtn", "show");
		Assert.Contains("RiseSdk: ShowRewardAd", s);
		Assert.Contains("RiseSdk: Toast You have got $100.", s);
		Assert.Contains("SelectCarDlg/gold = \"100\"", s);
		// With 100 gold, buying the third car opens NotEnoughGoldDlg. Its confirm plays another
		// rewarded video, which brings gold to 200 and closes the dialog.
		s = Run("click RightBtn", "click RightBtn", "click buyBtn", "click confirmBtn", "wait 0.5", "show");
		Assert.Contains("RiseSdk: ShowRewardAd", s);
		Assert.Contains("SelectCarDlg/gold = \"200\"", s);
		Assert.DoesNotContain("NotEnoughGoldDlg", s);
		Assert.Equal(200, PlayerPrefs.GetInt("gold"));
	}

	[Fact]
	public void SoundButtonsMuteAndUnmuteAndAreRemembered()
	{
		TestHost.Start();
		Assert.Contains("SoundBtn/SoundOff", Run("click SoundOn", "show"));
		Assert.Contains("audio click mute", Run("click help", "show"));
		Assert.True(LocalDB.soundOff);
		// Restarting without a fresh save keeps the same directory, so LocalDB.Init reloads the
		// mute setting.
		TestHost.Start("Menu", false);
		string s = Run("click play", "show");
		Assert.Contains("audio click mute", s);
		s = Run("back", "click SoundOff", "click rank", "show");
		Assert.Contains("audio click", s);
		Assert.DoesNotContain("mute", s);
		Assert.False(LocalDB.soundOff);
	}

	[Fact]
	public void BackReturnsFromEachScreenAndAsksToQuitOnTheMainMenu()
	{
		TestHost.Start();
		// Back from each of these screens returns to the main menu. One more back on the main menu
		// calls the SDK exit hook and opens QuitDlg.
		foreach (string screen in new[] { "help", "rank", "play" })
			Assert.Contains("MainMenu/play", Run("click " + screen, "back", "show"));
		string s = Run("back", "show");
		Assert.Contains("RiseSdk: OnExit", s);
		Assert.Contains("QuitDlg/exitBtn", s);
	}

	[Fact]
	public void QuitDialogExitsVotesShowsMoreOrCloses()
	{
		TestHost.Start();
		string s = Run("back", "click cancelBtn", "wait 0.5", "show");
		Assert.DoesNotContain("QuitDlg", s);
		Assert.Contains("button UIRoot/Camera/Anchor/MainUI/MainMenu/play", s);
		s = Run("back", "click confirmBtn", "wait 0.5", "show");
		Assert.Contains("Application.OpenURL: " + RiseSdkConf.voteUrl, s);
		Assert.DoesNotContain("QuitDlg", s);
		s = Run("back", "click moreBtn");
		Assert.Contains("RiseSdk: ShowMore", s);
		// The more button leaves the host running. Only exitBtn calls Application.Quit and stops
		// it.
		Assert.True(Host.Running);
		s = Run("click exitBtn");
		Assert.Contains("Application.Quit", s);
		Assert.False(Host.Running);
	}

	[Fact]
	public void RateDialogOpensTheVotePageOrCloses()
	{
		TestHost.Start();
		Assert.Contains("Application.OpenURL: " + RiseSdkConf.voteUrl, Run("click rate", "click confirmBtn"));
		string s = Run("click cancelBtn", "wait 0.5", "show");
		Assert.DoesNotContain("RateDlg", s);
		Assert.Contains("button UIRoot/Camera/Anchor/MainUI/MainMenu/rate", s);
	}

	[Fact]
	public void PlaySavesTheCarAndShowsLoadingUntilTheGameIsUp()
	{
		TestHost.Start();
		// This is the same unlockCar value that buying the second car produced above, so that car
		// can be played without buying it.
		LocalDB.unlockCar = 3;
		string s = Run("click play", "click RightBtn", "click playBtn", "show");
		// Loading starts at 0% and rises 30% for each 0.03 of waiting; after the third wait the
		// Game scene is loaded.
		Assert.Contains("Loading/Num = \"0%\"", s);
		Assert.Equal(1, PlayerPrefs.GetInt("selectCar"));
		Assert.Contains("Loading/Num = \"30%\"", Run("wait 0.03", "show"));
		Assert.Contains("Loading/Num = \"60%\"", Run("wait 0.03", "show"));
		Assert.Contains("scene Game", Run("wait 0.03", "show"));
	}

	// 真的跑两次示例程序：第一次买车、被拒、关声音、比赛、提交名字；第二次都还在
	static string Program(string home, string input)
	{
		// Runs the assembly that contains Commands under dotnet, passing it one extra argument.
		ProcessStartInfo p = new ProcessStartInfo("dotnet", "\"" + typeof(Commands).Assembly.Location + "\" 5");
		// HOME and XDG_DATA_HOME both point into the given directory, so anything saved under them
		// by the two runs lands there.
		p.Environment["HOME"] = home;
		p.Environment["XDG_DATA_HOME"] = Path.Combine(home, ".local", "share");
		p.WorkingDirectory = home;
		p.RedirectStandardInput = p.RedirectStandardOutput = true;
		using (Process proc = Process.Start(p))
		{
			// Semicolons become newlines and a final quit ends the program. Input is closed before
			// reading so the child sees end of input.
			proc.StandardInput.Write(input.Replace(";", "\n") + "\nquit\n");
			proc.StandardInput.Close();
			// All output is read before WaitForExit so a full output pipe cannot block the child.
			string o = proc.StandardOutput.ReadToEnd();
			proc.WaitForExit();
			return o;
		}
	}

	[Fact]
	public void SavedDataLastsFromOneRunToTheNext()
	{
		// A unique home per run keeps this test's saves apart from other runs.
		string home = Path.Combine(Path.GetTempPath(), "RoadRacerTest", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
		// Three free videos give 300 gold, all of it spent on Muscle. The next car's buy then
		// fails with NotEnoughGoldDlg. After cancelling, the script plays a race and submits the
		// name Ann.
		string s = Program(home, "click SoundOn;click play;click FreeBtn;click FreeBtn;click FreeBtn;click RightBtn;click buyBtn;"
			+ "click RightBtn;click buyBtn;show;click cancelBtn;wait 0.5;click LeftBtn;click LeftBtn;click playBtn;wait 2;tap;wait 4;"
			+ "key D 4;wait 3;show;click Submit;wait 1;type EnterName Ann;click Yes;wait 1");
		Assert.Contains("NotEnoughGoldDlg/confirmBtn", s);
		string gold = Regex.Match(s, "HighScore/Gold = \"(\\d+)\"").Groups[1].Value;   // 这一局捡的金币
		Assert.NotEqual("", gold);
		s = Program(home, "click rank;show;back;click play;click RightBtn;show");
		Assert.Contains("Row0/namefield = \"Ann\"", s);
		Assert.Contains("audio click mute", s);
		Assert.Contains("carName = \"Muscle\"", s);
		Assert.DoesNotContain("/lockMask ", s);              // 买下的车还是解锁的
		Assert.Contains("SelectCarDlg/gold = \"" + gold + "\"", s);   // 300 买车花光，剩下这一局的
	}
}
