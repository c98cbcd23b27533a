/*
 * Stands in for the engine's scenes in a console run. Start builds the kept Chartboost,
 * AudioManager and UIManager objects and one object for each concrete Window, hands BuildScene to
 * EngineLoop, runs the loop through the splash and then loads the chosen world. Fill and Make walk
 * a component's [SerializeField] fields and supply child objects, resource sprites or the fixed
 * _sceneValues for whatever is unset, so scripts find references as a scene would give them.
 * Execute then turns each typed command into a wait, a method call, a message or a report, finding
 * targets by exact type name under _ui, PluginsManager and the current level roots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ChartboostSDK;
using Facebook.Unity;
using PixelRun.UI;
using UnityEngine;
using UnityEngine.UI;

namespace PixelRun.Host
{
	/// <summary>
	/// Builds what the game's scenes would hold (the engine's part) and runs the typed commands.
	/// </summary>
	public static class GameHost
	{
		#region Fields
		/// <summary>
		/// Used with DeclaredOnly while walking base types, because without it the private fields
		/// of base classes are not returned.
		/// </summary>
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Scene values that the scenes would give the windows and widgets.</summary>
		private static readonly Dictionary<string, object> _sceneValues = new Dictionary<string, object>
		{
			{ "SplashScreen._developerText", "A pixel team game" },
			{ "SplashScreen._publisherText", "Published by Pixel Publisher" },
			{ "SplashScreen._blinkText", "_ " },
			{ "SplashScreen._delayAfterFinished", 0.5f },
			{ "SplashScreen._developerCharsPerTime", 2 },
			{ "SplashScreen._publishCharsPerTime", 2 },
			{ "ControlTypePopup._dismissDelay", 2f },
			{ "CompleteMenu._animationDelay", 0.2f },
			{ "CompleteMenu._flaskAnimationTime", 1f },
			{ "CompleteMenu._textRowsAppearDelay", 0.2f },
			{ "CompleteMenu._scrollMonsterPointIntervalMin", 2f },
			{ "CompleteMenu._scrollMonsterPointIntervalMax", 4f },
			{ "VideoShareButton._animationInterval", 0.5f },
			{ "Shop._maxTitleLength", 12 },
			{ "Shop._overflowFontSize", 24 },
			{ "SystemPopup._coinsReceivedColor", Color.green },
			{ "SystemPopup._coinsSpendColor", Color.red },
		};

		/// <summary>
		/// Roots of the current level, cleared on Start and on each scene build, so Active and Show
		/// see only the latest scene.
		/// </summary>
		private static readonly List<GameObject> _sceneRoots = new List<GameObject>();
		/// <summary>
		/// Parent of every window; PathOf stops its paths here.
		/// </summary>
		private static GameObject _ui;
		#endregion

		#region Start
		public static void Start(string world, int level, string link)
		{
			FB.LaunchUrl = link;
			_sceneRoots.Clear();

			GameObject chartboost = new GameObject("Chartboost");
			chartboost.AddComponent<Chartboost>();
			UnityEngine.Object.DontDestroyOnLoad(chartboost);

			GameObject audio = new GameObject("AudioManager");
			// Created inactive so AddComponent defers the AudioManager's Awake until Fill has set
			// its sources; activating it then runs Awake with them in place.
			audio.SetActive(false);
			Fill(audio.AddComponent<AudioManager>(), 0);
			audio.SetActive(true);
			UnityEngine.Object.DontDestroyOnLoad(audio);

			BuildUI();

			EngineLoop.SceneBuilder = BuildScene;

			GameManager manager = SingletonMonoBehaviour<GameManager>.Instance;
			// Covers the splash, which GameManager.ShowSplashScreen closes after SplashScreenTime,
			// plus half a second of margin.
			EngineLoop.Run(manager.SplashScreenTime + 0.5f);

			// Enum.Parse throws for a name outside GameScenes, such as a misspelt world.
			manager.WorldScene = (GameScenes)Enum.Parse(typeof(GameScenes), world);
			manager.LevelNumber = level;
			manager.LoadSceneAsync(manager.WorldScene);
			EngineLoop.Run(0.1f);
		}

		private static void BuildUI()
		{
			_ui = new GameObject("UIManager");
			_ui.AddComponent<UIManager>();
			UnityEngine.Object.DontDestroyOnLoad(_ui);

			// Every concrete Window subclass in Window's assembly gets one object, so a new window
			// class needs no change here.
			IEnumerable<Type> windows = typeof(Window).Assembly.GetTypes()
				.Where(t => t.IsSubclassOf(typeof(Window)) && !t.IsAbstract);
			foreach (Type type in windows)
			{
				GameObject window = new GameObject(type.Name);
				// Left inactive, so the window starts closed and its Awake waits until the object
				// is activated.
				window.SetActive(false);
				window.transform.parent = _ui.transform;
				Fill(Add(window, type), 0);
			}
		}

		/// <summary>
		/// The Menu scene builds no level and hides the HUD; any other scene gets one GameEngine
		/// root wired by hand.
		/// </summary>
		private static void BuildScene(string scene)
		{
			_sceneRoots.Clear();
			HUDMenu hud = SingletonMonoBehaviour<UIManager>.Instance.GetWindow<HUDMenu>();
			Console.WriteLine("[Scene] " + scene);

			if (scene == GameScenes.Menu.ToString())
			{
				hud.gameObject.SetActive(false);
				return;
			}

			GameObject root = new GameObject("GameEngine");
			// Kept inactive while references are set, so no Awake or OnEnable sees a missing
			// field; it is activated last.
			root.SetActive(false);

			Player player = Child<Player>(root, "Player");
			// The controller sits on the player's own object, and the animator is the one Child
			// added.
			Set(player, "_controller", player.gameObject.AddComponent<PlayerController>());
			Set(player, "_animator", player.GetComponent<Animator>());
			FollowCamera camera = Child<FollowCamera>(root, "Camera");
			Set(camera, "_target", player);

			GameEngine engine = root.AddComponent<GameEngine>();
			Set(engine, "_camera", camera);
			Set(engine, "_deathZone", Child<DeathZoneController>(root, "DeathZone"));
			// Three platform sprites, loaded as Platforms/0 to Platforms/2.
			Set(engine, "_platformSprites", Enumerable.Range(0, 3).Select(i => Resources.Load<Sprite>("Platforms/" + i)).ToList());
			Set(engine, "_player", player);
			Set(engine, "_portal", Child<Portal>(root, "Portal"));
			Set(engine, "_objectGenerator", Child<ObjectGenerator>(root, "ObjectGenerator"));

			_sceneRoots.Add(root);
			hud.gameObject.SetActive(true);
			root.SetActive(true);
		}

		/// <summary>
		/// Each child gets an Animator before T so T can find it, and is filled at depth 1, so its
		/// own widgets may nest three levels deeper.
		/// </summary>
		private static T Child<T>(GameObject parent, string name) where T : Component
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			child.AddComponent<Animator>();
			T component = child.AddComponent<T>();
			Fill(component, 1);
			return component;
		}
		#endregion

		#region Filling
		private static Component Add(GameObject owner, Type type)
		{
			// The IsGenericMethod test skips the non-generic AddComponent overload; the generic
			// one is closed over the runtime type.
			MethodInfo add = typeof(GameObject).GetMethods().First(m => m.Name == "AddComponent" && m.IsGenericMethod);
			return (Component)add.MakeGenericMethod(type).Invoke(owner, null);
		}

		private static void Set(object target, string field, object value)
		{
			// FindField returns null when no class in the chain declares the name, so field must
			// match a real field exactly.
			FindField(target.GetType(), field).SetValue(target, value);
		}

		private static FieldInfo FindField(Type type, string name)
		{
			// Walks up one class at a time with DeclaredOnly, so a private field declared in a
			// base class is found.
			for (; type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (field != null)
				{
					return field;
				}
			}

			return null;
		}

		/// <summary>
		/// Fills the unset [SerializeField] references of a component as its scene would: new child
		/// objects for widgets, blank placeholders for art, the scene values above.
		/// </summary>
		private static void Fill(Component component, int depth)
		{
			// Stops before MonoBehaviour, so fields of every game class in between, such as a
			// shared window or singleton base, are filled too.
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(Members | BindingFlags.DeclaredOnly))
				{
					// Public fields without [SerializeField] are left alone.
					if (field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}

					object sceneValue;
					if (_sceneValues.TryGetValue(type.Name + "." + field.Name, out sceneValue))
					{
						// Scene values win over anything already in the field.
						field.SetValue(component, sceneValue);
						continue;
					}

					object value = field.GetValue(component);
					// Any set value, including a boxed number or bool, counts as given, so
					// value-type fields keep their defaults; an empty list or array counts as
					// unset.
					if (value != null && !(value is IList list && list.Count == 0))
					{
						continue;
					}

					object made = Make(component, field.Name, field.FieldType, depth);
					// Make returns null for types it cannot build, leaving the field as it was.
					if (made != null)
					{
						field.SetValue(component, made);
					}
				}
			}
		}

		private static object Make(Component owner, string name, Type type, int depth)
		{
			if (type == typeof(Sprite))
			{
				// Art comes from Resources under OwnerType/field, e.g. Shop/_icon, and is null
				// when no such asset exists.
				return Resources.Load<Sprite>(owner.GetType().Name + "/" + name);
			}

			if (type == typeof(GameObject))
			{
				GameObject child = new GameObject(name);
				child.transform.parent = owner.transform;
				return child;
			}

			// Only components from outside GameEngine's namespace, such as UI widgets, are created
			// here; game components are wired by Set. The depth check stops nesting after four
			// levels.
			if (typeof(Component).IsAssignableFrom(type) && type.Namespace != typeof(GameEngine).Namespace && depth < 4)
			{
				GameObject child = new GameObject(name);
				child.transform.parent = owner.transform;
				Component component = Add(child, type);
				Fill(component, depth + 1);
				return component;
			}

			// Arrays and List<T> of sprites, objects or components get elements; any other element
			// type gives null.
			Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element == null || !(element == typeof(Sprite) || element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element)))
			{
				return null;
			}

			// Sixteen sprites, one ShopItem per entry of PluginsManager.InAppItems, and three of
			// anything else.
			int count = element == typeof(Sprite) ? 16 : element == typeof(ShopItem) ? PluginsManager.Instance.InAppItems.Count : 3;
			IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
			for (int i = 0; i < count; i++)
			{
				// Elements share the parent's depth and are named by index, e.g. _rows0, _rows1,
				// _rows2; an element Make cannot build is added as null.
				object item = Make(owner, name + i, element, depth);
				if (item is GameObject row && element == typeof(GameObject))
				{
					// GameObject elements start inactive, so Active and Show ignore them until the
					// game activates them.
					row.SetActive(false);
				}

				items.Add(item);
			}

			if (!type.IsArray)
			{
				return items;
			}

			// The array is copied from the list at the same length.
			Array array = Array.CreateInstance(element, count);
			items.CopyTo(array, 0);
			return array;
		}
		#endregion

		#region Commands
		/// <summary>
		/// The first word picks the command: 'click Shop Buy 2' calls Buy(2) on the first active
		/// Shop, and 'touch Gem 1' touches the second active Gem. An empty line has no first word,
		/// and Program skips such lines before calling.
		/// </summary>
		public static void Execute(string line)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (words[0])
			{
				case "wait":
					// Invariant culture, so 'wait 0.5' reads half a second on any locale.
					EngineLoop.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
					break;

				case "click":
					Click(Find(words[1], 0), words[2], words.Skip(3).ToArray());
					break;

				case "touch":
					Touch(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
					break;

				case "send":
					Find(words[1], 0).gameObject.SendMessage(words[2]);
					break;

				case "pause":
					EngineLoop.Pause(true);
					break;

				case "resume":
					EngineLoop.Pause(false);
					break;

				case "push":
					// Each key=value word becomes an entry. A word with no '=' maps to an empty
					// string, only the text between the first and second '=' is kept, and a
					// repeated key throws.
					Dictionary<string, object> data = words.Skip(1).Select(w => w.Split('=')).ToDictionary(p => p[0], p => (object)(p.Length > 1 ? p[1] : string.Empty));
					OneSignal.Receive("push", data);
					break;

				case "rate":
					UniRate.Instance.Answer(words[1]);
					break;

				case "show":
					Console.Write(Show());
					break;

				default:
					// Program prints this message and goes on with the next line.
					throw new ArgumentException("unknown command: " + words[0]);
			}
		}

		/// <summary>The active components of a type, the open windows' first, then the kept PluginsManager's (the menu's service buttons), then the scene's.</summary>
		public static List<MonoBehaviour> Active(string typeName)
		{
			// _ui is null before BuildUI, and Unity's == treats destroyed roots as null, so both
			// are skipped. Matching uses the exact runtime type name, so a base-class name finds
			// no subclasses, and inactive objects are left out.
			IEnumerable<GameObject> roots = new[] { _ui, PluginsManager.Instance.gameObject }.Concat(_sceneRoots);
			return roots.Where(r => r != null)
				.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(false))
				.Where(c => c.GetType().Name == typeName)
				.ToList();
		}

		private static MonoBehaviour Find(string typeName, int index)
		{
			List<MonoBehaviour> found = Active(typeName);
			// index counts in Active's order, windows first.
			if (index >= found.Count)
			{
				throw new ArgumentException("no active " + typeName + " #" + index);
			}

			return found[index];
		}

		private static void Click(MonoBehaviour target, string method, string[] args)
		{
			// Only public instance methods are found, and an overloaded name makes GetMethod
			// throw.
			MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
			if (info == null)
			{
				throw new ArgumentException("no method " + method + " on " + target.GetType().Name);
			}

			// A callback parameter prints what the game calls it with, as the menu's code would receive it.
			Action<bool> callback = result => Console.WriteLine("[Host] " + method + " " + result);
			// args are indexed by parameter position, so a callback placed before other parameters
			// still needs a placeholder word. Enums parse by name and other types go through
			// Convert.ChangeType, e.g. '3' for an int.
			object[] values = info.GetParameters()
				.Select((p, i) => p.ParameterType == typeof(Action<bool>) ? callback : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType))
				.ToArray();
			// Invoke wraps exceptions thrown by the method, which is why Program prints the inner
			// message.
			info.Invoke(target, values);
		}

		private static void Touch(string typeName, int index)
		{
			// A level must be built first: in the Menu scene there is no Player to take the
			// message.
			Player player = UnityEngine.Object.FindObjectOfType<Player>();
			Collider2D collider = Find(typeName, index).GetComponent<Collider2D>();
			// Simulates the player touching the target's collider, which LevelObject's
			// RequireComponent adds.
			player.gameObject.SendMessage("OnTriggerEnter2D", collider);
		}

		/// <summary>The open windows, every visible text and the coins.</summary>
		public static string Show()
		{
			StringBuilder text = new StringBuilder();
			// Only active windows are listed, by type name.
			IEnumerable<string> windows = _ui.GetComponentsInChildren<Window>(false).Select(w => w.GetType().Name);
			text.AppendLine("Windows: " + string.Join(", ", windows));

			foreach (Text label in _ui.GetComponentsInChildren<Text>(false))
			{
				if (!string.IsNullOrEmpty(label.text))
				{
					// Newlines are escaped so each text stays on one line.
					text.AppendLine(string.Format("  {0}: {1}", PathOf(label.transform), label.text.Replace("\n", "\\n")));
				}
			}

			foreach (UIButton button in _ui.GetComponentsInChildren<UIButton>(false))
			{
				text.AppendLine(string.Format("  {0}: {1}", PathOf(button.transform), button.Interactable ? "enabled" : "disabled"));
			}

			foreach (LevelObject item in _sceneRoots.Where(r => r != null).SelectMany(r => r.GetComponentsInChildren<LevelObject>(false)))
			{
				// Positions print with at most one decimal, so 12.34,5 shows as 12.3,5.
				text.AppendLine(string.Format("  {0} at {1:0.#},{2:0.#}{3}", item.GetType().Name, item.Position.x, item.Position.y, item.IsFake ? " (fake)" : string.Empty));
			}

			text.AppendLine("Coins: " + SingletonMonoBehaviour<GameManager>.Instance.PlayerCoins);
			return text.ToString();
		}

		private static string PathOf(Transform item)
		{
			string path = item.gameObject.name;
			// Builds a slash path up to, but not including, the UIManager root; a Text made for a
			// field _title on the Shop window reads Shop/_title.
			for (Transform parent = item.parent; parent != null && parent != _ui.transform; parent = parent.parent)
			{
				path = parent.gameObject.name + "/" + path;
			}

			return path;
		}
		#endregion
	}
}
