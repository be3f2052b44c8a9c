/*
 * Starts a non-blocking level load, exposes its AsyncOperation through the static async field, and
 * runs a coroutine on IceEngineCore.Behaviour that waits until the load is done.
 */
using System.Collections;
using UnityEngine;
using IceEngine.Core;

namespace IceEngine.Utils
{
	public static class AsyncUtil
	{
		public static AsyncOperation async;

		public static void AsyncLoadLevel(string level)
		{
			async = Application.LoadLevelAsync(level);
			IceEngineCore.Behaviour.StartCoroutine(WaitLoad(async));
		}

		static IEnumerator WaitLoad(AsyncOperation op)
		{
			while (!op.isDone) yield return null;
		}
	}
}
