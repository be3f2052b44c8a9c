/*
 * Contract for storing, retrieving, removing and checking proxies by integer name.
 */
namespace IceEngine.Interfaces
{
	public interface IModel
	{ 
		void RegisterProxy(IProxy proxy);
		IProxy RetrieveProxy(int proxyName);
		IProxy RemoveProxy(int proxyName);
		bool HasProxy(int proxyName);
	}
}
