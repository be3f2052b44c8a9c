/*
 * Contract for a transform-backed item layer with an item size, active item transforms, a movable
 * item chain and a reposition call.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IItemLayer : ITransform
{
	Vector2 ItemSize { get; set; }
	List<Transform> ActiveItems { get; }
	
	IceMoveItem MoveItem {get;}
	
	void Reposition();
}
