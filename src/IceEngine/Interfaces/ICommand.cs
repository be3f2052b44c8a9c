/*
 * Contract for a command that runs with the notification that triggered it.
 */
namespace IceEngine.Interfaces
{
	public interface ICommand
	{
		void Execute(INotification notification);
	}
}
