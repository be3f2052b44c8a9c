/*
 * Runs an action after a delay, using coroutines on one hidden host object. The host is created on
 * the first delayDo call and kept across scene loads.
 */
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// <para>延迟执行</para>
/// </summary>
public class DelayInvoke : MonoBehaviour {
	private static DelayInvoke instance;

	static bool hasInit = false;

	private void Awake() {
		enabled = false;
		instance = this;
	}

	/// <summary>
	/// 延迟执行
	/// </summary>
	public static void delayDo(Action action, float delayTime) {
		if (!hasInit) {
			hasInit = true;
			GameObject go = new GameObject("DelayInvoke");
			// AddComponent runs Awake, which sets instance before the coroutine is started below.
			go.AddComponent<DelayInvoke>();
			DontDestroyOnLoad(go);
		}
		instance.StartCoroutine(start(action, delayTime));
	}

	public static IEnumerator start(Action action, float delayTime) {
		yield return new WaitForSeconds(delayTime);
		if (action != null) {
			action();
		}
	}
}
