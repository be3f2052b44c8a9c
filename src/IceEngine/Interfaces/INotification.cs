/*
 * Message that carries an integer name, an object body, a string type and an Action callback.
 */
using System;

namespace IceEngine.Interfaces
{
	public interface INotification
	{
		int Name { get; }
		object Body { get; set; }
		string Type { get; set; }
		Action Action { get; set; }
		string ToString();
	}
}
