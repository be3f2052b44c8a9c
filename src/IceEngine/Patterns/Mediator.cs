/*
 * Base class for mediators: a name that keys it in View, an optional view component, and empty
 * hooks that View calls. Its SendNotification helpers always go through Facade.Instance.
 */
using System;
using System.Collections.Generic;
using IceEngine.Interfaces;

namespace IceEngine.Patterns
{
	public class Mediator : IMediator, INotifier
	{
		/// <summary>
		/// Every mediator built this way shares name 0, so View keeps only the first one
		/// registered.
		/// </summary>
		public Mediator() : this(0)
		{
		}

		public Mediator(int name, object viewComponent = null)
		{
			MediatorName = name;
			ViewComponent = viewComponent;
		}

		public int MediatorName { get; protected set; }
		public object ViewComponent { get; set; }

		/// <summary>
		/// An empty list means View registers no observers for this mediator.
		/// </summary>
		public virtual IList<int> ListNotificationInterests() { return new List<int>(); }
		public virtual void HandleNotification(INotification notification) { }
		public virtual void OnRegister() { }
		public virtual void OnRemove() { }

		public void SendNotification(int notificationName) { Facade.Instance.SendNotification(notificationName); }
		public void SendNotification(int notificationName, object body) { Facade.Instance.SendNotification(notificationName, body); }
		public void SendNotification(int notificationName, Action action) { Facade.Instance.SendNotification(notificationName, action); }
		public void SendNotification(int notificationName, object body, string type) { Facade.Instance.SendNotification(notificationName, body, type); }
	}
}
