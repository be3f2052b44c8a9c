/*
 * Keeps one MonoBehaviour, set through InitBehaviour, for IceEngine coroutines; it is null until
 * then.
 */
using UnityEngine;

namespace IceEngine.Core
{
	public static class IceEngineCore
	{
		/// 运行 IceEngine 协程的行为
		public static MonoBehaviour Behaviour { get; private set; }

		public static void InitBehaviour(MonoBehaviour behaviour)
		{
			Behaviour = behaviour;
		}
	}
}
