/*
 * Contract for a named data holder with register and remove hooks.
 */
namespace IceEngine.Interfaces
{
	public interface IProxy
	{
		int ProxyName { get; }
		object Data { get; set; }
		
		void OnRegister();
		void OnRemove();
	}
}
