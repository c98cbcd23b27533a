/*
 * Drives the level-complete window. Open fills the labels from properties set beforehand, decides
 * which reward buttons can be used, subscribes to plugin, flask, scroll monster and coins frame
 * events, and then starts a chain of animations. The chain fills the flask first. The flask's
 * finished event makes the scroll monster appear and start pointing at random intervals, and its
 * appear-finished event reveals the text rows one by one. Close undoes the subscriptions, hides
 * the rows and stops coroutines, so every Open must be matched by a Close or the handlers fire
 * more than once. Popups opened from the buttons report back through delegates that refresh the
 * coins frame and disable spent reward buttons.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PixelRun.UI
{
    public class CompleteMenu : Window
    {

        /// <summary>
        /// Wait in seconds used twice: before the flask fill and again before the scroll monster
        /// appears.
        /// </summary>
        [SerializeField]
        private float _animationDelay = 0;

        [SerializeField]
        private ScrollMonster _scrollMonster = null;
        /// <summary>
        /// Bounds of the float Random.Range that sets the seconds between two Point gestures of the
        /// scroll monster.
        /// </summary>
        [SerializeField]
        private float _scrollMonsterPointIntervalMin;
        [SerializeField]
        private float _scrollMonsterPointIntervalMax;

        [SerializeField]
        private Flask _flask = null;
        [SerializeField]
        private float _flaskAnimationTime = 0;

        /// <summary>
        /// These labels are written once in Open from the public properties.
        /// </summary>
        [SerializeField]
        private Text _title = null;
        [SerializeField]
        private Text _reward = null;
        [SerializeField]
        private Text _death = null;
        [SerializeField]
        private Text _bonus = null;
        [SerializeField]
        private Text _result = null;
        /// <summary>
        /// Rows are hidden in Close and activated in list order after the scroll monster appears,
        /// with one _textRowsAppearDelay before each row. For example, 4 rows with a delay of 0.3
        /// finish at 1.2 seconds.
        /// </summary>
        [SerializeField]
        private List<GameObject> _textRows = null;
        [SerializeField]
        private float _textRowsAppearDelay = 0;

        [SerializeField]
        private UIButton _fortuneWheelButton = null;

        [SerializeField]
        private UIButton _doubleCoinsButton = null;

        [SerializeField]
        private CoinsFrame _coinsFrame = null;

        [SerializeField]
        private VideoShareButton _videoShareButton = null;

        [SerializeField]
        private StepsProgressBar _progressBar = null;
        /// <summary>
        /// Both icon lists are indexed by GameManager.Instance.WorldIndex, so each list needs at
        /// least WorldIndex + 1 entries.
        /// </summary>
        [SerializeField]
        private List<Sprite> _characterIcons = null;
        [SerializeField]
        private List<Sprite> _worldIcons = null;
        
        /// <summary>
        /// Set in Open only when a rewarded video is available and Result &gt; 0. It is shown on
        /// the double-coins button and as the amount in the rewarded-video coins popup.
        /// </summary>
        private int _multipliedResult;

        /// <summary>
        /// Target used by LoadNextLevel. The new-world popup can move it to the next world before
        /// loading.
        /// </summary>
        private GameScenes _sceneToLoad;
        private int _worldToLoad;
        private int _levelToLoad;

        /// <summary>
        /// Fraction passed to both the flask and the progress bar. The flask label multiplies it by
        /// 100, so 0.75 shows 75%.
        /// </summary>
        private float _progress;
        
        /// <summary>
        /// Raised by RestartRoutine one frame after the window's visuals are reset.
        /// </summary>
        public event Action OnGameRestart;
        
        /// <summary>
        /// Title, RewardAmount, DeathCount, GemsCollected, TotalGems and Result are read by Open,
        /// so they must be set before the window opens.
        /// </summary>
        public string Title
        {
            get;
            set;
        }
        public int RewardAmount
        {
            get;
            set;
        }
        public int DeathCount
        {
            get;
            set;
        }
        public int GemsCollected
        {
            get;
            set;
        }
        public int TotalGems
        {
            get;
            set;
        }
        public int Result
        {
            get;
            set;
        }
        /// <summary>
        /// When true, the Next button first shows a popup offering to jump to the next world.
        /// </summary>
        public bool NewWorldUnlocked
        {
            get;
            set;
        }
        /// <summary>
        /// When true, both reward buttons are disabled, and the rewarded-video handler is not
        /// subscribed for this opening.
        /// </summary>
        public bool LevelSkipped
        {
            get;
            set;
        }
        public GameScenes SceneToLoad
        {
            get
            {
                return _sceneToLoad;
            }
            set
            {
                _sceneToLoad = value;
            }
        }
        public int WorldToLoad
        {
            get
            {
                return _worldToLoad;
            }
            set
            {
                _worldToLoad = value;
            }
        }
        public int LevelToLoad
        {
            get
            {
                return _levelToLoad;
            }
            set
            {
                _levelToLoad = value;
            }
        }
        public float Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Open()
        {
            base.Open();

            _coinsFrame.UpdateValue();

            // In this branch the rewarded-video completion handler is never added, so a finished
            // video does not pay out through this window.
            if(LevelSkipped)
            {
                _fortuneWheelButton.Interactable = false;
                _doubleCoinsButton.Text = ScriptLocalization.NotAvailable;
                _doubleCoinsButton.Interactable = false;
            }
            else
            {
                // The fortune wheel can be opened only while the player holds at least one coin.
                if (GameManager.Instance.PlayerCoins > 0)
                {
                    _fortuneWheelButton.Interactable = true;
                }
                else
                {
                    _fortuneWheelButton.Interactable = false;
                }

                if (PluginsManager.Instance.RewardedVideoAvailable && Result > 0)
                {
                    // Example: Result 40 with multipliers 1.5 to 2.5 and a draw of 1.73 gives
                    // 69.2, which CeilToInt rounds up to 70, so the button shows "+70". The value
                    // is drawn again on every Open.
                    _multipliedResult = Mathf.CeilToInt(Result * UnityEngine.Random.Range(PluginsManager.Instance.RemoteData.MinMultiplier, PluginsManager.Instance.RemoteData.MaxMultiplier));

                    _doubleCoinsButton.Text = string.Format("+{0}", _multipliedResult);
                    _doubleCoinsButton.Interactable = true;
                }
                else
                {
                    _doubleCoinsButton.Text = ScriptLocalization.NotAvailable;
                    _doubleCoinsButton.Interactable = false;
                }

                // LevelNumber is zero-based here, since the title shows LevelNumber + 1. The offer
                // is therefore considered on displayed levels 1, 3, 5 and so on, and only while
                // some characters are still locked.
                if (GameManager.Instance.LevelNumber % 2 == 0 && GameManager.Instance.PlayerData.UnlockedCharacters.Count < GameManager.Instance.TotalCharactersCount)
                {
                    float random = UnityEngine.Random.Range(0f, 1f);

                    // With an OfferProbability of 0.3, a draw in [0, 1] passes about 30% of the
                    // time.
                    if (random <= PluginsManager.Instance.RemoteData.OfferProbability)
                    {
                        SpecialOffer window = UIManager.Instance.GetWindow<SpecialOffer>();
                        // While the offer is showing, the rewarded-video handler is not yet
                        // subscribed. It is added only when the offer window closes.
                        window.OnClose = delegate
                        {
                            PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
                        };
                        UIManager.Instance.OpenWindow(window);
                    }
                    else
                    {
                        PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
                    }
                }
                else
                {
                    PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
                }
            }

            // The share button is shown as Active with the reward text only when recording is
            // supported, ready and turned on in settings. It is TurnedOff when recording is
            // switched off, and InActive, which hides the whole object, when recording is
            // unavailable.
            if (PluginsManager.Instance.IsRecordingSupported && PluginsManager.Instance.IsReadyForRecording)
            {
                if (GameSettings.IsRecording)
                {
                    _videoShareButton.Value = string.Format("+{0}", PluginsManager.Instance.RemoteData.ShareReplayReward);
                    _videoShareButton.State = VideoShareButton.ShareState.Active;
                }
                else
                {
                    _videoShareButton.State = VideoShareButton.ShareState.TurnedOff;
                }
            }
            else
            {
                _videoShareButton.State = VideoShareButton.ShareState.InActive;
            }

            // Every subscription made from here on is removed again in Close.
            PluginsManager.Instance.OnEveryPlayUploaded += OnEveryPlayShareCompleted;

            _scrollMonster.OnAppearFinished += OnScrollMonsterAppearFinished;
            _flask.OnAnimationFinished += OnFlaskAnimationFinished;

            _coinsFrame.OnShopOpen += OnShopOpened;

            // The displayed level number is one-based, so LevelNumber 0 is shown as level 1.
            string levelCompleted = string.Format(ScriptLocalization.LevelCompleted, GameManager.Instance.LevelNumber + 1);
            _title.text = string.Format("\"{0}\"\n{1}", Title, levelCompleted);
            _reward.text = RewardAmount.ToString();
            _death.text = DeathCount.ToString();
            // The bonus label shows GemsCollected plus one, so 2 gems are shown as 3.
            _bonus.text = (GemsCollected + 1).ToString();
            _result.text = Result.ToString();

            _progressBar.CharacterIcon = _characterIcons[GameManager.Instance.WorldIndex];
            _progressBar.WorldIcon = _worldIcons[GameManager.Instance.WorldIndex];

            // Starts the animation chain. Each later step begins from an event handler or a
            // coroutine, not from here.
            StartCoroutine(FlaskFillAnimation());
        }

        /// <summary>
        /// The progress bar and the flask animate over the same time. Only the flask's finished
        /// event moves the chain forward.
        /// </summary>
        private IEnumerator FlaskFillAnimation()
        {
            yield return new WaitForSeconds(_animationDelay);

            _progressBar.SetProgressAnimated(_progress, _flaskAnimationTime);
            _flask.SetProgress(_progress, _flaskAnimationTime);
        }

        private void OnFlaskAnimationFinished()
        {
            StartCoroutine(ScrollMonsterAppearAnimation());
        }

        /// <summary>
        /// The pointing loop starts right after the appear trigger, without waiting for
        /// OnAppearFinished.
        /// </summary>
        private IEnumerator ScrollMonsterAppearAnimation()
        {
            yield return new WaitForSeconds(_animationDelay);

            _scrollMonster.Appear();

            StartCoroutine(ScrollMonsterPointAnimation());
        }

        private void OnScrollMonsterAppearFinished()
        {
            StartCoroutine(AnimateTextRowsAppear());
        }

        /// <summary>
        /// The delay is waited before each row, the first one included.
        /// </summary>
        private IEnumerator AnimateTextRowsAppear()
        {
            for (var i = 0; i < _textRows.Count; i++)
            {
                yield return new WaitForSeconds(_textRowsAppearDelay);

                AudioManager.Instance.PlaySfx("RowAppear");
                _textRows[i].SetActive(true);
            }
        }

        /// <summary>
        /// Restarts itself after every gesture, so it runs until StopAllCoroutines in Close ends
        /// it.
        /// </summary>
        private IEnumerator ScrollMonsterPointAnimation()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(_scrollMonsterPointIntervalMin, _scrollMonsterPointIntervalMax));

            _scrollMonster.Point();

            StartCoroutine(ScrollMonsterPointAnimation());
        }

        /// <summary>
        /// Removing a handler that was never added, such as the rewarded-video handler on a skipped
        /// level, has no effect. StopAllCoroutines only stops coroutines started on this component,
        /// so the flask's own routine is not affected.
        /// </summary>
        public override void Close()
        {
            base.Close();

            PluginsManager.Instance.OnEveryPlayUploaded -= OnEveryPlayShareCompleted;
            PluginsManager.Instance.OnRewardedVideoCompleted -= OnRewardedVideoCompleted;

            _scrollMonster.OnAppearFinished -= OnScrollMonsterAppearFinished;
            _flask.OnAnimationFinished -= OnFlaskAnimationFinished;

            _coinsFrame.OnShopOpen -= OnShopOpened;

            foreach (var row in _textRows)
            {
                row.SetActive(false);
            }

            StopAllCoroutines();
        }

        /// <summary>
        /// After the wheel changes the coins, both reward buttons are disabled and the coins frame
        /// is refreshed.
        /// </summary>
        public void OnFortuneWheelButtonClicked()
        {
            AudioManager.Instance.PlaySfx("GoldenButtonClicked");

            FortuneWheel window = UIManager.Instance.GetWindow<FortuneWheel>();
            window.OnUpdateCoinsValue = delegate {
                _doubleCoinsButton.Interactable = false;
                _fortuneWheelButton.Interactable = false;
                _coinsFrame.UpdateValue();
            };
            UIManager.Instance.OpenWindow(window);
        }

        /// <summary>
        /// The payout popup comes later through OnRewardedVideoCompleted, and only if that handler
        /// was subscribed in Open. The analytics label has the form "world-level", for example
        /// "1-4".
        /// </summary>
        public void OnDoubleCoinsClicked()
        {
            AudioManager.Instance.PlaySfx("GoldenButtonClicked");

            PluginsManager.Instance.ShowRewardedVideo();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = "Game", Action = "DoubleCoins", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber) });
        }

        /// <summary>
        /// Closes first, so event handlers and coroutines are released before the scene changes. It
        /// also restores the normal time scale and makes level select the default menu.
        /// </summary>
        public void OnMenuButtonClicked()
        {
            Close();

            AudioManager.Instance.PlaySfx("ButtonClicked");

            Time.timeScale = 1.0f;
            GameManager.Instance.DefaultMenu = MenuType.LevelSelect;
            GameManager.Instance.LoadSceneAsync(GameScenes.Menu);
        }

        public void OnRestartButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            StartCoroutine(RestartRoutine());
        }

        /// <summary>
        /// Resets the flask, the progress bar and the scroll monster without closing the window,
        /// then waits until the end of the frame before raising OnGameRestart.
        /// </summary>
        private IEnumerator RestartRoutine()
        {
            _flask.Reset();
            _progressBar.Reset();
            _scrollMonster.Idle();

            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            { Category = "Game", Action = "LevelResetMenu", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber), Deaths = DeathCount.ToString() });

            yield return new WaitForEndOfFrame();

            if (OnGameRestart != null)
            {
                OnGameRestart();
            }
        }

        /// <summary>
        /// Example: with WorldToLoad 1, the popup names scene (GameScenes)2. OK loads world 2 at
        /// level 0, while Cancel loads the target that was already set.
        /// </summary>
        public void OnNextButtonClicked()
        {
            if (NewWorldUnlocked)
            {
                SystemPopup window = UIManager.Instance.GetWindow<SystemPopup>();
                window.TitleText = ScriptLocalization.Info;
                window.BodyActive = true;
                window.BodyText = string.Format(ScriptLocalization.NewWorld, GameManager.Instance.LocalizedWorldName((GameScenes)(WorldToLoad + 1)));
                // The popup type is parsed from a name such as "<scene>Unlocked", so
                // SystemPopupType needs a member with that exact name for each world.
                window.Type = string.Format("{0}Unlocked", (GameScenes)(WorldToLoad + 1)).ToEnum<SystemPopupType>();
                window.OkTitle = ScriptLocalization.Yes;
                window.CancelActive = true;
                window.CancelText = ScriptLocalization.Later;
                window.CoinsActive = false;
                window.OnOkClicked = delegate
                {
                    LevelToLoad = 0;
                    WorldToLoad++;
                    SceneToLoad = (GameScenes)WorldToLoad;
                    LoadNextLevel();
                };
                window.OnCancelClicked = delegate
                {
                    LoadNextLevel();
                };
                UIManager.Instance.OpenWindow(window);
            }
            else
            {
                LoadNextLevel();
            }
        }

        /// <summary>
        /// Reads the fields rather than re-reading the properties, so changes made by the new-world
        /// popup's OK callback are included.
        /// </summary>
        private void LoadNextLevel()
        {
            Close();

            AudioManager.Instance.PlaySfx("ButtonClicked");

            GameManager.Instance.WorldScene = (GameScenes)_worldToLoad;
            GameManager.Instance.LevelNumber = _levelToLoad;
            GameManager.Instance.LoadSceneAsync(_sceneToLoad);
        }

        /// <summary>
        /// Only the Active state opens the sharing modal. Any other state shows the settings info
        /// popup, whose OK callback does nothing.
        /// </summary>
        public void OnVideoShareButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            if (_videoShareButton.State == VideoShareButton.ShareState.Active)
            {
                PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = "Game", Action = "EveryPlayClick", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber) });

                PluginsManager.Instance.ShowSharingModal(GameManager.Instance.WorldName, Title, GameManager.Instance.LevelNumber + 1, DeathCount, GemsCollected, TotalGems);
            }
            else
            {
                SystemPopup window = UIManager.Instance.GetWindow<SystemPopup>();
                window.TitleText = ScriptLocalization.Info;
                window.BodyActive = true;
                window.BodyText = ScriptLocalization.RecMessage;
                window.Type = SystemPopupType.Settings;
                window.OkTitle = ScriptLocalization.Ok;
                window.CancelActive = false;
                window.CoinsActive = false;
                window.OnOkClicked = delegate
                {
                };
                UIManager.Instance.OpenWindow(window);
            }
        }

        /// <summary>
        /// Unlike the video share, this shares through the native intent regardless of the button
        /// state. The level is passed one-based.
        /// </summary>
        public void OnShareButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            
            PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = "Game", Action = "Share", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber) });

            PluginsManager.Instance.ShareWithNativeIntent(GameManager.Instance.WorldName, Title, GameManager.Instance.LevelNumber + 1, DeathCount, GemsCollected, TotalGems);
        }

        /// <summary>
        /// Runs when the uploaded-replay event fires. Nothing changes until the player presses OK
        /// in the popup.
        /// </summary>
        private void OnEveryPlayShareCompleted()
        {
            SystemPopup window = UIManager.Instance.GetWindow<SystemPopup>();
            window.TitleText = ScriptLocalization.CoinsReceived;
            window.BodyActive = false;
            window.Type = SystemPopupType.CoinsReceived;
            window.OkTitle = ScriptLocalization.Ok;
            window.CancelActive = false;
            window.CoinsActive = true;
            window.CoinsAmount = PluginsManager.Instance.RemoteData.ShareReplayReward;
            window.OnOkClicked = delegate
            {
                _coinsFrame.UpdateValue();

                _videoShareButton.State = VideoShareButton.ShareState.Shared;

                // The shared-replay count is incremented, synced, and then passed as the progress
                // value to both achievements, but only while each one is still locked.
                GameManager.Instance.PlayerData.SharedReplaysCount++;
                GameManager.Instance.SyncPlayerData();

                if (!GameManager.Instance.IsAchievementUnlocked("FilmDirector"))
                {
                    GameManager.Instance.IncrementAchievement("FilmDirector", GameManager.Instance.PlayerData.SharedReplaysCount, null);
                }

                if (!GameManager.Instance.IsAchievementUnlocked("ShareFun"))
                {
                    GameManager.Instance.IncrementAchievement("ShareFun", GameManager.Instance.PlayerData.SharedReplaysCount, null);
                }

                PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = "Game", Action = "EveryPlayShare", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber), Value = PluginsManager.Instance.RemoteData.ShareReplayReward });
            };
            UIManager.Instance.OpenWindow(window);
        }

        /// <summary>
        /// No popup is shown while the shop window is open.
        /// </summary>
        public void OnRewardedVideoCompleted()
        {
            if (!UIManager.Instance.IsWindowOpen(UIManager.Instance.GetWindow<Shop>()))
            {
                SystemPopup window = UIManager.Instance.GetWindow<SystemPopup>();
                window.TitleText = ScriptLocalization.CoinsReceived;
                window.BodyActive = false;
                window.Type = SystemPopupType.CoinsReceived;
                window.OkTitle = ScriptLocalization.Ok;
                window.CancelActive = false;
                window.CoinsActive = true;
                window.CoinsAmount = _multipliedResult;
                window.OnOkClicked = delegate
                {
                    _coinsFrame.UpdateValue();

                    _doubleCoinsButton.Text = ScriptLocalization.NotAvailable;
                    _doubleCoinsButton.Interactable = false;
                    _fortuneWheelButton.Interactable = false;

                    PluginsManager.Instance.LogEvent(new AnalyticsEvent() { Category = "Game", Action = "CoinsDoubled", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber), Value = _multipliedResult });
                };
                UIManager.Instance.OpenWindow(window);
            }
        }

        /// <summary>
        /// Raised by the coins frame. The shop reports coin changes back so the frame can be
        /// refreshed.
        /// </summary>
        private void OnShopOpened()
        {
            AudioManager.Instance.PlaySfx("BagOfCoinsClicked");

            Shop window = UIManager.Instance.GetWindow<Shop>();
            window.OnUpdateCoinsValue = delegate {
                _coinsFrame.UpdateValue();
            };
            UIManager.Instance.OpenWindow(window);
        }
    }
}
