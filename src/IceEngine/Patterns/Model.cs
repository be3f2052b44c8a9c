/*
 * Stores proxies by integer name and calls their register and remove hooks.
 */
using System.Collections.Generic;
using IceEngine.Interfaces;

namespace IceEngine.Patterns
{
	public class Model : IModel
	{
		private readonly Dictionary<int, IProxy> proxyMap = new Dictionary<int, IProxy>();

		public void RegisterProxy(IProxy proxy)
		{
			// A proxy with an existing name replaces the old entry, and the old proxy's OnRemove
			// is not called.
			proxyMap[proxy.ProxyName] = proxy;
			proxy.OnRegister();
		}

		public IProxy RetrieveProxy(int proxyName)
		{
			IProxy proxy;
			return proxyMap.TryGetValue(proxyName, out proxy) ? proxy : null;
		}

		public IProxy RemoveProxy(int proxyName)
		{
			IProxy proxy = RetrieveProxy(proxyName);
			// An unknown name returns null and calls no hook; otherwise the proxy leaves the map
			// before OnRemove runs.
			if (proxy != null)
			{
				proxyMap.Remove(proxyName);
				proxy.OnRemove();
			}
			return proxy;
		}

		public bool HasProxy(int proxyName)
		{
			return proxyMap.ContainsKey(proxyName);
		}
	}
}
