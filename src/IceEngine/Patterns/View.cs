/*
 * Keeps mediators by name and observer lists by notification id. Registering a mediator adds one
 * observer per interest, with the mediator as context, then calls OnRegister. Removing asks for
 * the interests again, drops those observers, then calls OnRemove. NotifyObservers calls,
 * synchronously, each observer listed for the id at the moment of sending.
 */
using System.Collections.Generic;
using IceEngine.Interfaces;

namespace IceEngine.Patterns
{
	public class View : IView
	{
		private readonly Dictionary<int, IMediator> mediatorMap = new Dictionary<int, IMediator>();
		private readonly Dictionary<int, List<IObserver>> observerMap = new Dictionary<int, List<IObserver>>();

		public void RegisterObserver(int notificationName, IObserver observer)
		{
			List<IObserver> list;
			if (!observerMap.TryGetValue(notificationName, out list))
				observerMap[notificationName] = list = new List<IObserver>();
			// Duplicates are allowed, so an observer added twice is called twice.
			list.Add(observer);
		}

		public void RemoveObserver(int notificationName, object notifyContext)
		{
			List<IObserver> list;
			if (!observerMap.TryGetValue(notificationName, out list)) return;
			// Removes every observer with that context for this id, not just the first one.
			list.RemoveAll(o => o.CompareNotifyContext(notifyContext));
			// Empty lists are deleted, so NotifyObservers returns early for that id.
			if (list.Count == 0) observerMap.Remove(notificationName);
		}

		public void NotifyObservers(INotification note)
		{
			List<IObserver> list;
			if (!observerMap.TryGetValue(note.Name, out list)) return;
			// 先复制：处理时观察者可能移除自己
			foreach (IObserver observer in list.ToArray())
				observer.NotifyObserver(note);
		}

		public void RegisterMediator(IMediator mediator)
		{
			// A second mediator with the same name is ignored without notice, and its OnRegister
			// never runs.
			if (mediatorMap.ContainsKey(mediator.MediatorName)) return;
			mediatorMap[mediator.MediatorName] = mediator;
			foreach (int name in mediator.ListNotificationInterests())
				RegisterObserver(name, new Observer(mediator.HandleNotification, mediator));
			// Called after the observers are added, so notifications sent from OnRegister already
			// reach the mediator.
			mediator.OnRegister();
		}

		public IMediator RetrieveMediator(int mediatorName)
		{
			IMediator mediator;
			return mediatorMap.TryGetValue(mediatorName, out mediator) ? mediator : null;
		}

		public IMediator RemoveMediator(int mediatorName)
		{
			IMediator mediator = RetrieveMediator(mediatorName);
			if (mediator == null) return null;
			// This relies on the interests being unchanged since registration; ids missing now
			// keep their observers.
			foreach (int name in mediator.ListNotificationInterests())
				RemoveObserver(name, mediator);
			mediatorMap.Remove(mediatorName);
			mediator.OnRemove();
			return mediator;
		}

		public bool HasMediator(int mediatorName)
		{
			return mediatorMap.ContainsKey(mediatorName);
		}
	}
}
