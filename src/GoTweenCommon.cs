#region using directives

using System;
using UnityEngine;
using IceEngine.Json;

#endregion


public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}

/// <summary>
/// Each shake type is a separate bit, so several can be combined with bitwise OR.
/// </summary>
[Flags]
public enum GoShakeType
{
	/// <summary>
	/// Position is 1, Scale 2 and Eulers 4; for example, Position | Eulers is 5.
	/// </summary>
	Position = 1 << 0, 
	Scale = 1 << 1, 
	Eulers = 1 << 2
}

public enum GoUpdateType
{
	Update,
	LateUpdate,
	FixedUpdate,
	TimeScaleIndependentUpdate
}


public enum GoLogLevel
{
	None,
	Info,
	Warn,
	Error
}

/// <summary>
/// what should happen when a duplicate property is detected. DontAddCurrentProperty will allow the current tween to
/// run to completion while not adding the new tween. RemoveRunningProperty will remove the currently running property
/// and add the new one.
/// </summary>
public enum GoDuplicatePropertyRuleType
{
	None,
	RemoveRunningProperty,
	DontAddCurrentProperty
}

/// <summary>
/// Type of interpolation performed for the position at the end of a Tween
/// </summary>
public enum GoSmoothingType
{
	Lerp,
	Slerp
}

/// <summary>
/// Used for doing things like smoothly setting the a rigid bodies position or keeping a Transforms forward pointing in
/// a specific direction
/// </summary>
public enum GoLookAtType
{
	None,
	NextPathNode, // note this one doesn't work if the GoSpline is a start/end tween since the ted path wont be built
	TargetTransform
}

public enum GoSplineType
{
	StraightLine,
	QuadraticBezier,
	CubicBezier,
	CatmullRom
}

public enum GoLoopType
{
	RestartFromBeginning, // at the end he TweenStateEvent.COMPLETE the tween will jump back to the start
	PingPong // at the end the tween will ping-pong back to the end
}

public enum NumericType
{
	ITEM_NUMBER_BIG_BLACK,
	ITEM_NUMBER_BIG_RED,
	ITEM_NUMBER_DARK_YELLOW,
	ITEM_NUMBER_LIGHT_YELLOW,
	ITEM_NUMBER_GRAY,
	ITEM_NUMBER_GREEN
}
