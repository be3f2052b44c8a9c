/*
 * Carries an id, an optional body, a type string and a callback from sender to observers; only
 * Name is fixed after construction.
 */
using System;
using IceEngine.Interfaces;

namespace IceEngine.Patterns
{
	public class Notification : INotification
	{
		public Notification(int name, object body = null, string type = null)
		{
			Name = name;
			Body = body;
			Type = type;
		}

		public int Name { get; private set; }
		public object Body { get; set; }
		public string Type { get; set; }
		public Action Action { get; set; }

		public override string ToString()
		{
			return "Notification " + Name + " Body: " + Body + " Type: " + Type;
		}
	}
}
