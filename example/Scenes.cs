/*
 * Builds the "Menu" and "Game" scenes in code. Register hands both builder methods to Host and, on
 * its first call, turns a CarEffect object into a prefab stored under a Resources key. Each
 * builder creates GameObjects with the child names, components and inspector fields that scripts
 * elsewhere look up, such as the Popup/Camera/Anchor/Panel chain that GameMediator searches. The
 * helpers stack on Obj, which makes a named child with components. Button reuses an existing child
 * of the same name before wiring a UIButtonMessage. The argument order of each Audio call fixes
 * the clip ids that Global.AU_MAIN and Global.AU_GAME name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

// 两个场景 "Menu" 与 "Game"：按脚本查找的名字、子节点与 inspector 字段搭起来，美术用空白占位
public static class Scenes
{
	static bool registered;

	public static void Register()
	{
		Host.RegisterScene("Menu", BuildMenu);
		Host.RegisterScene("Game", BuildGame);
		// The builders are handed to Host on every call, but the flag stops a second call from
		// building and adding another "Effects/CarEffect" prefab.
		if (registered) return;
		registered = true;
		GameObject effect = Obj(null, "CarEffect", typeof(FixedAxis));
		effect.GetComponent<FixedAxis>().fixAll = true; // 车打转时特效保持朝向
		Obj(effect.transform, "Gold", typeof(ParticleSystem));
		Obj(effect.transform, "Item", typeof(ParticleSystem));
		Resources.Add("Effects/CarEffect", Host.MakePrefab(effect).transform);
	}

	// ---- 小工具 ----
	static GameObject Obj(Transform parent, string name, params Type[] comps)
	{
		// A null parent leaves the object at the scene root, and components are added in the order
		// given.
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}

	static T Add<T>(Transform parent, string name) where T : Component
	{
		// Makes a new child that holds exactly one component T and returns that component rather
		// than the GameObject.
		return Obj(parent, name).AddComponent<T>();
	}

	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		// Returning the same object allows nesting such as Off(Obj(...)).
		return go;
	}

	static UILabel Label(Transform parent, string name, string text)
	{
		UILabel l = Add<UILabel>(parent, name);
		l.text = text;
		return l;
	}

	static UISprite Sprite(Transform parent, string name, int width = 100)
	{
		UISprite s = Add<UISprite>(parent, name);
		s.width = width;
		// Every sprite gets height 50; only the width varies, with 100 as the default.
		s.height = 50;
		return s;
	}

	static GameObject Button(Transform parent, string name, GameObject target, string func = "OnClick",
		UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		// An existing child with this name is reused, so a second call on the same name adds
		// another UIButtonMessage to that object. BuildGame relies on this for Nitro's press and
		// release and for the UIInput child EnterName. Only newly created children get a
		// BoxCollider.
		Transform t = parent.Find(name);
		GameObject go = t != null ? t.gameObject : Obj(parent, name, typeof(BoxCollider));
		UIButtonMessage m = go.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = func;
		m.trigger = trigger;
		return go;
	}

	static void Buttons(GameObject target, string func, params string[] names)
	{
		// Each button becomes a child of target and sends func to target itself.
		foreach (string n in names) Button(target.transform, n, target, func);
	}

	static T Ui<T>(Transform parent, string name, bool active = true) where T : Component
	{
		T c = Add<T>(parent, name);
		if (!active) Off(c.gameObject);
		return c;
	}

	// UIRoot/Camera/Anchor 这样的 NGUI 根
	static Transform UIRoot(string name)
	{
		// Creates name/Camera/Anchor, with Camera and UICamera on the middle node, and returns
		// Anchor.
		GameObject cam = Obj(Obj(null, name).transform, "Camera", typeof(Camera), typeof(UICamera));
		return Obj(cam.transform, "Anchor").transform;
	}

	// Popup/Camera/Anchor/Panel，弹窗的父节点，开始时关着
	static Transform Popup()
	{
		Transform panel = Obj(UIRoot("Popup"), "Panel").transform;
		// Panel sits under Anchor, so three parents up is the "Popup" root, which receives
		// UpdateUISprite and the Atlas and Font children.
		Transform root = panel.parent.parent.parent;
		UpdateUISprite u = root.gameObject.AddComponent<UpdateUISprite>();
		u.root = root;
		u.atlas = Add<UIAtlas>(root, "Atlas");
		u.font = Add<UIFont>(root, "Font");
		u.depthAdd = 10; // 弹窗压在主界面之上
		// The background and the panel both start inactive; dialogs placed under the panel are
		// shown later.
		Off(Sprite(panel, "Background", 1280).gameObject);
		Off(panel.gameObject);
		return panel;
	}

	static void SoundBtn(Transform parent)
	{
		GameObject go = Obj(parent, "SoundBtn");
		SoundButton sb = go.AddComponent<SoundButton>();
		// SoundOn and SoundOff send the default "OnClick" to the SoundBtn object, and both are
		// kept in SoundButton.btns.
		sb.btns.Add(Button(go.transform, "SoundOn", go));
		sb.btns.Add(Button(go.transform, "SoundOff", go));
	}

	static T Dlg<T>(Transform panel, string name, params string[] btns) where T : ConfirmDlg
	{
		// The dialog starts inactive, and its buttons call OnBtnClick on the dialog itself.
		T d = Ui<T>(panel, name, false);
		Buttons(d.gameObject, "OnBtnClick", btns);
		return d;
	}

	static IceAudio Audio(params string[] clips)
	{
		IceAudio a = Add<IceAudio>(null, "Audio");
		// Clip i takes the i-th name. Each clip is mono at 44100 Hz, so 44100 samples last 1 s;
		// "music" gets 44100*60 = 2,646,000 samples, which is 60 s.
		a.clips = new AudioClip[clips.Length];
		for (int i = 0; i < clips.Length; i++)
			a.clips[i] = AudioClip.Create(clips[i], 44100 * (clips[i] == "music" ? 60 : 1), 1, 44100, false);
		return a;
	}

	static Animation Anim(GameObject go, string clip)
	{
		Animation a = go.AddComponent<Animation>();
		AnimationClip c = new AnimationClip();
		c.name = clip;
		// An empty clip is added under its own name and made the default, so playing that name
		// finds it.
		a.AddClip(c, clip);
		a.clip = c;
		return a;
	}

	// ---- 菜单场景 ----
	static void BuildMenu()
	{
		Transform ui = Obj(UIRoot("UIRoot"), "MainUI").transform;

		MainMenu main = Ui<MainMenu>(ui, "MainMenu");
		// All five buttons call MainMenu.OnClick.
		Buttons(main.gameObject, "OnClick", "play", "help", "more", "rank", "rate");
		SoundBtn(main.transform);

		HelpDlg help = Ui<HelpDlg>(ui, "HelpDlg", false);
		Label(help.transform, "Text", "Tilt or A/D to steer, hold Nitro to speed up");
		Buttons(help.gameObject, "OnClick", "backBtn");

		RankDlg rank = Ui<RankDlg>(ui, "RankDlg", false);
		Buttons(rank.gameObject, "OnClick", "backBtn");
		Transform rows = Obj(Obj(rank.transform, "DragPanel").transform, "ItemLayer", typeof(IceItemContainer)).transform;
		// Adds ten rows under RankDlg/DragPanel/ItemLayer, each with empty idx, score and
		// namefield labels.
		for (int i = 0; i < 10; i++)
		{
			Transform row = Obj(rows, "Row" + i).transform;
			Label(row, "idx", "");
			Label(row, "score", "");
			Label(row, "namefield", "");
		}

		SelectCarDlg sel = Ui<SelectCarDlg>(ui, "SelectCarDlg", false);
		Transform s = sel.transform;
		Buttons(sel.gameObject, "OnClick", "backBtn", "buyBtn", "playBtn", "LeftBtn", "RightBtn", "Box", "FreeBtn");
		Label(s, "gold", "0");
		sel.infoPanel = Obj(s, "infoPanel").transform;
		Label(sel.infoPanel, "price", "$0");
		sel.carName = Label(sel.infoPanel, "carName", "");
		sel.speedBar = Sprite(sel.infoPanel, "speedBar", 200);
		sel.accBar = Sprite(sel.infoPanel, "accBar", 200);
		sel.handleBar = Sprite(sel.infoPanel, "handleBar", 200);
		sel.rankSImg = Sprite(sel.infoPanel, "rankS", 40).gameObject;
		sel.rankAImg = Sprite(sel.infoPanel, "rankA", 40).gameObject;
		sel.rankBImg = Sprite(sel.infoPanel, "rankB", 40).gameObject;
		sel.lifes = new List<GameObject>();
		// Makes life1 to life4 with widths 30, 60, 90 and 120, one for each entry of
		// Global.CAR_LIFE.
		for (int i = 0; i < 4; i++)
			sel.lifes.Add(Sprite(sel.infoPanel, "life" + (i + 1), 30 * (i + 1)).gameObject);
		sel.lockMask = Sprite(s, "lockMask", 300).gameObject;
		// 三维的车模放在 UI 之外，随对话框显示/隐藏
		GameObject carRoot = Off(Obj(null, "CarRoot"));
		for (int i = 0; i < 4; i++) Obj(carRoot.transform, "Car" + i);
		sel.carRoot = carRoot.transform;
		DragRotate drag = carRoot.AddComponent<DragRotate>();
		// The EventTrigger inside the dialog is the input area for the DragRotate on CarRoot.
		drag.dragRegion = Add<EventTrigger>(s, "DragRegion");
		drag.minAngularSpeed = 0.5f;

		Transform panel = Popup();
		Label(Ui<Loading>(panel, "Loading", false).transform, "Num", "0%");
		Dlg<QuitDlg>(panel, "QuitDlg", "confirmBtn", "cancelBtn", "exitBtn", "moreBtn");
		Dlg<NotEnoughGoldDlg>(panel, "NotEnoughGoldDlg", "confirmBtn", "cancelBtn");
		Dlg<RateDlg>(panel, "RateDlg", "confirmBtn", "cancelBtn");

		// This is the only clip, so it is index 0, which is Global.AU_MAIN.click.
		Audio("click");
		Obj(null, "InitTaltetix", typeof(InitTaltetix));
	}

	// ---- 游戏场景 ----
	static GameObject MyCar(int i)
	{
		// Each car prefab gets a 2×1.5×4.5 box (the same size as the NPC cars and the police car),
		// a Gas node with Nos and ExhaustFire particles, and four wheels.
		GameObject car = Obj(null, "MyCar" + i);
		GameObject meshes = Obj(car.transform, "Meshes", typeof(BoxCollider), typeof(MeshRenderer));
		meshes.GetComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4.5f);
		meshes.GetComponent<Renderer>().material = new Material(Shader.Find("iPhone/SolidTexture"));
		Transform gas = Obj(car.transform, "Gas").transform;
		Obj(gas, "Nos", typeof(ParticleSystem));
		Obj(gas, "ExhaustFire", typeof(ParticleSystem));
		Transform wheels = Obj(car.transform, "Wheels").transform;
		CarWheel cw = car.AddComponent<CarWheel>();
		cw.wheels = new Transform[4];
		for (int w = 0; w < 4; w++)
		{
			cw.wheels[w] = Obj(wheels, "W" + (w + 1)).transform;
			// An even w goes left (x -0.9) and an odd w goes right (+0.9); w 0 and 1 sit at the
			// front (z +1.4) and w 2 and 3 at the rear. For example, W3 (w=2) is at (-0.9, 0.35,
			// -1.4).
			cw.wheels[w].localPosition = new Vector3(w % 2 == 0 ? -0.9f : 0.9f, 0.35f, w < 2 ? 1.4f : -1.4f);
		}
		return Host.MakePrefab(car);
	}

	static GameObject Prefab(string name, Vector3 size, float y = 0f)
	{
		GameObject go = Obj(null, name, typeof(BoxCollider));
		go.GetComponent<BoxCollider>().size = size;
		// This y is read back by GameScene.AddItem when placing items, so pickups stand at 0.5 and
		// RoadBlock at 0.
		go.transform.position = new Vector3(0f, y, 0f);
		return Host.MakePrefab(go);
	}

	static void BuildGame()
	{
		GameObject cam = Obj(null, "Main Camera", typeof(Camera));
		// The tag lets Camera.main return this camera, whose z GameScene reads.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 5f, -7f);
		Game game = cam.AddComponent<Game>();
		game.cameraSet = new Game.CameraSet();
		game.cameraSet.angle = new Vector3(15f, 0f, 0f);
		game.myCarPrefabs = new GameObject[4];
		game.npcCarPrefabs = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			game.myCarPrefabs[i] = MyCar(i);
			// The same i is used for the player prefab and the NPC prefab.
			game.npcCarPrefabs[i] = Prefab("Npc" + i, new Vector3(2f, 1.5f, 4.5f));
		}
		GameObject police = Obj(null, "PoliceCar", typeof(BoxCollider), typeof(AudioSource));
		police.GetComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4.5f);
		AudioSource siren = police.GetComponent<AudioSource>();
		// A 1 s mono clip that loops.
		siren.clip = AudioClip.Create("siren", 44100, 1, 44100, false);
		siren.loop = true;
		game.policeCar = police.transform;
		game.weather = new Transform[] { Obj(null, "Sunny").transform, Obj(null, "Rain", typeof(ParticleSystem)).transform };

		GameScene scene = Add<GameScene>(null, "GameScene");
		scene.groundLength = 100f;
		scene.grounds = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			scene.grounds[i] = Obj(scene.transform, "Road" + i).transform;
			// Three roads at z 0, 100 and 200 meet end to end, matching groundLength 100, so
			// UpdateGround's jump of 300 lands just past the last road.
			scene.grounds[i].position = new Vector3(0f, 0f, i * 100f);
		}
		// Each item's array index is the type number that AddItem uses.
		scene.itemPrefabs = new GameObject[] {
			Prefab("Coin", new Vector3(1f, 1f, 1f), 0.5f), Prefab("Magnet", new Vector3(1f, 1f, 1f), 0.5f),
			Prefab("Super", new Vector3(1f, 1f, 1f), 0.5f), Prefab("Life", new Vector3(1f, 1f, 1f), 0.5f),
			Prefab("RoadBlock", new Vector3(3f, 1f, 1f)) };

		GameUI hud = Ui<GameUI>(UIRoot("UIRoot"), "GameUI");
		Transform h = hud.transform;
		Sprite(h, "Life", 160);
		for (int i = 1; i <= 3; i++) Label(h, "AddScoreTxt" + i, "+10");
		Anim(Sprite(h, "Attention", 80).gameObject, "attention");
		Sprite(h, "SpeedUp", 200);
		Sprite(h, "IconMagnet", 60);
		Sprite(h, "IconSuper", 60);
		Anim(Add<UISlider>(h, "Nos").gameObject, "nosFull");
		hud.hitRoadSideEffect = Obj(h, "HitRoadSide");
		hud.hitRoadSideEffect.AddComponent<AutoHide>().delayHideTime = 0.5f;
		Sprite(hud.hitRoadSideEffect.transform, "Left", 100);
		Sprite(hud.hitRoadSideEffect.transform, "Right", 100);
		hud.scoreTxt = Label(h, "Score", "0");
		hud.scoreTimesTxt = Label(h, "ScoreTimes", "1");
		hud.goldTxt = Label(h, "Gold", "0");
		hud.timeTxt = Label(h, "Time", "0");
		hud.speedTxt = Label(h, "Speed", "0");
		hud.accSprite = Sprite(h, "Acc", 200);
		hud.dieEffect = Sprite(h, "DieEffect", 1280).gameObject;
		hud.dieEffect.AddComponent<AutoHide>().delayHideTime = 1f;
		Button(h, "Pause", hud.gameObject, "OnClickPause");
		Button(h, "Nitro", hud.gameObject, "nitroPress", UIButtonMessage.Trigger.OnPress);
		// The second call finds the same "Nitro" child and adds a release message next to the
		// press message.
		Button(h, "Nitro", hud.gameObject, "nitroRelease", UIButtonMessage.Trigger.OnRelease);

		Transform panel = Popup();
		CountDownShow cd = Ui<CountDownShow>(panel, "CountDownShow", false);
		Label(cd.transform, "Hint", "touch to go");
		cd.nums = new List<GameObject>();
		// Adds the count sprites in the order 3, 2, 1.
		foreach (string n in new[] { "3", "2", "1" }) cd.nums.Add(Sprite(cd.transform, n, 120).gameObject);

		PauseDlg pause = Ui<PauseDlg>(panel, "PauseDlg", false);
		Buttons(pause.gameObject, "OnClick", "Continue", "Menu", "Restart");
		pause.btns = new List<Transform>();
		// Find returns the buttons made two lines above, so this step must come after them.
		foreach (string n in new[] { "Continue", "Menu", "Restart" }) pause.btns.Add(pause.transform.Find(n));
		SoundBtn(pause.transform);

		OverDlg over = Ui<OverDlg>(panel, "OverDlg", false);
		GameObject o = over.gameObject;
		Transform hp = Obj(over.transform, "HighScorePanel").transform;
		Transform high = Obj(hp, "HighScore").transform;
		foreach (string n in new[] { "Distance", "Score", "Time", "Gold" }) Label(high, n, "0");
		Transform sub = Obj(hp, "SubmitScore").transform;
		Label(Obj(sub, "YOUscore").transform, "Score", "0");
		// The next line finds this EnterName object and adds only a message, with no second
		// collider.
		Add<UIInput>(sub, "EnterName").gameObject.AddComponent<BoxCollider>();
		Button(sub, "EnterName", o, "OnStartEnter", UIButtonMessage.Trigger.OnSelect);
		foreach (string n in new[] { "Yes", "No" }) Button(sub, n, o);
		Transform menu = Obj(over.transform, "OverMenuPanel").transform;
		foreach (string n in new[] { "Menu", "Restart", "Submit", "Box", "Free", "Video" }) Button(menu, n, o);

		// The clip order gives indices 0 to 5, matching Global.AU_GAME.start through music.
		Audio("start", "coins", "passcar", "run", "collision", "music");
	}
}
