/*
 * Keeps observers per integer notification name and mediators by integer name. NotifyObservers
 * delivers a notification to the observers registered under its name, and RemoveObserver
 * identifies the observer by its notify context.
 */
using System;

namespace IceEngine.Interfaces
{
	public interface IView
	{
		void RegisterObserver(int notificationName, IObserver observer);
		void RemoveObserver(int notificationName, object notifyContext);
		void NotifyObservers(INotification note);
		
		void RegisterMediator(IMediator mediator);
		IMediator RetrieveMediator(int mediatorName);
		IMediator RemoveMediator(int mediatorName);
		bool HasMediator(int mediatorName);
	}
}
