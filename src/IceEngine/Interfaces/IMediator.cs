/*
 * Contract for a view mediator: an integer name, a view component, the integer notifications it
 * wants, a handler, and register and remove hooks.
 */
using System.Collections.Generic;


namespace IceEngine.Interfaces
{
	public interface IMediator
	{
		int MediatorName
		{get;}
		
		object ViewComponent
		{get;set;}
		
		IList<int> ListNotificationInterests();
		
		void HandleNotification(INotification notification);
		
		void OnRegister();
		
		void OnRemove();
	}
}
