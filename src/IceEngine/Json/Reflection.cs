/*
 * Declares a delegate type that reads a value from a target object.
 */
namespace IceEngine.Json
{
	public class Reflection
	{
		public delegate object GenericGetter(object target);
	}
}
