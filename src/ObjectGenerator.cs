/*
 * Each call makes a new, unparented object named after the brush category, with the requested
 * LevelObject type added.
 */
using PixelRun.LevelCreator;
using UnityEngine;

namespace PixelRun
{
	public class ObjectGenerator : MonoBehaviour
	{
		#region Logic
		public T GetLevelObject<T>(BrushCategory category) where T : LevelObject
		{
			return new GameObject(category.ToString()).AddComponent<T>();
		}
		#endregion
	}
}
