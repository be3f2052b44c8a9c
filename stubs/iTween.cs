// Stand-in for iTween (the tween library is not here): RotateTo hands a local euler-angle tween to the GoKit stand-in.
using UnityEngine;

public static class iTween
{
	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		Go.killAllTweensWithTarget(target);   // 同一物体上新的 RotateTo 取代旧的
		Go.to(target, time, new GoTweenConfig().localRotation(rotation).setEaseType(GoEaseType.ExpoOut));
	}
}
