/*
 * Contract for any object that exposes a Unity Transform.
 */
using UnityEngine;

public interface ITransform
{
	Transform transform { get; }
}
