/*
 * Single entry point that registers, looks up, removes and checks proxies, commands and mediators,
 * each keyed by an integer name. It sends notifications through the inherited INotifier methods
 * and broadcasts a built notification through NotifyObservers.
 */
using System;

namespace IceEngine.Interfaces
{
	public interface IFacade : INotifier
	{
		void RegisterProxy(IProxy proxy);
		IProxy RetrieveProxy(int proxyName);
		IProxy RemoveProxy(int proxyName);
		bool HasProxy(int proxyName);
		
		void RegisterCommand(int notificationName, Type commandType);
		void RemoveCommand(int notificationName);
		bool HasCommand(int notificationName);
		
		void RegisterMediator(IMediator mediator);
		IMediator RetrieveMediator(int mediatorName);
		IMediator RemoveMediator(int mediatorName);
		bool HasMediator(int mediatorName);
		
		void NotifyObservers(INotification note);
	}
}
