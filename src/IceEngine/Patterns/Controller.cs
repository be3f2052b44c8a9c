/*
 * Maps notification ids to command types. Whenever the shared View delivers a mapped id, it runs a
 * new command instance.
 */
using System;
using System.Collections.Generic;
using IceEngine.Interfaces;

namespace IceEngine.Patterns
{
	public class Controller : IController
	{
		private readonly IView view;
		private readonly Dictionary<int, Type> commandMap = new Dictionary<int, Type>();

		public Controller(IView view)
		{
			this.view = view;
		}

		public void ExecuteCommand(INotification notification)
		{
			Type commandType;
			if (commandMap.TryGetValue(notification.Name, out commandType))
				((ICommand)Activator.CreateInstance(commandType)).Execute(notification);
		}

		public void RegisterCommand(int notificationName, Type commandType)
		{
			// Only the first mapping for an id adds an observer; later calls just replace the
			// type.
			if (!commandMap.ContainsKey(notificationName))
				view.RegisterObserver(notificationName, new Observer(ExecuteCommand, this));
			commandMap[notificationName] = commandType;
		}

		public void RemoveCommand(int notificationName)
		{
			// The observer, matched by this as context, is removed only if a mapping existed.
			if (commandMap.Remove(notificationName))
				view.RemoveObserver(notificationName, this);
		}

		public bool HasCommand(int notificationName)
		{
			return commandMap.ContainsKey(notificationName);
		}
	}
}
