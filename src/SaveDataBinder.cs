using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Only the given types, string, primitives, and arrays or List&lt;T&gt; of those may be bound. For
/// example, List&lt;float[]&gt; passes. Anything else, or a name that does not resolve, throws
/// SerializationException.
/// </summary>
internal sealed class SaveDataBinder : SerializationBinder
{
	public SaveDataBinder(params Type[] rootTypes)
	{
		this.rootTypes = rootTypes;
	}

	public override Type BindToType(string assemblyName, string typeName)
	{
		Type type = Type.GetType(typeName + ", " + assemblyName, false);
		if (type == null || !this.IsAllowed(type))
		{
			throw new SerializationException("Type not allowed in save data: " + typeName);
		}
		return type;
	}

	private bool IsAllowed(Type type)
	{
		if (Array.IndexOf(this.rootTypes, type) >= 0 || type == typeof(string) || type.IsPrimitive)
		{
			return true;
		}
		if (type.IsArray)
		{
			return this.IsAllowed(type.GetElementType());
		}
		return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && this.IsAllowed(type.GetGenericArguments()[0]);
	}

	private readonly Type[] rootTypes;
}
