/*
 * The observer contract that View uses: deliver a notification and match observers by context when
 * removing them.
 */
using System;

namespace IceEngine.Interfaces
{
	public interface IObserver
	{
		Action<INotification> NotifyMethod { set; }
		object NotifyContext { set; }

		void NotifyObserver(INotification notification);
		bool CompareNotifyContext(object obj);
	}
}
