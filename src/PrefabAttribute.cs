using System;

namespace PixelRun
{
	/// <summary>
	/// Names the prefab (in Resources) that a singleton is made from when the scene has none.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class PrefabAttribute : Attribute
	{
		#region Fields
		private readonly string _name;

		public string Name
		{
			get { return _name; }
		}
		#endregion

		public PrefabAttribute(string name)
		{
			_name = name;
		}
	}
}
