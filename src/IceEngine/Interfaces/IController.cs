/*
 * Maps integer notification names to command types and runs the registered command for a given
 * notification.
 */
using System;

namespace IceEngine.Interfaces
{
	public interface IController
	{
		void RegisterCommand(int notificationName, Type commandType);
		void ExecuteCommand(INotification notification);
		void RemoveCommand(int notificationName);
		bool HasCommand(int notificationName);
	}
}
