/*
 * Keeps deactivated copies of prefabs for reuse, one pool for each T. prefabOf records which
 * prefab each copy came from and free holds the idle copies of each prefab. Get reactivates the
 * newest idle copy or instantiates a new one, Put deactivates a copy back into the pool, and GC
 * destroys every idle copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IceEngine.Utils
{
	/// 可复用实例池：Get 取出某 prefab 的闲置副本（或新建），Put 收回，GC 销毁闲置的
	public static class SafeObjPool<T> where T : Object
	{
		/// <summary>
		/// Keys are compared by reference, so an entry still works after Unity destroys its object,
		/// when the overloaded == would call it null.
		/// </summary>
		private static readonly Dictionary<T, T> prefabOf = new Dictionary<T, T>(ReferenceEqualityComparer.Instance);
		private static readonly Dictionary<T, List<T>> free = new Dictionary<T, List<T>>(ReferenceEqualityComparer.Instance);

		public static T Get(T prefab)
		{
			List<T> list;
			if (free.TryGetValue(prefab, out list))
			{
				while (list.Count > 0)
				{
					T obj = list[list.Count - 1];
					list.RemoveAt(list.Count - 1);
					if (obj != null)
					{
						GameObjectOf(obj).SetActive(true);
						return obj;
					}
					prefabOf.Remove(obj);   // 随场景销毁了
				}
			}
			T copy = Object.Instantiate(prefab);
			prefabOf[copy] = prefab;
			return copy;
		}

		public static void Put(T obj)
		{
			if (obj == null) return;
			T prefab;
			if (!prefabOf.TryGetValue(obj, out prefab))
			{
				Object.Destroy(GameObjectOf(obj));   // 不是池里出去的，无从复用
				return;
			}
			GameObjectOf(obj).SetActive(false);
			List<T> list;
			if (!free.TryGetValue(prefab, out list)) free[prefab] = list = new List<T>();
			// A copy that is put back twice is listed once.
			if (!list.Contains(obj)) list.Add(obj);
		}

		public static void GC()
		{
			foreach (List<T> list in free.Values)
			{
				foreach (T obj in list)
				{
					prefabOf.Remove(obj);
					if (obj != null) Object.Destroy(GameObjectOf(obj));
				}
			}
			free.Clear();
			foreach (T obj in new List<T>(prefabOf.Keys))
				if (obj == null) prefabOf.Remove(obj);
		}

		private static GameObject GameObjectOf(T obj)
		{
			GameObject go = obj as GameObject;
			return go != null ? go : (obj as Component).gameObject;
		}
	}
}
