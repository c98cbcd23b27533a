/*
 * Loads levels from Resources as JSON text and character animators by enum name, and saves or
 * loads any serializable object as BSON in the file persistentDataPath/name.extension. JSON and
 * BSON go through the same Replace settings. Check CheckIfDataFileExists before LoadDataFromBson,
 * since opening a missing file throws.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using PixelRun.LevelCreator;
using UnityEngine;

namespace PixelRun
{
	/// <summary>
	/// Loads the game's assets and keeps data files (BSON) in the persistent data folder.
	/// </summary>
	public static class ResourcesUtility
	{
		#region Fields
		// Replace: lists filled by a constructor are not added to when a file is read.
		private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
		/// <summary>
		/// A single serializer built from the same settings serves every BSON read and write.
		/// </summary>
		private static readonly JsonSerializer         _serializer = JsonSerializer.Create(_settings);
		#endregion

		#region Assets
		public static LevelData LoadLevel(GameScenes world, int level)
		{
			// Level 3 of a world whose enum name is W is read from Levels/W/3; Resources.Load
			// gives null for a missing asset, so asset.text then throws.
			TextAsset asset = Resources.Load<TextAsset>(string.Format("Levels/{0}/{1}", world, level));
			return ConvertJsonToData<LevelData>(asset.text);
		}

		public static AnimatorOverrideController LoadCharacterAnimator(Character character)
		{
			return Resources.Load<AnimatorOverrideController>(string.Format("Characters/{0}", character));
		}
		#endregion

		#region Data files
		private static string GetFilePath(string name, string extension)
		{
			return Path.Combine(Application.persistentDataPath, string.Format("{0}.{1}", name, extension));
		}

		public static bool CheckIfDataFileExists(string name, string extension)
		{
			return File.Exists(GetFilePath(name, extension));
		}

		public static void SaveDataToBson<T>(T data, string name, string extension)
		{
			// File.Create truncates an existing file, so every save replaces the whole file.
			using (FileStream stream = File.Create(GetFilePath(name, extension)))
			using (BsonDataWriter writer = new BsonDataWriter(stream))
			{
				_serializer.Serialize(writer, data);
			}
		}

		public static T LoadDataFromBson<T>(string name, string extension)
		{
			using (FileStream stream = File.OpenRead(GetFilePath(name, extension)))
			using (BsonDataReader reader = new BsonDataReader(stream))
			{
				return _serializer.Deserialize<T>(reader);
			}
		}
		#endregion

		#region JSON
		public static bool IsValidJSON(string json)
		{
			// json must not be null, since Trim would throw.
			json = json.Trim();
			// Only objects and arrays pass this shape check: "42" is rejected here although
			// JToken.Parse would accept it.
			if (!(json.StartsWith("{") && json.EndsWith("}")) && !(json.StartsWith("[") && json.EndsWith("]")))
			{
				return false;
			}

			try
			{
				// The parsed token is discarded; only whether parsing throws a JsonReaderException
				// matters.
				JToken.Parse(json);
				return true;
			}
			catch (JsonReaderException)
			{
				return false;
			}
		}

		public static T ConvertJsonToData<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, _settings);
		}
		#endregion
	}
}
