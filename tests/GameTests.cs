/*
 * Plays whole races through TestHost with the command strings of the example program and checks
 * game state, UI fields, LocalDB and the text that show prints. Race is the shared start: it opens
 * the menu, unlocks the cars, fixes the random seed and loads the Game scene. Put, Npcs and NpcAt
 * then stage items and traffic at set distances from the player's car, so a hit or a pass happens
 * within a few frames. Waits are counted in frames of 1/30 s, so "wait 0.1" is 3 frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

// 第 13-22 项：游戏场景，经示例程序的场景与命令
public class GameTests
{
	/// <summary>
	/// Returns the output of the commands; the tests search it with Contains, the "RiseSdk:" lines
	/// printed by the SDK stub among it.
	/// </summary>
	static string Run(params string[] cmds) { return TestHost.Run(cmds); }

	static Game G { get { return Game.Instance; } }
	static GameUI UI { get { return GameUI.Instance; } }
	static Vector3 CarPos { get { return G.mycarTrans.position; } }

	// 选车，进游戏场景；tap 之后倒数 3-2-1，比赛开始
	static string Race(int car = 0, bool tap = true)
	{
		TestHost.Start();
		LocalDB.unlockCar = 15;
		LocalDB.selectCar = car;
		// Seeding after Start and before the scene loads makes the traffic and items the same on
		// every run.
		Random.InitState(3);
		string s = Run("click play", "click playBtn", "wait 1");
		Assert.Equal("Game", Application.loadedLevelName);
		// Without a tap the race stays before its countdown, which the first test needs.
		return s + (tap ? Run("wait 1", "tap", "wait 4") : "");
	}

	// 在车前 dz 处放一个道具
	static Item Put(int type, float dz, float dx = 0f)
	{
		GameObject go = UnityEngine.Object.Instantiate(GameScene.Instance.itemPrefabs[type]);
		go.transform.position = new Vector3(CarPos.x + dx, 0.5f, CarPos.z + dz);
		// Added to list_items, the list in which the items test finds the scene's own coins, so
		// the game handles this item like those.
		Item item = new Item(type, go.transform);
		GameScene.Instance.list_items.Add(item);
		return item;
	}

	static List<GameObject> Npcs()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject g in Host.Roots)
			if (g.activeSelf && g.name.StartsWith("Npc")) list.Add(g);
		return list;
	}

	// 把一辆 NPC 车挪到我的车前 dz、横向 dx 处
	static GameObject NpcAt(float dz, float dx = 0f)
	{
		GameObject n = Npcs()[0];
		// y is kept, so the car stays at its own height.
		n.transform.position = new Vector3(CarPos.x + dx, n.transform.position.y, CarPos.z + dz);
		return n;
	}

	[Fact]
	public void CountdownDrivesTheCarInThenTapCountsDownAndTheRaceRunsWithMusic()
	{
		Race(0, false);
		float z = CarPos.z;
		string s = Run("wait 2", "show");
		// With no tap the car still moves more than 30 units in 2 s while the hint waits for a
		// touch.
		Assert.True(CarPos.z > z + 30);
		Assert.Contains("CountDownShow/Hint = \"touch to go\"", s);
		Assert.NotEqual(Game.ST_RUN, G.state);
		s = Run("tap", "wait 0.7", "show");
		// 0.7 s after the tap the first digit, 3, is showing and the start sound is playing.
		Assert.Contains("sprite Popup/Camera/Anchor/Panel/CountDownShow/3", s);
		Assert.Contains("audio start", s);
		s = Run("wait 3", "show");
		// 3 s later the race is running and the countdown is gone.
		Assert.Equal(Game.ST_RUN, G.state);
		Assert.DoesNotContain("CountDownShow", s);
		Assert.Contains("audio music loop", s);
	}

	[Fact]
	public void SteeringMovesAcrossTheRoadWarnsNearTheEdgeAndCrashesOverIt()
	{
		Race();
		Run("key D 0.5");
		// "key D 0.5" holds D for 15 frames and ends about 3 right of the centre.
		Assert.InRange(CarPos.x, 2.5f, 3.5f);
		// Half a second of A and then half a second of tilt -0.1 bring the car to about 3 left of
		// the centre.
		Run("key A 0.5", "tilt -0.1 0.5");
		Assert.InRange(CarPos.x, -3.5f, -2.5f);
		// 1.7 s more to the right brings the edge warning; the next half second goes over the
		// edge.
		string s = Run("key D 1.7", "show");
		Assert.Contains("HitRoadSide/Left", s);
		Run("key D 0.5");
		Assert.Contains(G.state, new[] { Game.ST_AFTER_COLLIDE, Game.ST_OVER });
	}

	[Fact]
	public void NitroSpeedsUpWhileTheBarDrainsAndReleaseSlowsBack()
	{
		Race();
		Assert.Equal(40, (int)UI.speed);
		// press sends OnPress true to Nitro, and the button stays held until the release command.
		string s = Run("press Nitro", "wait 2", "show");
		Assert.InRange(UI.speed, 50f, 70f);
		Assert.Contains("audio run loop", s);
		float bar = UI.transform.Find("Nos").GetComponent<UISlider>().value;
		// After 2 s of boost the bar has drained to between 0.8 and 0.9.
		Assert.InRange(bar, 0.8f, 0.9f);
		s = Run("release Nitro", "wait 3", "show");
		Assert.Equal(40, (int)UI.speed);
		Assert.DoesNotContain("audio run", s);
		// After the release the bar refills.
		Assert.True(UI.transform.Find("Nos").GetComponent<UISlider>().value > bar);
		// curNitro is private, so 5 is set through reflection to get a near-empty bar, which shows
		// at alpha 0.2.
		typeof(Game).GetField("curNitro", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(G, 5f);
		Run("wait 0.1");
		Assert.Equal(0.2f, UI.transform.Find("Nos").GetComponent<UISlider>().alpha);
		Run("press Nitro", "wait 0.5");
		Assert.Equal(40, (int)UI.speed);   // 氮气不足，按了也不加速
	}

	[Fact]
	public void TrafficComesAheadInLanesDodgesSlowerCarsAndHittingOneCrashes()
	{
		Race(1);
		List<GameObject> cars = Npcs();
		// Every one of the maxNpcCarNum cars exists; the loop checks each is on the road, more
		// than 50 beyond the camera, and clear of the others.
		Assert.Equal(Global.maxNpcCarNum, cars.Count);
		float camZ = Camera.main.transform.position.z;
		foreach (GameObject c in cars)
		{
			Assert.InRange(c.transform.position.x, -4.5f, 4.5f);
			Assert.True(c.transform.position.z > camZ + 50);
			foreach (GameObject o in cars)
				if (o != c) Assert.False(o.GetComponent<Collider>().bounds.Intersects(c.GetComponent<Collider>().bounds));
		}
		// 前车慢、距离不足：后车变道
		cars[1].transform.position = new Vector3(0f, 0f, CarPos.z + 150);
		cars[0].transform.position = new Vector3(0f, 0f, CarPos.z + 140);
		// cars[1] leads by 10 in the centre lane; within 2 s cars[0] must move to one of the
		// RANDOM_OBJ_POSX lanes.
		Run("wait 2");
		Assert.NotEqual(0f, cars[0].transform.position.x);
		Assert.Contains(cars[0].transform.position.x, Global.RANDOM_OBJ_POSX);
		// 警车不时出现在前方车道上，警笛长鸣
		for (int i = 0; i < 500 && G.police.transform == null; i++) G.police.Active();
		// Active places the police car only on some calls, hence the loop of up to 500 tries
		// before this check.
		Assert.True(G.policeCar.position.z > camZ + 50);
		Assert.Contains("audio siren loop", Run("show"));
		// An NPC 3 ahead is hit within three frames and costs a life.
		NpcAt(3f);
		Run("wait 0.1");
		Assert.Equal(1, UI.life);
		Assert.Contains("DieEffect", Run("show"));
	}

	[Fact]
	public void ScoreGrowsWithDistanceAndOvertakesAndSpeedRisesEveryThirtySeconds()
	{
		Race();
		int score = UI.score;
		string s = Run("wait 1", "show");
		// At 40 m/s a one-second wait adds 40 points; the range allows one either way.
		Assert.InRange(UI.score - score, 39, 41);   // 40 m/s，每米 1 分
		Assert.Contains("GameUI/Time = \"00:0", s);
		Assert.Contains("GameUI/Speed = \"40\"", s);
		score = UI.score;
		// An NPC 1 behind and 4.5 to the side counts as overtaken, with no crash, and is worth at
		// least 10.
		NpcAt(-1f, 4.5f);
		s = Run("wait 0.1", "show");
		Assert.True(UI.score >= score + 10);
		Assert.Contains("AddScoreTxt1", s);
		Assert.Contains("audio passcar", s);
		// 每 30 秒提速一次，最多 3 次
		FieldInfo time = typeof(Game).GetField("gameTime", BindingFlags.NonPublic | BindingFlags.Instance);
		float max = Game.maxSpeed;
		// Each time is set 0.1 s before a 30 s mark and then 0.2 s is run, crossing 30, 60, 90 and
		// 120; four crossings give only three speed-ups.
		foreach (float t in new[] { 29.9f, 59.9f, 89.9f, 119.9f })
		{
			time.SetValue(G, t);
			Run("wait 0.2");
		}
		Assert.Equal(40f + 3 * Global.SPEED_UP_ADD, G.baseCarSpeed.z);
		Assert.Equal(max + 3 * Global.SPEED_UP_ADD, Game.maxSpeed);
	}

	[Fact]
	public void ItemsGiveGoldPullCoinsProtectAddALifeAndBlockTheRoad()
	{
		Race(1);
		Assert.Contains(GameScene.Instance.list_items, i => i.Type == ITEM.TYPE_COIN);
		// A coin 3 ahead is met within three frames and gives 5 gold, which LocalDB holds at once.
		Put(ITEM.TYPE_COIN, 3f);
		Run("wait 0.1");
		Assert.Equal(5, UI.gold);
		Assert.Equal(5, LocalDB.gold);
		Put(ITEM.TYPE_MAGNET, 3f);
		// This coin is 20 ahead and 4.5 to the side, off the car's path, so only the magnet can
		// collect it; its transform is gone after 0.5 s.
		Item coin = Put(ITEM.TYPE_COIN, 20f, 4.5f);
		string s = Run("wait 0.5", "show");
		Assert.Contains("IconMagnet", s);
		Assert.Null(coin.transform);
		Assert.True(UI.gold >= 10);
		Put(ITEM.TYPE_GOD, 3f);
		s = Run("wait 0.1", "show");
		Assert.Contains("IconSuper", s);
		// While the car is invincible, hitting an NPC 3 ahead does not end the run.
		NpcAt(3f);
		Run("wait 0.2");
		Assert.Equal(Game.ST_RUN, G.state);   // 无敌：撞车无事
		// 7 s on, the protection is near its end; 3 s more and it is off, with the life count
		// still at 2.
		Run("wait 7");
		Assert.True(UI.flashingCar);          // 快结束时车身闪烁
		Run("wait 3");
		Assert.False(Global.isShowGod);
		Assert.Equal(2, UI.life);
		// A road block costs a life like a crash does; a life item 2 s later gives it back.
		Put(ITEM.TYPE_BLOCKTRAFFIC, 3f);
		Run("wait 0.1");
		Assert.Equal(1, UI.life);
		Run("wait 2");
		Put(ITEM.TYPE_LIFE_ADD, 3f);
		Run("wait 0.1");
		Assert.Equal(2, UI.life);
	}

	[Fact]
	public void CrashLosesALifeClearsTheRoadAndGoesOnUntilNoLifeIsLeft()
	{
		Race(1);
		// Past the road edge and touching an NPC in the same frame, the car drops from 2 lives to
		// 1, not to 0.
		G.mycarTrans.position = new Vector3(8.5f, CarPos.y, CarPos.z);   // 同一帧里冲出路边又撞车：只丢一条命
		NpcAt(0f);
		Run("wait 0.1");
		Assert.Equal(1, UI.life);
		Assert.Equal(Game.ST_RESET, G.state);
		Run("wait 0.5");
		Assert.Equal(Game.ST_START, G.state);
		// After the reset every NPC is more than 50 ahead of the car.
		foreach (GameObject c in Npcs()) Assert.True(c.transform.position.z > CarPos.z + 50);   // 路面已清空
		Run("wait 2");
		Assert.Equal(Game.ST_RUN, G.state);
		// With one life left, the block ends the game.
		Put(ITEM.TYPE_BLOCKTRAFFIC, 3f);
		string s = Run("wait 0.5", "show");
		Assert.Equal(Game.ST_OVER, G.state);
		Assert.Contains("OverDlg/OverMenuPanel/Restart", s);
	}

	[Fact]
	public void PauseByEscapeOrButtonContinuesRestartsMutesAndGoesToTheMenu()
	{
		Race();
		string s = Run("key Escape", "show");
		Assert.Contains("PauseDlg/Continue", s);
		string time = UI.timeStr;
		Run("wait 1");
		Assert.Equal(time, UI.timeStr);
		Run("click Continue", "wait 0.5");
		Assert.NotEqual(time, UI.timeStr);
		s = Run("click Pause", "click SoundOn", "show");
		Assert.Contains("audio music loop mute", s);
		Assert.True(LocalDB.soundOff);
		Run("click SoundOff", "click Restart");
		Assert.Equal(Game.ST_COUNTDOWN, G.state);
		Assert.Equal(0, UI.score);
		s = Run("wait 1", "tap", "wait 4", "click Pause", "click Menu", "wait 0.5", "show");
		Assert.Contains("scene Menu", s);
		Assert.Contains("SelectCarDlg/playBtn", s);
	}

	[Fact]
	public void GameOverPaysScoreGoldSubmitsANameRevivesAndRestarts()
	{
		Race();
		// The score is set directly. With 250 the end screen shows a score starting with "25" and
		// pays 2 gold; the later game with 150 pays 1.
		Global.m_score = 250f;
		Run("wait 0.2");
		int gold = UI.gold;
		Put(ITEM.TYPE_BLOCKTRAFFIC, 3f);
		string s = Run("wait 0.5", "show");
		Assert.Contains("HighScore/Score = \"25", s);
		Assert.Contains("HighScore/Gold = \"" + (gold + 2) + "\"", s);
		Assert.Equal(gold + 2, LocalDB.gold);
		// The first submit stores "Ann"; the second, with no name typed, is stored as "Player1"
		// below her.
		Run("click Submit", "wait 0.5", "type EnterName Ann", "click Yes", "wait 0.5", "click Submit", "wait 0.5", "click Yes");
		Assert.Equal("Ann", LocalDB.rankList[0].name);
		Assert.Equal("Player1", LocalDB.rankList[1].name);
		Assert.Equal(UI.score, LocalDB.rankList[0].score);
		// Free and then Box go through ShowAd custom and pay some gold.
		s = Run("click Free", "click Box");
		Assert.Contains("RiseSdk: ShowAd custom", s);
		Assert.True(LocalDB.gold > gold + 2);
		// 看视频复活：一条命，重新倒数
		s = Run("click Video", "show");
		Assert.Contains("RiseSdk: ShowRewardAd", s);
		Assert.Contains("touch to go", s);
		Assert.Equal(1, UI.life);
		Run("wait 1", "tap", "wait 5");
		Assert.Equal(Game.ST_RUN, G.state);
		Put(ITEM.TYPE_BLOCKTRAFFIC, 3f);
		Run("wait 0.5", "click Restart");
		Assert.Equal(0, UI.score);
		// 新一局得分比上一局少，照样按分数给金币
		gold = LocalDB.gold;
		Run("wait 1", "tap", "wait 4");
		Global.m_score = 150f;
		Run("wait 0.2");
		Put(ITEM.TYPE_BLOCKTRAFFIC, 3f);
		Run("wait 0.5");
		Assert.Equal(gold + 1, LocalDB.gold);
		Assert.Contains("scene Menu", Run("click Menu", "show"));
	}

	[Fact]
	public void AdsAndTheReminderGoThroughTheSdk()
	{
		string s = Race();
		// The reminder and banner calls are in the output of Race's own commands.
		Assert.Contains("RiseSdk: ScheduleNotifAt", s);
		Assert.Contains("RiseSdk: ShowBanner MB", s);
		Assert.Contains("RiseSdk: ShowAd pause", Run("key Escape"));
		Run("click Continue");
		Put(ITEM.TYPE_BLOCKTRAFFIC, 3f);
		// Ending the game with the block brings the passlevel ad within 0.5 s.
		Assert.Contains("RiseSdk: ShowAd passlevel", Run("wait 0.5"));
	}
}
