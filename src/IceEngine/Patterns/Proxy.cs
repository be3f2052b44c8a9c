/*
 * Base data holder kept in Model under ProxyName, with empty register and remove hooks.
 */
using IceEngine.Interfaces;

namespace IceEngine.Patterns
{
	public class Proxy : IProxy
	{
		public Proxy(int name, object data = null)
		{
			ProxyName = name;
			Data = data;
		}

		public int ProxyName { get; protected set; }
		public object Data { get; set; }

		public virtual void OnRegister() { }
		public virtual void OnRemove() { }
	}
}
