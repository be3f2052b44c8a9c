/*
 * Contract for any object that exposes its property name as a string.
 */
#region using directives

using UnityEngine;

#endregion


public interface IGenericProperty
{
	string propertyName { get; }
}
