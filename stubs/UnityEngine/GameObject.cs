// Stand-in for UnityEngine (Unity's engine is not here): GameObject with its components, activation, messages and Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool activeSelfField = true, keep, asset;
		/// <summary>
		/// Any string can be assigned here; Unity throws when tag is set to a tag that is not
		/// defined.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Host.objs.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			comps.Add(c);
		}

		public bool activeSelf { get { return activeSelfField; } internal set { activeSelfField = value; } }
		public bool activeInHierarchy
		{
			get { return activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			activeSelfField = value;
			Host.Sync(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetFlag(transform, state);
			Host.Sync(this);
		}

		static void SetFlag(Transform t, bool state)
		{
			t.gameObject.activeSelfField = state;
			foreach (Transform c in t.children) SetFlag(c, state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			// Only the first type of each RequireComponent is added here; Unity also adds its
			// second and third types.
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Host.SyncOwn(this);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.dead) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in comps) if (c is T && !c.dead) l.Add((T)(object)c);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] a = GetComponentsInChildren<T>();
			return a.Length > 0 ? a[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> l = new List<T>();
			Collect(transform, includeInactive, l);
			return l.ToArray();
		}
		static void Collect<T>(Transform t, bool all, List<T> l)
		{
			if (!all && !t.gameObject.activeInHierarchy) return;
			l.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform c in t.children) Collect(c, all, l);
		}

		// 对象上每个有此方法的脚本都调用一次（私有的、基类的也算），方法带一个参数时传 value
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// When no script has the method, this stub does nothing, while Unity logs an error
			// under the default RequireReceiver option.
			foreach (Component c in comps.ToArray())
			{
				if (!(c is MonoBehaviour) || c.dead) continue;
				MethodInfo m = Host.Method(c.GetType(), methodName, 1);
				if (m != null && (value == null ? m.GetParameters()[0].ParameterType.IsValueType : !m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) m = null;
				m = m ?? Host.Method(c.GetType(), methodName, 0);
				if (m != null) Host.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
		}

		// "name"、"a/b" 或 "/root/a/b"；只找激活的
		public static GameObject Find(string name)
		{
			string[] seg = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in Host.objs.ToArray())
			{
				if (g.dead || g.name != seg[0] || (name.StartsWith("/") && g.transform.parent != null)) continue;
				Transform t = seg.Length > 1 ? g.transform.Find(seg[1]) : g.transform;
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}
}
