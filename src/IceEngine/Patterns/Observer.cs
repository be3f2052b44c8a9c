/*
 * Pairs a callback with a context object; View uses the context to find which entries to remove.
 */
using System;
using IceEngine.Interfaces;

namespace IceEngine.Patterns
{
	public class Observer : IObserver
	{
		public Observer(Action<INotification> notifyMethod, object notifyContext)
		{
			NotifyMethod = notifyMethod;
			NotifyContext = notifyContext;
		}

		public Action<INotification> NotifyMethod { get; set; }
		public object NotifyContext { get; set; }

		public void NotifyObserver(INotification notification)
		{
			NotifyMethod(notification);
		}

		public bool CompareNotifyContext(object obj)
		{
			// Reference comparison on object: GameMediator and Controller pass themselves, so only
			// their own entries match.
			return NotifyContext == obj;
		}
	}
}
