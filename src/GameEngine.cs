/*
 * Runs one level of a platform runner in a Unity scene. It builds the level from stored level data
 * and drives the pause, replay, restart and skip flows. When the player finishes the teleport into
 * the real portal, it settles coins, save data, unlocks and achievements. Start looks up the UI
 * windows, subscribes to their events and calls LoadLevel. From then on, player, portal, gem and
 * window events drive everything. Each death bumps two counters that can open an anger-management
 * window or an interstitial ad before RestartLevel runs. The pause-like flows share
 * _wasPlayerRunning and Time.timeScale, and they must be undone by their matching resume flows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using PixelRun.LevelCreator;
using PixelRun.UI;
using UnityEngine;

namespace PixelRun
{
	public class GameEngine : MonoBehaviour
	{
		#region Fields
		/// <summary>
		/// Brush positions are offset by its Center, and its IsFollowing flag decides whether
		/// ReplayGame restarts the level and how long SkipLevel waits.
		/// </summary>
		[SerializeField]
		private FollowCamera      _camera;
		[SerializeField]
		private DeathZoneController _deathZone;
		/// <summary>
		/// Indexed by each platform brush's Index, so it needs an entry for every index the level
		/// data uses.
		/// </summary>
		[SerializeField]
		private List<Sprite>      _platformSprites;
		[SerializeField]
		private Player            _player;
		/// <summary>
		/// The one real portal in the scene. Fake portal brushes get generator copies instead, and
		/// only this portal is wired to teleport events and reset by RestartLevel.
		/// </summary>
		[SerializeField]
		private Portal            _portal;
		[SerializeField]
		private ObjectGenerator   _objectGenerator;

		/// <summary>
		/// Setting it also rewrites the HUD label as collected/total, for example "2/5", so
		/// _totalGems should be final before the value is shown.
		/// </summary>
		public int GemsCollected
		{
			get { return _gemsCollected; }
			set
			{
				_gemsCollected = value;
				_hudMenu.GemLabel.text = string.Format("{0}/{1}", _gemsCollected, _totalGems);
			}
		}

		/// <summary>
		/// Setting it also refreshes the HUD death label.
		/// </summary>
		public int DeathCount
		{
			get { return _deathCount; }
			set
			{
				_deathCount = value;
				_hudMenu.DeathLabel.text = _deathCount.ToString();
			}
		}

		/// <summary>
		/// Deaths since the anger-management window last opened. It is compared with the remote
		/// threshold in ShouldShowAngerManagment and reset by every replay, restart and skip.
		/// </summary>
		private int _passedDeathsToAngerManagment;
		/// <summary>
		/// Deaths since an interstitial last triggered. It drives both the ad prefetch and the ad
		/// display in ShouldShowInterstitial.
		/// </summary>
		private int _passedDeathsToInterstitial;
		
		private AngerManagment _angerManagment;
		
		private HUDMenu      _hudMenu;
		private CompleteMenu _completeMenu;
		private PauseMenu    _pauseMenu;

		private ControlTypePopup _controlTypePopup;
		private SystemPopup      _systemPopup;
	
		private List<Gem>        _gems;

		private string _title;
		/// <summary>
		/// _cachedRewardAmount keeps the level's base reward. _rewardAmount is the working value: a
		/// skip zeroes it, CompleteLevel may raise or double it, and replay and restart copy the
		/// base back.
		/// </summary>
		private int    _cachedRewardAmount;
		private int    _rewardAmount;
		private int    _gemsCollected;
		private int    _totalGems;
		/// <summary>
		/// Passed to the complete menu so it can tell a skipped level from a played one.
		/// </summary>
		private bool   _levelSkipped;

		private int    _deathCount;
		/// <summary>
		/// Running state saved when the pause or anger window opens and restored when it closes.
		/// Replay and skip set it to false so the player stays stopped after unpausing.
		/// </summary>
		private bool   _wasPlayerRunning;
		#endregion

		#region Main
		/// <summary>
		/// Window lookups and subscriptions come before LoadLevel, because loading writes the HUD
		/// title and labels and may open the control-type or tutorial popup.
		/// </summary>
		private void Start()
		{
			_angerManagment = UIManager.Instance.GetWindow<AngerManagment>();

			_hudMenu      = UIManager.Instance.GetWindow<HUDMenu>();
			_completeMenu = UIManager.Instance.GetWindow<CompleteMenu>();
			_pauseMenu    = UIManager.Instance.GetWindow<PauseMenu>();

			_controlTypePopup = UIManager.Instance.GetWindow<ControlTypePopup>();
			_systemPopup      = UIManager.Instance.GetWindow<SystemPopup>();
				
			_angerManagment.OnSkipLevel += OnAngerManagmentSkipLevel;
			_angerManagment.OnCancel    += OnAngerManagmentCancel;
			
			_hudMenu.OnGamePause   += OnPauseGame;
			_pauseMenu.OnGameResume += OnResumeGame;
			_pauseMenu.OnSkipLevel  += OnSkipLevel;
			_pauseMenu.OnGameReplay += OnReplayGame;
			_completeMenu.OnGameRestart += OnRestartGame;
			
			_gems = new List<Gem>();
			
			LoadLevel(GameManager.Instance.WorldScene, GameManager.Instance.LevelNumber);
		}

		/// <summary>
		/// Mirrors the subscriptions made in Start and LoadLevel. Gem handlers are removed through
		/// _gems, which holds every placed gem, fake ones included.
		/// </summary>
		private void OnDestroy()
		{
			_angerManagment.OnSkipLevel -= OnAngerManagmentSkipLevel;
			_angerManagment.OnCancel    -= OnAngerManagmentCancel;
			
			_hudMenu.OnGamePause    -= OnPauseGame;
			_pauseMenu.OnGameResume -= OnResumeGame;
			_pauseMenu.OnSkipLevel  -= OnSkipLevel;
			_pauseMenu.OnGameReplay -= OnReplayGame;
			_completeMenu.OnGameRestart -= OnRestartGame;

			_portal.OnTeleportStarted  -= OnTeleportStarted;
			_portal.OnTeleportFinished -= OnTeleportFinished;
			
			_player.OnPlayerStartDying -= OnPlayerStartDying;
			_player.OnPlayerDied       -= OnPlayerDied;
			
			for (int i = 0; i < _gems.Count; i++)
			{
				_gems[i].OnPickedUp -= OnPlayerCollectedGem;
			}
		}
		#endregion

		#region Logic
		/// <summary>
		/// Loads the data for this world and level and zeroes the counters. The camera is prepared
		/// before the brush loop because every brush position is turned into a local one by
		/// subtracting _camera.Center.
		/// </summary>
		private void LoadLevel(GameScenes worldIndex, int levelIndex)
		{
			LevelData   data      = ResourcesUtility.LoadLevel(worldIndex, levelIndex);
			CharacterData character = data.Character;

			_controlTypePopup.ControlType = character.Control;
			
			_title             = data.General.Title;
			// The shown level number is one-based: IndexNumber 0 is displayed as level 1.
			_hudMenu.TitleText = string.Format("{0} {1} - \"{2}\"", ScriptLocalization.Level, data.General.IndexNumber + 1, _title);
			
			_cachedRewardAmount = data.General.RewardAmount;
			_rewardAmount       = _cachedRewardAmount; 

			_totalGems   = 0;
			DeathCount   = 0;

			_passedDeathsToAngerManagment = 0;
			_passedDeathsToInterstitial   = 0;
			
			_camera.LevelLength = new Vector2(data.Size.width, data.Size.height);
			_camera.Prepare(data.Camera);
			
			_deathZone.Prepare(data.DeathZone);
			
			List<BrushData> brushes = data.Brushes;
			for (int i = 0; i < brushes.Count; i++)
			{
				BrushData brush = brushes[i];

				switch (brush.Category)
				{
					// Reuses the scene's single player. A second character brush would move it
					// again and add its handlers a second time.
					case BrushCategory.Characters:
					{
						_player.Active     = true;
						_player.Position   = brush.Position.ToVector2() - _camera.Center;
						
						_player.OnPlayerAppeared      += OnPlayerAppeared;
						_player.OnPlayerTeleported    += OnPlayerTeleported;
						_player.OnPlayerStartDying    += OnPlayerStartDying;
						_player.OnPlayerDied          += OnPlayerDied;
						
						_player.Controller.MoveSpeed    = character.MoveSpeed;
						_player.Controller.JumpHeight   = character.JumpHeight;
						_player.Controller.TimeToJumpApex = character.TimeToJumpApex;
						_player.Controller.Type           = character.Control;
						_player.Flipped                 = brush.Flipped;
						
						// The animator comes from the character the player selected, while
						// movement values come from the level's character data.
						_player.Animator.runtimeAnimatorController = ResourcesUtility.LoadCharacterAnimator(GameManager.Instance.PlayerData.SelectedCharacter);
						_player.Prepare();
						
						break;
					}

					case BrushCategory.Misc:
					{
						Portal portal;
						// Only a non-fake portal brush uses the scene portal and hooks the
						// teleport events. Fake ones come from the generator with no handlers.
						if (!brush.IsFake)
						{
							portal = _portal;

							portal.OnTeleportStarted  += OnTeleportStarted;
							portal.OnTeleportFinished += OnTeleportFinished;
						}
						else
						{
							portal = _objectGenerator.GetLevelObject<Portal>(brush.Category);
						}
						
						portal.Active     = true;
						portal.transform.parent = transform;
						portal.Position   = brush.Position.ToVector2() - _camera.Center;
						portal.Flipped    = brush.Flipped;
						portal.IsFake     = brush.IsFake;
						
						break;
					}

					case BrushCategory.Platforms:
					{
						Platform platform = _objectGenerator.GetLevelObject<Platform>(brush.Category);
						platform.Active = true;
						platform.transform.parent = transform;
						platform.Position = brush.Position.ToVector2() - _camera.Center;
						platform.Sprite   = _platformSprites[brush.Index];
						platform.Flipped  = brush.Flipped;
						platform.IsFake   = brush.IsFake;
						
						break;
					}

					case BrushCategory.Obstacles:
					{
						Obstacle obstacle = _objectGenerator.GetLevelObject<Obstacle>(brush.Category);
						
						obstacle.Active = true;
						obstacle.transform.parent = transform;
						obstacle.Position = brush.Position.ToVector2() - _camera.Center;
						obstacle.Flipped  = brush.Flipped;
						obstacle.IsFake   = brush.IsFake;
						obstacle.RotationZ = brush.RotationZ;
						
						break;
					}

					// Every gem is subscribed and kept for restarts, but only real ones raise
					// _totalGems. For example, four gem brushes with one fake give a total of 3.
					case BrushCategory.Collectables:
					{
						Gem gem = _objectGenerator.GetLevelObject<Gem>(brush.Category);
						gem.Active = true;
						gem.transform.parent = transform;
						gem.Position = brush.Position.ToVector2() - _camera.Center;
						gem.OnPickedUp += OnPlayerCollectedGem;
						gem.IsFake = brush.IsFake;
						
						_gems.Add(gem);
						if (!gem.IsFake)
						{
							_totalGems++;
						}

						break;
					}
				}
			}

			// Set after the loop so the HUD shows 0/total with the final total.
			GemsCollected = 0;
			ShowDialog();
		}

		/// <summary>
		/// Picks what happens before play starts. Outside the tutorial, it opens the control-type
		/// popup, whose closing starts recording and the appear animation. In the tutorial, phase 0
		/// offers start or skip, phase 4 shows the closing message, and any other phase goes
		/// straight to the appear animation.
		/// </summary>
		private void ShowDialog()
		{
			if (!GameManager.Instance.ShouldShowTutorial)
			{
				// Added on every open and removed again in OnControlTypeClosed, so at most one
				// subscription stays live per opening.
				_controlTypePopup.OnClose += OnControlTypeClosed;
				UIManager.Instance.OpenWindow(_controlTypePopup);
			}
			else
			{
				switch (GameSettings.TutorialPhase)
				{
					case 0:
					{
						_systemPopup.TitleText = ScriptLocalization.Tutorial;
						_systemPopup.BodyActive = true;
						_systemPopup.BodyText = ScriptLocalization.TutorialMessage0;
						_systemPopup.Type = SystemPopupType.TutorialStart;
						_systemPopup.OkTitle = ScriptLocalization.Yes;
						_systemPopup.CancelActive = true;
						_systemPopup.CancelText = ScriptLocalization.Skip;
						_systemPopup.CoinsActive = true;
						_systemPopup.CoinsAmount = PluginsManager.Instance.RemoteData.TutorialReward;
						// Assigned with = so earlier popup handlers are replaced. The handlers
						// remove themselves with -= when clicked.
						_systemPopup.OnOkClicked = OnTutorialStartOk;
						_systemPopup.OnCancelClicked = OnTutorialStartSkip;
					
						UIManager.Instance.OpenWindow(_systemPopup);
						
						break;
					}
						
					case 4:
					{
						_systemPopup.TitleText = ScriptLocalization.Tutorial;
						_systemPopup.BodyActive = true;
						_systemPopup.BodyText = ScriptLocalization.TutorialMessage1;
						_systemPopup.Type = SystemPopupType.TutorialEnd;
						_systemPopup.OkTitle = ScriptLocalization.Ok;
						_systemPopup.CancelActive = false;
						_systemPopup.CoinsActive = false;
						_systemPopup.OnOkClicked = OnTutorialEndOk;
					
						UIManager.Instance.OpenWindow(_systemPopup);
						break;
					}

					default:
					{
						_player.AnimateAppearState();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Resets the player at once. The death zone, portal and every gem are reset inside the
		/// camera's restart callback, and the appear animation only starts once recording has
		/// started.
		/// </summary>
		private void RestartLevel()
		{
			_player.Restart();
			_camera.Restart(() =>
			{
				_deathZone.Restart();
				_portal.Restart();
				for (int i = 0; i < _gems.Count; i++)
				{
					_gems[i].Restart();
				}

				PluginsManager.Instance.StartRecording(() =>
				{
					_player.AnimateAppearState();
				});
			});
		}

		/// <summary>
		/// Resets counters and the reward, then unpauses. The level is restarted only if the camera
		/// was following. Before restarting, it stops following, sets the idle animation and lets
		/// one frame end.
		/// </summary>
		private IEnumerator ReplayGame()
		{
			_passedDeathsToAngerManagment = 0;
			_passedDeathsToInterstitial   = 0;
			
			_rewardAmount = _cachedRewardAmount;
			DeathCount = 0;
			GemsCollected = 0;

			_levelSkipped     = false;
			_wasPlayerRunning = false;

			yield return StartCoroutine(UnPauseGame());

			if (_camera.IsFollowing)
			{
				_camera.IsFollowing = false;
				_player.AnimateIdleState();
				
				yield return new WaitForEndOfFrame();

				RestartLevel();
			}
		}
		
		/// <summary>
		/// Opens the pause menu when the app is backgrounded, but only while the player is running,
		/// so menus and pre-run states are left alone.
		/// </summary>
		private void OnApplicationPause(bool paused)
		{
			if (paused && _player.IsRunning)
			{
				OnPauseGame();
			}       
		}

		/// <summary>
		/// Stops recording, running and character sound, lets the frame end, then freezes time and
		/// opens the pause menu with the current death count.
		/// </summary>
		private IEnumerator PauseGame()
		{
			PluginsManager.Instance.PauseRecording();
			
			_wasPlayerRunning   = _player.IsRunning;
			_player.IsRunning   = false;
			
			AudioManager.Instance.PauseCharacterSound();
			
			yield return new WaitForEndOfFrame();

			Time.timeScale = 0f;

			_pauseMenu.DeathCount = DeathCount;
			UIManager.Instance.OpenWindow(_pauseMenu);
		}

		/// <summary>
		/// Also used by ReplayGame and SkipLevel, so those flows likewise close the active window,
		/// restore time scale 1 and, after one frame, resume sound and restore _wasPlayerRunning.
		/// </summary>
		private IEnumerator UnPauseGame()
		{
			PluginsManager.Instance.ResumeRecording();
			
			UIManager.Instance.CloseActiveWindow();
			Time.timeScale = 1f;
			    
			yield return new WaitForEndOfFrame();
			AudioManager.Instance.ResumeCharacterSound();
			
			_player.IsRunning = _wasPlayerRunning;
		}
		
		/// <summary>
		/// Zeroes the reward and counters and marks the level skipped. Before any character bonus,
		/// the payout in CompleteLevel is then (0 − 0) × (0 + 1) = 0. Unless started from the anger
		/// window, it waits frame by frame until the camera follows, then disables the player and
		/// plays the teleport through the portal's Interact.
		/// </summary>
		private IEnumerator SkipLevel(bool fromAngerManagment = false)
		{
			_passedDeathsToAngerManagment = 0;
			_passedDeathsToInterstitial   = 0;
			
			_rewardAmount = 0;
			DeathCount = 0;
			GemsCollected = 0;
			
			_levelSkipped     = true;
			_wasPlayerRunning = false;
			
			yield return StartCoroutine(UnPauseGame());

			while (!_camera.IsFollowing &&
			       !fromAngerManagment)
			{
				yield return null;
			}
			
			_player.Disable();
			_camera.IsFollowing = false;
			
			yield return new WaitForEndOfFrame();
			
			_player.AnimateTeleportState();
			_portal.Interact();

			// The skip total is saved, and both skip-related achievements are incremented with the
			// full running count, not with 1.
			GameManager.Instance.PlayerData.SkippedLevelsCount++;
			GameManager.Instance.SyncPlayerData();

			if (!GameManager.Instance.IsAchievementUnlocked("Hacker"))
			{
				GameManager.Instance.IncrementAchievement("Hacker", GameManager.Instance.PlayerData.SkippedLevelsCount);
			}

			if (!GameManager.Instance.IsAchievementUnlocked("DontSkip"))
			{
				GameManager.Instance.IncrementAchievement("DontSkip", GameManager.Instance.PlayerData.SkippedLevelsCount);
			}
		}

		/// <summary>
		/// Same freeze sequence as PauseGame, but it opens the anger-management window instead of
		/// the pause menu.
		/// </summary>
		private IEnumerator ShowAngerManagment()
		{
			PluginsManager.Instance.PauseRecording();
			
			_wasPlayerRunning = _player.IsRunning;
			_player.IsRunning = false;
			
			AudioManager.Instance.PauseCharacterSound();
			
			yield return new WaitForEndOfFrame();

			Time.timeScale = 0f;

			UIManager.Instance.OpenWindow(_angerManagment);
		}

		/// <summary>
		/// Undoes ShowAngerManagment and then restarts the level. OnPlayerDied left the restart to
		/// this path when the window opened.
		/// </summary>
		private IEnumerator HideAngerManagment()
		{
			PluginsManager.Instance.ResumeRecording();
			
			UIManager.Instance.CloseActiveWindow();
			Time.timeScale = 1f;
			    
			yield return new WaitForEndOfFrame();
			
			AudioManager.Instance.ResumeCharacterSound();
			_player.IsRunning = _wasPlayerRunning;

			RestartLevel();
		}
		#endregion
		
		#region Handlers
		/// <summary>
		/// Outside the tutorial, running starts at once. In the tutorial, the Tutorial window opens
		/// with the player's control type, and running waits for OnTutorialCompleted, which removes
		/// this subscription again.
		/// </summary>
		private void OnPlayerAppeared()
		{
			if (!GameManager.Instance.ShouldShowTutorial)
			{
				_player.IsRunning = true;
			}
			else
			{
				Tutorial tutorial = UIManager.Instance.GetWindow<Tutorial>();
				tutorial.ControlType = _player.Controller.Type;
				tutorial.OnCompleted += OnTutorialCompleted;
				
				UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Tutorial>());
			}
		}

		private void OnPlayerTeleported()
		{
			_player.IsRunning = false;
		}

		/// <summary>
		/// The death is counted as dying begins, and collected gems go back to 0. At most one death
		/// achievement moves per death: BetterDead once its target is reached, otherwise Ouch once
		/// its own target is reached.
		/// </summary>
		private void OnPlayerStartDying(float duration)
		{
			_camera.Shake(duration);
			
			_passedDeathsToAngerManagment++;
			_passedDeathsToInterstitial++;
			
			DeathCount++;
			GemsCollected = 0;

			if (!GameManager.Instance.IsAchievementUnlocked("BetterDead") &&
			    DeathCount >= GameManager.Instance.GetAchievementById("BetterDead").TargetCount)
			{
				GameManager.Instance.IncrementAchievement("BetterDead", DeathCount);
			}
			else if (!GameManager.Instance.IsAchievementUnlocked("Ouch") &&
			         DeathCount >= GameManager.Instance.GetAchievementById("Ouch").TargetCount)
			{
				GameManager.Instance.IncrementAchievement("Ouch", DeathCount);
			}
		}

		/// <summary>
		/// After recording stops, the anger check runs first and its result feeds the interstitial
		/// check. The level restarts here only when neither fires; otherwise the anger window or
		/// the ad's hide handler owns the restart.
		/// </summary>
		private void OnPlayerDied()
		{
			PluginsManager.Instance.StopRecording(() =>
			{
				bool shouldShowAngerManagment = ShouldShowAngerManagment();
				bool shouldShowInterstitial   = ShouldShowInterstitial(shouldShowAngerManagment);

				if (!shouldShowInterstitial &&
				    !shouldShowAngerManagment)
				{
					RestartLevel();
				}
			});
		}

		/// <summary>
		/// Uses &gt;=, so with a threshold of 5 the fifth death opens the window and resets the
		/// counter. A threshold of 0 or below would fire on every death.
		/// </summary>
		private bool ShouldShowAngerManagment()
		{
			if (_passedDeathsToAngerManagment >= PluginsManager.Instance.RemoteData.DeathsToAngerManagment)
			{
				_passedDeathsToAngerManagment = 0;
				StartCoroutine(ShowAngerManagment());
					
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// When the threshold is reached, the counter resets even if the anger window won. It still
		/// returns true without showing the ad, so that death is not restarted here. Halfway, with
		/// integer division, the ad is prefetched: a threshold of 6 fetches at 3, and a threshold
		/// of 5 at 2.
		/// </summary>
		private bool ShouldShowInterstitial(bool shouldShowAngerManagment)
		{
			if (_passedDeathsToInterstitial >= PluginsManager.Instance.RemoteData.DeathsToInterstitial)
			{
				_passedDeathsToInterstitial = 0;
				if (!shouldShowAngerManagment)
				{
					// Removed again in OnInterstitialAdHide, so each shown ad restarts the level
					// once.
					PluginsManager.Instance.OnInterstitialAdHide += OnInterstitialAdHide;
					PluginsManager.Instance.ShowInterstitialAd();
				}
				
				return true;
			} 
			if (_passedDeathsToInterstitial == PluginsManager.Instance.RemoteData.DeathsToInterstitial / 2)
			{
				PluginsManager.Instance.FetchInterstitialAd();
			}

			return false;
		}

		/// <summary>
		/// The pause button stays disabled until CompleteLevel re-enables it, and the completion ad
		/// is prefetched now if one is due.
		/// </summary>
		private void OnTeleportStarted()
		{
			_hudMenu.PauseButtonEnabled = false;

			if (PluginsManager.Instance.ShouldShowCompleteInterstitial)
			{
				PluginsManager.Instance.FetchInterstitialAd();
			}
		}

		/// <summary>
		/// While the tutorial window is open and the phase is below 5, it closes the tutorial and
		/// completes with no ad. From FirstInterstitialLevel on, a due ad resets the level counter
		/// and completes once it hides, clearing its own handler; otherwise the counter grows.
		/// Earlier levels complete directly.
		/// </summary>
		private void OnTeleportFinished()
		{
			PluginsManager.Instance.StopRecording(() =>
			{
				if (GameSettings.TutorialPhase < 5 && 
				    UIManager.Instance.IsWindowOpen(UIManager.Instance.GetWindow<Tutorial>()))
				{
					UIManager.Instance.CloseActiveWindow();
					CompleteLevel();
				}
				else if (GameManager.Instance.LevelNumber >= PluginsManager.Instance.RemoteData.FirstInterstitialLevel)
				{
					if (PluginsManager.Instance.ShouldShowCompleteInterstitial)
					{
						PluginsManager.Instance.PassedLevelsToInterstitial = 0;
						PluginsManager.Instance.OnInterstitialAdHide       = () => { PluginsManager.Instance.OnInterstitialAdHide = null; CompleteLevel(); };
						PluginsManager.Instance.ShowInterstitialAd();
					}
					else
					{
						PluginsManager.Instance.PassedLevelsToInterstitial++;
						CompleteLevel();
					}
				}
				else
				{
					CompleteLevel();
				}
			});
		}

		/// <summary>
		/// Applies the character bonus and pays coins. It writes this run's stats into level and
		/// world save data, unlocks what comes next and fills and opens the complete menu. Then it
		/// saves the world data, logs analytics and updates leaderboard and achievements.
		/// </summary>
		private void CompleteLevel()
		{
			// Zombie halves deaths with integer division, so 5 becomes 2. Skeleton clears deaths,
			// and Bookface counts every real gem as collected.
			switch (GameManager.Instance.PlayerData.SelectedCharacter)
			{
				case Character.Slime:
					_rewardAmount++;
					break;
				
				case Character.Bookface:
					GemsCollected = _totalGems;
					break;
				
				case Character.Zombie:
					DeathCount = Mathf.FloorToInt(_deathCount / 2);
					break;
				
				case Character.Ghost:
					_rewardAmount *= 2;
					break;
				
				case Character.Skeleton:
					DeathCount = 0;
					break;
			}
			
			// Coins are max(reward − deaths, 0) × (gems + 1). With reward 10, 3 deaths and 2 gems:
			// 7 × 3 = 21. With 12 deaths the result is 0.
			int coinsAmount = (_deathCount > _rewardAmount ? 0 : _rewardAmount - _deathCount) * (_gemsCollected + 1);
			
			GameManager.Instance.PlayerCoins += coinsAmount;
			
			string        worldName      = GameManager.Instance.WorldScene.ToString();
			WorldSaveData data           = GameManager.Instance.SaveData[GameManager.Instance.WorldScene];
			LevelSaveData levelSaveData  = data.Levels[GameManager.Instance.LevelNumber];
			
			int passedDeaths           = levelSaveData.Deaths;
			int passedGems             = levelSaveData.CollectedGems;
			
			// The stored level values are replaced by this run's values through differences, and
			// the same differences adjust the world totals. For example, stored deaths 8 and a run
			// with 3 gives −5, so the level stores 3 and the world total drops by 5.
			int deathDifference        = _deathCount    - passedDeaths;
			int gemsCollectedDifference = _gemsCollected - passedGems;
            
			levelSaveData.Deaths          += deathDifference;
			levelSaveData.CollectedGems   += gemsCollectedDifference;
			data.Deaths                   += deathDifference;
			data.CollectedGems            += gemsCollectedDifference;

			// LastUnlockedLevel only grows, to the index after this level.
			if (GameManager.Instance.LevelNumber + 1 > data.LastUnlockedLevel)
			{
				data.LastUnlockedLevel = GameManager.Instance.LevelNumber + 1;
			}
			
			_completeMenu.LevelToLoad    = GameManager.Instance.LevelNumber + 1;
			_completeMenu.WorldToLoad    = (int)GameManager.Instance.WorldScene;
			_completeMenu.SceneToLoad    = GameManager.Instance.WorldScene;
			_completeMenu.Title          = _title;
			_completeMenu.RewardAmount   = _rewardAmount;
			_completeMenu.DeathCount     = _deathCount;
			_completeMenu.GemsCollected  = _gemsCollected;
			_completeMenu.TotalGems      = _totalGems;
			_completeMenu.Result         = coinsAmount;
			// Fraction of the world unlocked, for example 30 / 60 = 0.5.
			_completeMenu.Progress       = (float)data.LastUnlockedLevel / data.Levels.Count;
			_completeMenu.LevelSkipped   = _levelSkipped;
			_completeMenu.NewWorldUnlocked = false;

			UIManager.Instance.OpenWindow(_completeMenu);
			
			_hudMenu.PauseButtonEnabled = true;

			// True after the world's last level, when the next index equals the level count.
			if (_completeMenu.LevelToLoad >= data.Levels.Count)
			{
				if (!GameManager.Instance.IsWorldCompleted(GameManager.Instance.WorldScene))
				{
					GameManager.Instance.CompleteWorld(GameManager.Instance.WorldScene);
				
					PluginsManager.Instance.LogEvent(new AnalyticsEvent
					{
						Category = "Game",
						Action   = "WorldCompleted",
						Label    = string.Format("{0}", GameManager.Instance.WorldIndex),
						Deaths   = data.Deaths.ToString()
					});
				}

				// Character index 0 is never unlocked here, and an already unlocked character is
				// skipped.
				if (GameManager.Instance.CharacterIndex > 0 && 
				    !GameManager.Instance.IsCharacterUnlocked(GameManager.Instance.CharacterIndex))
				{
					GameManager.Instance.UnlockCharacter(GameManager.Instance.CharacterIndex);
					AudioManager.Instance.PlaySfx("NewCharacterUnlocked");
					
					SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
					popup.TitleText = ScriptLocalization.Info;
					popup.BodyActive = true;
					popup.BodyText = ScriptLocalization.NewCharacter;
					// The popup type is parsed from "<Character>Unlocked", so SystemPopupType
					// needs a member with that name.
					popup.Type = string.Format("{0}Unlocked", (Character)GameManager.Instance.CharacterIndex).ToEnum<SystemPopupType>();
					popup.OkTitle = ScriptLocalization.Ok;
					popup.CancelActive = false;
					popup.CoinsActive = false;
					popup.OnOkClicked = () =>
					{
						PluginsManager.Instance.LogEvent(new AnalyticsEvent
						{
							Category = "Characters",
							Action   = "CharacterUnlock",
							Label    = GameManager.Instance.CharacterIndex.ToString(),
							Value    = 0
						});
					}; 
					
					UIManager.Instance.OpenWindow(popup);
				}

				_completeMenu.LevelToLoad = 0;
				_completeMenu.WorldToLoad++;
				_completeMenu.SceneToLoad = (GameScenes)_completeMenu.WorldToLoad;
				
				// Past the last world scene, the complete menu goes to the main menu and the
				// game-completed popup opens.
				if (_completeMenu.WorldToLoad > GameManager.Instance.TotalGameScenesCount - 1)
				{
					GameManager.Instance.DefaultMenu = MenuType.MainMenu;
					_completeMenu.SceneToLoad = GameScenes.Menu;

					SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
					popup.TitleText = ScriptLocalization.Info;
					popup.BodyActive = true;
					popup.BodyText = ScriptLocalization.GameCompleted;
					popup.Type = SystemPopupType.GameCompleted;
					popup.OkTitle = ScriptLocalization.Ok;
					popup.CancelActive = false;
					popup.CoinsActive = false;
					popup.OnOkClicked = () => PluginsManager.Instance.LogEvent(new AnalyticsEvent
					{
						Category = "Game",
						Action   = "GameCompleted"
					}); 
					
					UIManager.Instance.OpenWindow(popup);
				}
			}
			else if (_completeMenu.LevelToLoad >= data.Levels.Count / 2 && 
			         _completeMenu.WorldToLoad + 1 <= GameManager.Instance.TotalGameScenesCount - 1 &&
			         !GameManager.Instance.IsWorldUnlocked((GameScenes)(_completeMenu.WorldToLoad + 1)))
			{
				// Reached when the next level index is at least half the world's level count (60
				// levels gives index 30), a next world exists, and it is still locked.
				GameManager.Instance.UnlockWorld((GameScenes)(_completeMenu.WorldToLoad + 1));
				AudioManager.Instance.PlaySfx("NewCharacterUnlocked");
				
				SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
				popup.TitleText = ScriptLocalization.Info;
				popup.BodyActive = true;
				popup.BodyText = string.Format(ScriptLocalization.WorldUnlocked, GameManager.Instance.LocalizedWorldName((GameScenes)(_completeMenu.WorldToLoad + 1)));
				popup.Type = string.Format("{0}Unlocked", (GameScenes)(_completeMenu.WorldToLoad + 1)).ToEnum<SystemPopupType>();
				popup.OkTitle = ScriptLocalization.Ok;
				popup.CancelActive = false;
				popup.CoinsActive = false;
				popup.OnOkClicked = () =>
				{
					_completeMenu.NewWorldUnlocked = true;
					PluginsManager.Instance.LogEvent(new AnalyticsEvent
					{
						Category = "Game",
						Action   = "WorldUnlockPass",
						Label    = string.Format("{0}", (GameScenes)(_completeMenu.WorldToLoad + 1))
					});
				}; 
					
				UIManager.Instance.OpenWindow(popup);
				
				// Unlocks the next level in this world's save data; the complete menu stays in the
				// current world.
				data.Levels[_completeMenu.LevelToLoad].Locked = false;
				
				_completeMenu.SceneToLoad = GameManager.Instance.WorldScene;
			}
			else
			{
				data.Levels[_completeMenu.LevelToLoad].Locked = false;
				
				_completeMenu.SceneToLoad = GameManager.Instance.WorldScene;
			}

			// Saved after every unlock branch, so the written data includes this run's stats and
			// unlocks.
			ResourcesUtility.SaveDataToBson(data, worldName, "dat");

			AnalyticsEvent logEvent = new AnalyticsEvent
			{
				Category = "Game",
				Action   = "LevelCompleted",
				Label    = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber),
				Value    = coinsAmount,
                Deaths = _deathCount.ToString(),
                TotalGems = _totalGems.ToString(),
                CollectedGems = _gemsCollected.ToString()
			};
			
			PluginsManager.Instance.LogEvent(logEvent);
			PluginsManager.Instance.ReportRemarketing(logEvent);

			if (GameManager.Instance.IsWorldCompleted(GameManager.Instance.WorldScene))
			{
				// The leaderboard score is the world's total deaths, sent only once the world is
				// completed.
				GameManager.Instance.ReportScore(GameManager.Instance.WorldLeaderboardId, data.Deaths);
			}
			
			if (!GameManager.Instance.IsAchievementUnlocked(GameManager.Instance.WorldAchievementId))
			{
				// World progress uses the one-based level number.
				GameManager.Instance.IncrementAchievement(GameManager.Instance.WorldAchievementId, GameManager.Instance.LevelNumber + 1);
			}

			if (!GameManager.Instance.IsAchievementUnlocked(GameManager.Instance.WorldCoinsAchievementId))
			{
				GameManager.Instance.IncrementAchievement(GameManager.Instance.WorldCoinsAchievementId, data.CollectedGems);
			}
			
			// A flawless run means no deaths and every real gem after the character bonuses.
			// Skeleton and Bookface bonuses can satisfy these checks on their own.
			if (DeathCount == 0 && GemsCollected == _totalGems)
			{
				switch (GameManager.Instance.WorldScene)
				{
					case GameScenes.Forest:
					{
						// Level numbers here are zero-based indices into the world.
						switch (GameManager.Instance.LevelNumber)
						{
							case 19:
							{
								if (!GameManager.Instance.IsAchievementUnlocked("ItalianPlumber"))
								{
									GameManager.Instance.IncrementAchievement("ItalianPlumber", 1);
								}
						
								break;
							}

							case 36:
							{
								if (!GameManager.Instance.IsAchievementUnlocked("NoKnock"))
								{
									GameManager.Instance.IncrementAchievement("NoKnock", 1);
								}
						
								break;
							}

							case 59:
							{
								if (!GameManager.Instance.IsAchievementUnlocked("LuxTown"))
								{
									GameManager.Instance.IncrementAchievement("LuxTown", 1);
								}
						
								break;
							}
						}
				
						break;
					}

					case GameScenes.Castle:
					{
						switch (GameManager.Instance.LevelNumber)
						{
							case 23:
							{
								if (!GameManager.Instance.IsAchievementUnlocked("NoCavities"))
								{
									GameManager.Instance.IncrementAchievement("NoCavities", 1);
								}
						
								break;
							}
							
							case 31:
							{
								if (!GameManager.Instance.IsAchievementUnlocked("GreedGood"))
								{
									GameManager.Instance.IncrementAchievement("GreedGood", 1);
								}
						
								break;
							}
							
							case 59:
							{
								if (!GameManager.Instance.IsAchievementUnlocked("GetDog"))
								{
									GameManager.Instance.IncrementAchievement("GetDog", 1);
								}
						
								break;
							}
						}
				
						break;
					}

					case GameScenes.Cave:
					{
						switch (GameManager.Instance.LevelNumber)
						{
							case 16:
							{
								if (!GameManager.Instance.IsAchievementUnlocked("FinalEcho"))
								{
									GameManager.Instance.IncrementAchievement("FinalEcho", 1);
								}
						
								break;
							}
							
							case 40:
							{
								if (!GameManager.Instance.IsAchievementUnlocked("ComplexMind"))
								{
									GameManager.Instance.IncrementAchievement("ComplexMind", 1);
								}
						
								break;
							}
							
							case 59:
							{
								if (!GameManager.Instance.IsAchievementUnlocked("NoOne"))
								{
									GameManager.Instance.IncrementAchievement("NoOne", 1);
								}
						
								break;
							}
						}
				
						break;
					}
				}
			}
			
			PluginsManager.Instance.UniRateLogEvent();
		}

		private void OnPlayerCollectedGem()
		{
			// Zeroed on each death, so only gems picked up in the final life count.
			GemsCollected++;
		}

		private void OnPauseGame()
		{
			StartCoroutine(PauseGame());
		}

		private void OnResumeGame()
		{
			StartCoroutine(UnPauseGame());
		}

		private void OnSkipLevel()
		{
			StartCoroutine(SkipLevel());
		}
		
		/// <summary>
		/// Resets the same values as ReplayGame but restarts straight away, without unpausing or
		/// checking the camera.
		/// </summary>
		private void OnRestartGame()
		{
			_passedDeathsToAngerManagment = 0;
			_passedDeathsToInterstitial   = 0;
			
			_rewardAmount = _cachedRewardAmount;
			DeathCount = 0;
			GemsCollected = 0;

			_levelSkipped     = false;

			UIManager.Instance.CloseActiveWindow();
			RestartLevel();
		}

		private void OnReplayGame()
		{
			StartCoroutine(ReplayGame());
		}

		private void OnAngerManagmentCancel()
		{
			StartCoroutine(HideAngerManagment());
		}
		
		private void OnAngerManagmentSkipLevel()
		{
			StartCoroutine(SkipLevel(true));
		}
		
		private void OnInterstitialAdHide()
		{
			// Unsubscribes itself first so later ads do not trigger this restart again.
			PluginsManager.Instance.OnInterstitialAdHide -= OnInterstitialAdHide;
		
			RestartLevel();
		}

		private void OnControlTypeClosed()
		{
			// Removes itself, then starts recording and only afterwards plays the appear
			// animation.
			_controlTypePopup.OnClose -= OnControlTypeClosed;

			PluginsManager.Instance.StartRecording(() =>
			{
				_player.AnimateAppearState();
			});
		}

		private void OnTutorialStartOk()
		{
			// Removing both handlers clears what ShowDialog assigned. The appear animation then
			// leads to OnPlayerAppeared, which opens the Tutorial window.
			_systemPopup.OnOkClicked -= OnTutorialStartOk;
			_systemPopup.OnCancelClicked -= OnTutorialStartSkip;
			
			_player.AnimateAppearState();
			
			PluginsManager.Instance.LogEvent(new AnalyticsEvent
			{
				Category = "Game",
				Action   = "TutorialStarted"
			});
		}

		private void OnTutorialStartSkip()
		{
			_systemPopup.OnOkClicked -= OnTutorialStartOk;
			_systemPopup.OnCancelClicked -= OnTutorialStartSkip;
			
			// Phase 5 matches neither popup case, so the ShowDialog call below no longer offers
			// the tutorial.
			GameSettings.TutorialPhase = 5;
			
			ShowDialog();
			
			PluginsManager.Instance.LogEvent(new AnalyticsEvent
			{
				Category = "Game",
				Action   = "TutorialSkipped"
			});
		}
		
		private void OnTutorialCompleted()
		{
			Tutorial tutorial = UIManager.Instance.GetWindow<Tutorial>();
			tutorial.OnCompleted -= OnTutorialCompleted;

			// Each completed tutorial step moves the phase on by one; running starts only once
			// recording has begun.
			GameSettings.TutorialPhase++;
			
			PluginsManager.Instance.StartRecording(() =>
			{
				_player.IsRunning = true;
			});
		}

		private void OnTutorialEndOk()
		{
			_systemPopup.OnOkClicked -= OnTutorialEndOk;

			// Moves past phase 4 and reuses the same popup to show the tutorial reward. Its OK
			// reruns ShowDialog for the next phase.
			GameSettings.TutorialPhase++;

			_systemPopup.TitleText = ScriptLocalization.CoinsReceived;
			_systemPopup.BodyActive = false;
			_systemPopup.Type = SystemPopupType.CoinsReceived;
			_systemPopup.OkTitle = ScriptLocalization.Ok;
			_systemPopup.CancelActive = false;
			_systemPopup.CoinsActive = true;
			_systemPopup.CoinsAmount = PluginsManager.Instance.RemoteData.TutorialReward;
			_systemPopup.OnOkClicked = () =>
			{
				ShowDialog();
			
				PluginsManager.Instance.LogEvent(new AnalyticsEvent
				{
					Category = "Game",
					Action   = "TutorialCompleted"
				});				
			};
			
			UIManager.Instance.OpenWindow(_systemPopup);
		}
		#endregion
	}
}
