/*
 * Sends a notification by integer name, with nothing extra, a body, an Action callback, or a body
 * plus a type string.
 */
using System;

namespace IceEngine.Interfaces
{
	public interface INotifier
	{
		void SendNotification(int notificationName);
		void SendNotification(int notificationName, object body);
		void SendNotification(int notificationName, Action action);
		void SendNotification(int notificationName, object body, string type);
	}
}
