/*
 * Command base whose Execute does nothing; Controller creates subclasses per notification.
 */
using IceEngine.Interfaces;

namespace IceEngine.Patterns
{
	public class SimpleCommand : ICommand
	{
		public virtual void Execute(INotification notification) { }
	}
}
