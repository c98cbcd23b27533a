/*
 * Keeps the game's state across scenes. Awake loads PlayerData and one WorldSaveData per world
 * from BSON files, and every change to player data is written back at once through SyncPlayerData.
 * Start initialises PluginsManager, then shows the splash window for SplashScreenTime. The current
 * world sets WorldIndex, which indexes the per-world leaderboard and achievement id lists.
 * Achievements are counted against targets from _achievements and reported to PluginsManager as
 * percentages, and scenes are loaded by their enum name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using PixelRun.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PixelRun
{
	/// <summary>
	/// The game's state across scenes: the world and level played, the player's data and each
	/// world's save data (BSON files), achievements and scene loading.
	/// </summary>
	[Prefab("GameManager")]
	public class GameManager : SingletonMonoBehaviour<GameManager>
	{
		#region Fields
		/// <summary>
		/// Player data is saved under this name with the dat extension; each world's save uses its
		/// scene name instead.
		/// </summary>
		private const string PlayerDataFile = "PlayerData";
		private const string DataExtension  = "dat";

		[SerializeField]
		private float             _splashScreenTime;
		[SerializeField]
		private List<Achievement> _achievements;
		// Per world, indexed by WorldIndex (Forest first).
		[SerializeField]
		private List<string>      _worldLeaderboardIds;
		[SerializeField]
		private List<string>      _worldAchievementIds;
		[SerializeField]
		private List<string>      _worldCoinsAchievementIds;

		private GameScenes _worldScene = GameScenes.Forest;
		private int        _levelNumber;
		private MenuType   _defaultMenu;
		private PlayerData _playerData;
		private Dictionary<GameScenes, WorldSaveData> _saveData;
		#endregion

		#region Properties
		public GameScenes WorldScene
		{
			get { return _worldScene; }
			set { _worldScene = value; }
		}

		public int LevelNumber
		{
			get { return _levelNumber; }
			set { _levelNumber = value; }
		}

		public MenuType DefaultMenu
		{
			get { return _defaultMenu; }
			set { _defaultMenu = value; }
		}

		public PlayerData PlayerData
		{
			get { return _playerData; }
		}

		public Dictionary<GameScenes, WorldSaveData> SaveData
		{
			get { return _saveData; }
		}

		public int PlayerCoins
		{
			get { return _playerData.Coins; }
			// Every change is saved to disk at once.
			set
			{
				_playerData.Coins = value;
				SyncPlayerData();
			}
		}

		public float SplashScreenTime
		{
			get { return _splashScreenTime; }
		}

		public string Version
		{
			get { return Application.version; }
		}

		public int WorldIndex
		{
			// Menu is 0, so Forest gives 0 and Cave gives 2; the per-world id lists need a world
			// scene, since the Menu gives -1.
			get { return (int)_worldScene - 1; }
		}

		public int CharacterIndex
		{
			// The scene's enum value, e.g. 1 for Forest.
			get { return (int)_worldScene; }
		}

		public int TotalGameScenesCount
		{
			// Counts Menu too, so this is 4.
			get { return Enum.GetValues(typeof(GameScenes)).Length; }
		}

		public int TotalCharactersCount
		{
			get { return Enum.GetValues(typeof(Character)).Length; }
		}

		public string WorldName
		{
			get { return LocalizedWorldName(_worldScene); }
		}

		public string WorldLeaderboardId
		{
			get { return _worldLeaderboardIds[WorldIndex]; }
		}

		public string WorldAchievementId
		{
			get { return _worldAchievementIds[WorldIndex]; }
		}

		public string WorldCoinsAchievementId
		{
			get { return _worldCoinsAchievementIds[WorldIndex]; }
		}

		public bool ShouldShowTutorial
		{
			// Phases 0 to 4 show the tutorial; 5 or more means it is done.
			get { return GameSettings.TutorialPhase < 5; }
		}
		#endregion

		#region Main
		private void Awake()
		{
			_playerData = ResourcesUtility.CheckIfDataFileExists(PlayerDataFile, DataExtension)
				? ResourcesUtility.LoadDataFromBson<PlayerData>(PlayerDataFile, DataExtension)
				: new PlayerData();

			// One save per world; a level entry for every level file, only the first one open.
			_saveData = new Dictionary<GameScenes, WorldSaveData>();
			// Runs Forest, Castle and Cave, skipping Menu.
			for (GameScenes world = GameScenes.Forest; (int)world < TotalGameScenesCount; world++)
			{
				string name = world.ToString();
				WorldSaveData data = ResourcesUtility.CheckIfDataFileExists(name, DataExtension)
					? ResourcesUtility.LoadDataFromBson<WorldSaveData>(name, DataExtension)
					: new WorldSaveData();

				// A save with 2 level entries and 5 level files gains 3 locked entries; entries
				// already saved keep their state.
				int levelsCount = Resources.LoadAll<TextAsset>("Levels/" + name).Length;
				while (data.Levels.Count < levelsCount)
				{
					data.Levels.Add(new LevelSaveData { Locked = data.Levels.Count > 0 });
				}

				_saveData[world] = data;
			}
		}

		private void Start()
		{
			// Init runs before authentication, and the sign-in result is ignored.
			PluginsManager.Instance.Init();
			PluginsManager.Instance.AuthenticateAtGameService(success => { });

			StartCoroutine(ShowSplashScreen());
		}

		private IEnumerator ShowSplashScreen()
		{
			SplashScreen splashScreen = UIManager.Instance.GetWindow<SplashScreen>();
			UIManager.Instance.OpenWindow(splashScreen);

			// GameHost runs the engine for this time plus half a second, so the splash has closed
			// before a world loads.
			yield return new WaitForSeconds(_splashScreenTime);

			splashScreen.Close();
		}
		#endregion

		#region Logic
		public void LoadSceneAsync(GameScenes scene)
		{
			// Scene names must equal the enum names.
			SceneManager.LoadSceneAsync(scene.ToString());
		}

		public void SyncPlayerData()
		{
			ResourcesUtility.SaveDataToBson(_playerData, PlayerDataFile, DataExtension);
		}

		public string LocalizedWorldName(GameScenes world)
		{
			return ScriptLocalization.Get(world.ToString());
		}

		public bool IsWorldUnlocked(GameScenes world)
		{
			// Forest is always open, whatever the saved data holds.
			return world == GameScenes.Forest || _playerData.UnlockedWorlds.Contains(world);
		}

		public void UnlockWorld(GameScenes world)
		{
			_playerData.UnlockedWorlds.Add(world);
			SyncPlayerData();
		}

		public bool IsWorldCompleted(GameScenes world)
		{
			return _playerData.CompletedWorlds.Contains(world);
		}

		public void CompleteWorld(GameScenes world)
		{
			_playerData.CompletedWorlds.Add(world);
			SyncPlayerData();
		}

		public bool IsCharacterUnlocked(int character)
		{
			return _playerData.UnlockedCharacters.Contains(character);
		}

		public void UnlockCharacter(int character)
		{
			_playerData.UnlockedCharacters.Add(character);
			SyncPlayerData();
		}

		public bool IsItemPurchased(string id)
		{
			return _playerData.PurchasedItems.Contains(id);
		}

		public void AddPurchasedItem(string id)
		{
			_playerData.PurchasedItems.Add(id);
			SyncPlayerData();
		}

		public Achievement GetAchievementById(string id)
		{
			return _achievements.Find(achievement => achievement.Id == id);
		}

		public bool IsAchievementUnlocked(string id)
		{
			return _playerData.UnlockedAchievements.Contains(id);
		}

		/// <summary>
		/// Reports count as a percentage of the target; unlocks the achievement once count reaches it.
		/// </summary>
		public void IncrementAchievement(string id, int count, Action<bool> callback = null)
		{
			// id must be in _achievements, because an unknown id finds null.
			Achievement achievement = GetAchievementById(id);
			if (count >= achievement.TargetCount && !IsAchievementUnlocked(id))
			{
				_playerData.UnlockedAchievements.Add(id);
				SyncPlayerData();
			}

			// Float division: 20 of 30 reports 66.67, and any count past the target reports 100.
			float progress = Math.Min(100f, 100f * count / achievement.TargetCount);
			// A null callback is swapped for a no-op, so PluginsManager always gets one.
			PluginsManager.Instance.IncrementAchievement(id, progress, callback ?? (success => { }));
		}

		public void ReportScore(string id, int score, Action<bool> callback = null)
		{
			PluginsManager.Instance.ReportScore(id, score, callback ?? (success => { }));
		}

		public void MakeDeeplinkAction(string action)
		{
			// Only the shop action does anything; other deeplink actions are ignored.
			if (action == PluginsManager.ShopKey)
			{
				UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
			}
		}
		#endregion
	}
}
