// Stand-in for the engine (Unity): the serialization and component attributes.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type _type0;
		internal readonly Type _type1;
		internal readonly Type _type2;

		/// <summary>
		/// Unity has separate one-, two- and three-type constructors; this stub uses optional
		/// parameters.
		/// </summary>
		public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
		{
			_type0 = requiredComponent;
			_type1 = requiredComponent2;
			_type2 = requiredComponent3;
		}
	}
}
