// Stand-in for UnityEngine (Unity's engine is not here): the player loop (Host, not in Unity) and Time, Input, Screen, Application, Debug, PlayerPrefs, Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	// Unity 播放器的部分：场景由登记的构建函数用代码搭出，一帧按 Unity 的顺序跑各消息
	public static class Host
	{
		internal static readonly List<GameObject> objs = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Inv> invokes = new List<Inv>();
		internal class Inv { public MonoBehaviour owner; public string name; public float at, rate; }
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static bool building;
		static string pending;
		static AsyncOperation pendingOp;

		public static bool Running { get; internal set; } = true;
		public static List<GameObject> Roots { get { return objs.FindAll(g => !g.dead && g.transform.parent == null); } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void Start(string scene)
		{
			Reset();
			Load(scene);
		}

		public static GameObject MakePrefab(GameObject go)
		{
			go.transform.Link(null);
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.asset = true;
			objs.RemoveAll(g => g.asset);
			return go;
		}

		public static void Reset()
		{
			building = false;
			foreach (GameObject g in Roots) Kill(g);
			objs.Clear();
			destroys.Clear();
			routines.Clear();
			invokes.Clear();
			pending = null;
			pendingOp = null;
			Time.frameCount = 0;
			Time.time = 0f;
			Input.Clear();
			Application.loadedLevelName = "";
			Running = true;
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n && Running; i++) Frame();
		}

		public static void Frame()
		{
			if (!Running) return;
			Time.frameCount++;
			Time.time = (float)(Time.frameCount / 30.0);
			Each(b => { if (!b.started) { b.started = true; Msg(b, "Start"); } });
			// FixedUpdate runs exactly once per frame here because both steps are equal. Unity
			// runs it as many times as the fixed step fits into the frame, possibly zero.
			Each(b => { if (b.started) Msg(b, "FixedUpdate"); });
			foreach (Rigidbody r in All<Rigidbody>()) r.Step(Time.fixedDeltaTime);
			Each(b => { if (b.started) Msg(b, "Update"); });
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.owner.dead) c.done = true;
				if (c.done || c.frame == Time.frameCount || !c.owner.gameObject.activeInHierarchy || c.Waiting) continue;
				c.waitFor = null;
				c.Step();
			}
			routines.RemoveAll(c => c.done);
			foreach (Inv i in invokes.ToArray())
			{
				if (i.owner.dead) invokes.Remove(i);
				if (!invokes.Contains(i) || !i.owner.gameObject.activeInHierarchy || Time.time + 1e-4f < i.at) continue;
				if (i.rate < 0) invokes.Remove(i); else i.at += i.rate;
				MethodInfo m = Method(i.owner.GetType(), i.name, 0);
				if (m != null) Call(i.owner, m, null);
			}
			Each(b => { if (b.started) Msg(b, "LateUpdate"); });
			foreach (AudioSource s in All<AudioSource>()) s.Step(Time.deltaTime);
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
				if (d.Value <= Time.time + 1e-4f) { destroys.Remove(d); Object.DestroyImmediate(d.Key); }
			if (pending != null)
			{
				if (pendingOp != null && pendingOp.progress < 0.9f) pendingOp.progress = Math.Min(0.9f, pendingOp.progress + 0.3f);
				else
				{
					AsyncOperation op = pendingOp;
					string name = pending;
					pending = null;
					pendingOp = null;
					Load(name);
					if (op != null) { op.progress = 1f; op.isDone = true; }
				}
			}
			Input.Clear(false);
		}

		internal static void LoadLater(string name, AsyncOperation op)
		{
			pending = name;
			pendingOp = op;
		}

		// 销毁场景物体（DontDestroyOnLoad 的除外），跑构建函数，再给激活的物体 Awake/OnEnable
		static void Load(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) throw new ArgumentException("Scene '" + name + "' is not registered");
			foreach (GameObject g in Roots) if (!g.keep) Kill(g);
			Application.loadedLevelName = name;
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (GameObject g in objs.ToArray()) SyncOwn(g);
		}

		static void Each(Action<MonoBehaviour> f)
		{
			foreach (GameObject g in objs.ToArray())
				foreach (Component c in g.comps.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.wasOn) f(b);
				}
		}

		static List<T> All<T>() where T : Component
		{
			List<T> l = new List<T>();
			foreach (GameObject g in objs.ToArray())
				if (!g.dead && g.activeInHierarchy) l.AddRange(g.GetComponents<T>());
			return l;
		}

		// 激活状态变了就补上 Awake / OnEnable / OnDisable（搭场景时推迟）
		internal static void Sync(GameObject g)
		{
			if (building || g.dead || g.asset) return;
			SyncOwn(g);
			foreach (Transform c in g.transform.children.ToArray()) Sync(c.gameObject);
		}

		internal static void SyncOwn(GameObject g)
		{
			foreach (Component c in g.comps.ToArray()) if (c is Behaviour) SyncOne((Behaviour)c);
		}

		internal static void SyncOne(Behaviour b)
		{
			GameObject g = b.gameObject;
			if (building || b.dead || (object)g == null || g.dead || g.asset) return;
			MonoBehaviour m = b as MonoBehaviour;
			if (m != null && !m.awoken && g.activeInHierarchy) { m.awoken = true; Msg(m, "Awake"); }
			bool on = !b.dead && b._enabled && g.activeInHierarchy;
			if (on == b.wasOn) return;
			b.wasOn = on;
			b.Switched(on);
			if (m != null) Msg(m, on ? "OnEnable" : "OnDisable");
		}

		internal static void Kill(GameObject g)
		{
			if (g.dead) return;
			Component[] all = g.GetComponentsInChildren<Component>(true);
			foreach (Component c in all) Off(c);
			foreach (Component c in all)
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Msg((MonoBehaviour)c, "OnDestroy");
			foreach (Component c in all) c.dead = c.gameObject.dead = true;
			g.transform.Link(null);
			objs.RemoveAll(o => o.dead);
		}

		internal static void Kill(Component c)
		{
			if (c is Transform || c.dead) return;
			Off(c);
			if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Msg((MonoBehaviour)c, "OnDestroy");
			c.dead = true;
			c.gameObject.comps.Remove(c);
		}

		static void Off(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || !b.wasOn) return;
			b.wasOn = false;
			b.Switched(false);
			if (b is MonoBehaviour) Msg((MonoBehaviour)b, "OnDisable");
		}

		static void Msg(MonoBehaviour b, string name)
		{
			MethodInfo m = Method(b.GetType(), name, 0);
			if (m != null) Call(b, m, null);
		}

		// 按名找方法：私有的、基类的也算
		internal static MethodInfo Method(Type type, string name, int args)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name, args), out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
			return methods[(type, name, args)] = found;
		}

		internal static void Call(object target, MethodInfo m, object[] args)
		{
			m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Both steps are fixed at 1/30 s here, and Host.Frame sets time to frameCount/30, so frame
		/// 45 reads 1.5 s. Unity measures real elapsed time instead.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f; } }
		public static float fixedDeltaTime { get { return 1f / 30f; } }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static readonly HashSet<int> buttons = new HashSet<int>();
		public static Vector3 acceleration { get; set; }
		public static Vector3 mousePosition { get; set; }
		public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }

		// 以下由 Host 一方设置（Unity 没有）：按住/松开、下一帧内按下一次
		public static void SetKey(KeyCode key, bool held) { if (held) Input.held.Add(key); else Input.held.Remove(key); }
		public static void PressKey(KeyCode key) { down.Add(key); }
		public static void PressMouseButton(int button) { buttons.Add(button); }

		internal static void Clear(bool all = true)
		{
			down.Clear();
			buttons.Clear();
			if (!all) return;
			held.Clear();
			acceleration = mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Always 1280 by 720 here; Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }
		/// <summary>
		/// A fixed name here; Unity returns the product name from player settings.
		/// </summary>
		public static string productName { get { return "RoadRacer"; } }
		public static string persistentDataPath { get; set; } =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RoadRacer");
		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name) { Host.LoadLater(name, null); }
		/// <summary>
		/// Here progress rises by 0.3 at the end of each frame until it reaches 0.9, and the next
		/// frame loads the scene and sets isDone. In Unity, progress follows the real load.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Host.LoadLater(name, op);
			return op;
		}
		/// <summary>
		/// Only prints the URL here; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			Host.Running = false;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("Debug.Log: " + message); }
		public static void LogWarning(object message) { Console.WriteLine("Debug.LogWarning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Debug.LogError: " + message); }
	}

	// 存在 persistentDataPath 下的一个文件里，每次改动都写盘
	public static class PlayerPrefs
	{
		static Dictionary<string, string> data;
		static string dir;

		static string FilePath { get { return Path.Combine(dir, "PlayerPrefs.json"); } }

		static Dictionary<string, string> D
		{
			get
			{
				if (data != null && dir == Application.persistentDataPath) return data;
				dir = Application.persistentDataPath;
				data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
					: new Dictionary<string, string>();
				return data;
			}
		}

		static string Get(string key, char type)
		{
			string v;
			return D.TryGetValue(key, out v) && v[0] == type ? v.Substring(2) : null;
		}

		static void Set(string key, char type, string value)
		{
			// Unity keeps set values in memory until Save or quit, whereas this stub rewrites the
			// whole file on every Set.
			D[key] = type + ":" + value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value); }

		public static void Save()
		{
			Dictionary<string, string> d = D;
			Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
		}
	}

	// Host 用 Add 登记资源，游戏用 Load 取
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static void Add(string path, Object asset) { assets[path] = asset; }
		public static Object Load(string path)
		{
			Object o;
			assets.TryGetValue(path, out o);
			return o is Component ? ((Component)o).gameObject : o;
		}
		public static T Load<T>(string path) where T : Object
		{
			Object o = Load(path);
			return o is T ? (T)o : o is GameObject ? ((GameObject)o).GetComponent<T>() : null;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319
	}
}
