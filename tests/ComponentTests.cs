/*
 * Checks small components in the scenes that use them: DragRotate turning the menu car; in the
 * game, the wheels, the crash effect and FixedAxis; UpdateUISprite styling the popup and
 * DelayInvoke running across a scene load; and CircleQueue on its own. A wait of s seconds is
 * round(s*30) frames, as in Commands.FramesOf, so expected angles can be worked out per frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// 第 23、24 项：小组件在场景里用到它们的地方
public class ComponentTests
{
	static float Turned(float from, float to)
	{
		// Gives the signed shortest difference, so crossing 0° still works: from 350 to 10 gives
		// 20.
		return Mathf.DeltaAngle(from, to);
	}

	[Fact]
	public void DragTurnsTheCarAndLeavesItSpinningNeverSlowerThanItsMinimum()
	{
		TestHost.Start();
		TestHost.Run("click play");
		Transform car = GameObject.Find("/CarRoot").transform;
		Rigidbody body = car.GetComponent<Rigidbody>();
		Assert.Equal(0.5f, body.angularVelocity.y, 2);   // 没人拖时以最小角速度转

		float y0 = car.localEulerAngles.y;
		TestHost.Run("drag DragRegion 200");             // 5 次各 40 像素、每帧一次：每次 -12°，即 -360°/s
		// 12° a frame at 30 frames a second is 360°/s, which is -2π rad/s, compared to one
		// decimal.
		Assert.Equal(-2 * Mathf.PI, body.angularVelocity.y, 1);
		Assert.Equal(-72f, Turned(y0, car.localEulerAngles.y), 0);   // 拖 60°，松手后一帧又转 12°
		float y1 = car.localEulerAngles.y;
		TestHost.Run("wait 0.2");
		// 0.2 s is 6 frames at -12° each, about -72°, so the car keeps spinning after the release.
		Assert.InRange(Turned(y1, car.localEulerAngles.y), -75f, -65f);

		TestHost.Run("drag DragRegion 2");               // 太慢：取最小角速度
		// Steps of 0.4 px are too slow, so the minimum speed is used with the sign of the drag.
		Assert.Equal(-0.5f, body.angularVelocity.y, 2);

		// 同一帧里按下、拖了 0 像素、松手：0/0 的样本不算，仍取最小角速度
		EventTrigger et = car.GetComponent<DragRotate>().dragRegion;
		et.OnBeginDrag(new PointerEventData(null));
		et.OnDrag(new PointerEventData(null));
		et.OnEndDrag(new PointerEventData(null));
		TestHost.Run("wait 0.03");
		Assert.Equal(0.5f, body.angularVelocity.y, 2);

		car.GetComponent<DragRotate>().RotateToEulerAngle(90f);
		TestHost.Run("wait 1");
		Assert.Equal(90f, car.localEulerAngles.y, 1);
		TestHost.Run("wait 1");
		Assert.Equal(90f, car.localEulerAngles.y, 1);    // 停在那里
	}

	[Fact]
	public void WheelsTurnWithTheSpeedAndACrashShowsTheDieEffectForItsDelay()
	{
		// The fixed seed makes the traffic, and so the crash in the loop below, repeat on every
		// run.
		Random.InitState(3);
		TestHost.Start("Game");
		TestHost.Run("wait 1", "tap", "wait 4");
		Assert.Equal(Game.ST_RUN, Game.Instance.state);
		Transform car = Game.Instance.mycarTrans;
		Transform wheel = car.Find("Wheels/W1");
		float speed = Game.moveSpeed.z, z0 = wheel.localEulerAngles.z;
		TestHost.Run("wait 0.1");                        // 3 帧，每帧绕本地 back 轴转 dt*speed*0.15 弧度
		// At a speed of 40 that is 3 × 40 × 0.15 / 30 = 0.6 rad, about 34.4°.
		Assert.Equal(-3 * speed * 0.15f / 30 * Mathf.Rad2Deg, Turned(z0, wheel.localEulerAngles.z), 1);

		// 一直往右开到撞上路边（或路上的东西）
		GameObject die = GameObject.Find("/UIRoot/Camera/Anchor/GameUI").transform.Find("DieEffect").gameObject;
		// Each "key D" holds D for one frame; 90 tries put a limit on the loop.
		for (int i = 0; i < 90 && !die.activeSelf; i++) TestHost.Run("key D");
		Assert.True(die.activeSelf);
		TestHost.Run("wait 0.9");
		Assert.True(die.activeSelf);
		TestHost.Run("wait 0.2");
		Assert.False(die.activeSelf);                    // AutoHide：1 秒后自己藏起来

		// 车撞后打转，车上的特效（FixedAxis.fixAll）朝向不变
		Transform effect = car.Find("CarEffect(Clone)");
		Assert.NotEqual(0f, Turned(0f, car.eulerAngles.y), 0);
		Vector3 e = effect.eulerAngles;
		Assert.Equal(0f, Turned(0f, e.x) + Turned(0f, e.y) + Turned(0f, e.z), 2);
		// 只固定 Y 时，别的轴跟着车转
		FixedAxis axis = effect.GetComponent<FixedAxis>();
		axis.fixAll = false;
		axis.fixY = true;
		car.rotation = Quaternion.Euler(30f, 50f, 0f);
		TestHost.Run("wait 0.03");
		Assert.Equal(0f, Turned(0f, effect.eulerAngles.y), 1);
		Assert.NotEqual(0f, Turned(0f, effect.eulerAngles.x), 1);

		// 车停了，轮子也停
		Assert.Equal(0f, Game.moveSpeed.z);
		z0 = wheel.localEulerAngles.z;
		TestHost.Run("wait 0.1");
		Assert.Equal(z0, wheel.localEulerAngles.z, 3);
	}

	[Fact]
	public void PopupWidgetsGetTheAtlasFontAndDepthAndDelayDoRunsLaterAcrossALoad()
	{
		TestHost.Start();
		UpdateUISprite u = GameObject.Find("/Popup").GetComponent<UpdateUISprite>();
		UISprite bg = u.root.Find("Camera/Anchor/Panel/Background").GetComponent<UISprite>();
		UILabel num = u.root.Find("Camera/Anchor/Panel/Loading/Num").GetComponent<UILabel>();
		Assert.Same(u.atlas, bg.atlas);
		Assert.Same(u.font, num.font);
		// Widgets under the popup's root also get depth 10.
		Assert.Equal(10, bg.depth);
		Assert.Equal(10, num.depth);
		TestHost.Run("wait 1");
		Assert.Equal(10, bg.depth);                      // 只做一次
		UISprite outside = GameObject.Find("/UIRoot").transform.Find("Camera/Anchor/MainUI/SelectCarDlg/lockMask").GetComponent<UISprite>();
		// A widget outside the popup's root has no atlas, so the styling stays inside that root.
		Assert.Null(outside.atlas);

		bool done = false;
		DelayInvoke.delayDo(() => done = true, 0.5f);
		TestHost.Run("wait 0.4");
		Assert.False(done);
		// The scene changes before 0.5 s have passed: 0.4 s, then two clicks of one frame each,
		// then 0.3 s.
		TestHost.Run("click play", "click playBtn", "wait 0.3");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.True(done);
	}

	[Fact]
	public void CircleQueueKeepsTheLastNValues()
	{
		CircleQueue<int> q = new CircleQueue<int>(3);
		int v;
		// When the queue is empty, Pop reports false and TailValue gives the default 0.
		Assert.False(q.Pop(out v));
		Assert.Equal(0, q.TailValue);
		// With capacity 3 only the newest three values stay; 1 and 2 are dropped.
		for (int i = 1; i <= 5; i++) q.Push(i);
		Assert.Equal(3, q.Count);
		Assert.Equal(new[] { 3, 4, 5 }, new[] { q[0], q[1], q[2] });
		Assert.Equal(3, q.FrontValue);
		Assert.Equal(5, q.TailValue);
		// Pop takes from the front, which holds the oldest value.
		Assert.Equal(3, q.Pop());
		q.Push(6);
		Assert.Equal(new[] { 4, 5, 6 }, new[] { q[0], q[1], q[2] });
	}
}
