/*
 * Delegates that turn an object into a string and back, plus a record that pairs a member name and
 * type with its generic getter.
 */
using System;
using System.Reflection.Emit;
using LitJson;

namespace IceEngine.Json
{
	public delegate string Serialize(object data);
	public delegate object Deserialize(string data);

    internal struct Getters
    {
        public string Name;
        public Reflection.GenericGetter Getter;
        public Type propertyType;
    }
}
