// Stand-in for the engine (Unity): Resources, read from the Resources folder beside the program.
// A GameObject is a prefab file <path>.json: { "ComponentType": { "field": value, ... }, ... }.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		private static readonly JsonSerializer Serializer = new JsonSerializer
		{
			ContractResolver = new SerializedFieldsResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		// A text file or prefab when there is one; any other asset is a blank one named after the path.
		public static T Load<T>(string path) where T : Object
		{
			Type type = typeof(T);
			if (type == typeof(TextAsset))
			{
				string file = FindFile(path, null);
				return file == null ? null : (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			if (type == typeof(GameObject) || type.IsSubclassOf(typeof(Component)))
			{
				string file = FindFile(path, ".json");
				if (file == null)
				{
					return null;
				}
				GameObject prefab = Build(Path.GetFileName(path), File.ReadAllText(file), true);
				return type == typeof(GameObject) ? (T)(Object)prefab : prefab.GetComponent<T>();
			}
			// Unity's Load gives null when nothing is found at the path. This stub makes a new
			// blank asset whether or not a file exists.
			T asset = (T)Activator.CreateInstance(type, true);
			asset.name = Path.GetFileName(path);
			return asset;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Path.Combine(Root, path);
			if (!Directory.Exists(folder))
			{
				return new T[0];
			}
			return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
				.Select(f => Path.GetRelativePath(Root, Path.ChangeExtension(f, null)).Replace('\\', '/'))
				.OrderBy(f => f, StringComparer.Ordinal)
				.Select(Load<T>)
				.Where(a => a != null)
				.ToArray();
		}

		private static string FindFile(string path, string extension)
		{
			string folder = Path.GetDirectoryName(Path.Combine(Root, path));
			string name = Path.GetFileName(path);
			return !Directory.Exists(folder) ? null : Directory.GetFiles(folder, name + ".*")
				.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && (extension == null || Path.GetExtension(f) == extension));
		}

		// A prefab's object: its components filled from the JSON before their Awake runs.
		internal static GameObject Build(string name, string json, bool asset)
		{
			// The prefab asset reports activeSelf false here. In Unity a loaded prefab keeps the
			// active state it was saved with, and its scripts run only once it is instantiated.
			GameObject go = new GameObject(name, asset) { _activeSelf = false, _prefab = json };
			foreach (JProperty property in JObject.Parse(json).Properties())
			{
				Component component = go.AddComponent(FindType(property.Name));
				using (JsonReader reader = property.Value.CreateReader())
				{
					Serializer.Populate(reader, component);
				}
			}
			if (!asset)
			{
				go.SetActive(true);
			}
			return go;
		}

		private static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => !a.IsDynamic)
				.SelectMany(a => a.GetTypes())
				.First(t => (t.Name == name || t.FullName == name) && t.IsSubclassOf(typeof(Component)));
		}

		// Public members and private [SerializeField] fields, as the engine serializes them.
		private class SerializedFieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = base.GetSerializableMembers(objectType);
				for (Type t = objectType; t != null; t = t.BaseType)
				{
					members.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic)
						.Where(f => f.IsDefined(typeof(SerializeField))));
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				if (member is FieldInfo)
				{
					property.Writable = true;
				}
				return property;
			}
		}
	}
}
