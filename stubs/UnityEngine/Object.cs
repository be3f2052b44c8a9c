// Stand-in for UnityEngine (Unity's engine is not here): Object with Unity's "destroyed == null", Instantiate, Destroy; Component, Behaviour, MonoBehaviour with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool dead;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return (object)b == null || b.dead;
			if ((object)b == null) return a.dead;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj != null) Host.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject) Host.Kill((GameObject)obj);
			else if (obj is Component) Host.Kill((Component)obj);
			else obj.dead = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			// Unity honours DontDestroyOnLoad only for a root GameObject or a component on one and
			// warns otherwise; this stub instead walks up and keeps the whole root.
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject g in Host.objs.ToArray())
				if (!g.dead && g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Copy(original); }

		// 深拷贝整个层级与组件；副本里指向原层级内物体/组件的引用改指副本
		static Object Copy(Object original)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = Clone(src, map);
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
			root.name = src.name + "(Clone)";
			root.transform.position = src.transform.position;
			root.transform.rotation = src.transform.rotation;
			Host.Sync(root);
			return map[original];
		}

		static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.activeSelf = src.activeSelf;
			go.tag = src.tag;
			map[src] = go;
			Transform s = src.transform, t = go.transform;
			map[s] = t;
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			t.hint = s.hint;
			t.hasHint = s.hasHint;
			foreach (Component c in src.comps)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				if (c is Behaviour) ((Behaviour)n)._enabled = ((Behaviour)c)._enabled;
				map[c] = n;
			}
			foreach (Transform ch in s.children) Clone(ch.gameObject, map).transform.Link(t);
			return go;
		}

		static readonly object Skip = new object();

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			// Unity's Instantiate copies only public fields and fields marked SerializeField; this
			// stub copies every field, private ones included, unless it is marked NonSerialized.
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
					object v = CopyValue(f.GetValue(from), map);
					if (v != Skip) f.SetValue(to, v);
				}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object uo = v as Object;
			if ((object)uo != null) { Object c; return map.TryGetValue(uo, out c) ? c : uo; }
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Elem(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(Elem(e, map));
				return l;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && !(t.Namespace ?? "").StartsWith("System"))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, t, map);
				return n;
			}
			return Skip;
		}

		static object Elem(object e, Dictionary<Object, Object> map)
		{
			object c = CopyValue(e, map);
			return c == Skip ? e : c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true, wasOn;
		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; Host.SyncOne(this); }
		}
		public bool isActiveAndEnabled { get { return _enabled && !gameObject.asset && gameObject.activeInHierarchy; } }
		internal virtual void Switched(bool on) { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, frame = Time.frameCount };
			c.stack.Push(routine);
			Host.routines.Add(c);
			c.Step();
			return c;
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.invokes.Add(new Host.Inv { owner = this, name = methodName, at = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { Host.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == this && i.name == methodName); }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal int frame;
		internal float wake;
		internal object waitFor;
		internal bool done;

		// 跑到下一个 yield；嵌套的 IEnumerator 当场接着跑
		internal void Step()
		{
			while (!done)
			{
				IEnumerator e = stack.Peek();
				if (!e.MoveNext())
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) wake = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine || y is AsyncOperation) waitFor = y;
				return;
			}
		}

		internal bool Waiting
		{
			get
			{
				if (Time.time + 1e-4f < wake) return true;
				if (waitFor is Coroutine && !((Coroutine)waitFor).done) return true;
				return waitFor is AsyncOperation && !((AsyncOperation)waitFor).isDone;
			}
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

	/// <summary>
	/// Unity's RequireComponent can also take two or three types; this stub holds only one.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
