/*
 * Runs the game's screen flow and on-screen display from one scene-wide instance, which Awake
 * stores in the static `current` field. The `GameScreen` value records which screen is up: menu,
 * run, pause, save me, mystery box, missions, shops or game over. Button handlers branch on it, so
 * each handler must set it before a later handler relies on it. `Update` reads touch and Escape
 * input and eases the coin and bucks counters toward the `SessionManager` totals. During a run,
 * `Update` also charges the rage bar and counts down the power-up timers. Screen taps go through
 * `OnScreenTap`, which starts a run from the menu or fires rage mode on a double tap, and
 * coroutines slide bonus and booster panels in and out.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static UIManager current = null;

    /// <summary>
    /// Static, so it outlives this instance. OnRetryClick sets it before calling
    /// GameManager.OnRetry. If a new instance's Start later runs with the flag set, it begins the
    /// run at once through OnScreenTap, which clears the flag.
    /// </summary>
    private static bool _autoStartRunOnReload = false;
    /// <summary>
    /// When true, Update rewrites the Debugger text every frame with the track, level, distance,
    /// killing collider and speed.
    /// </summary>
    public bool DebugMode = false;

    public GameObject MysteryBoxes;
    public Camera MainCamera;
    public GameObject RhinboUICharacter;
    public GameScreens GameScreen;

    public GameObject CoinsBar;
    public GameObject CashBar;

    public SkinnedMeshRenderer RhinboShirt;
    public Material[] JacketMaterials;

    public GameObject GameScoreUI;
    public Text GameScoreCounterText;
    public GameObject GameCoinsUI;
    public Text GameCoinsCounterText;

    public Text CoinsCounter;
    /// <summary>
    /// Coin value the counter currently shows. Update steps it toward SessionManager.Coins each
    /// frame instead of jumping straight to the total.
    /// </summary>
    private int _displayingCoins = 0;

    public Text BucksCounter;
    /// <summary>
    /// Bucks value the counter currently shows, eased by Update the same way as the coins.
    /// </summary>
    private int _displayingBucks = 0;



    public GameObject NewGameIcon;

    public GameObject TapToPlayText;
    public GameObject RhinboLogo;
    public GameObject SettingsButton;
    public GameObject BestRunsButton;
    public GameObject MeButton;
    public GameObject ShopButton;
    public GameObject FrontShopButton;
    public GameObject RetryButton;
    public GameObject MissionsButton;
    public GameObject HomeButton;
    public GameObject ForwardButton;
    public GameObject BackButton;
    public GameObject ResumeButton;
    public GameObject PauseHomeButton;
    public GameObject PauseButton;

    public GameObject PauseWindow;
    public GameObject SettingsWindow;
    public GameObject SaveMeWindow;
    public GameObject GameOverWindow;
    public GameObject MissionsWindow;
    public GameObject RateWindow;
    public GameObject RateWindowBackground;
    public GameObject MeUIWindow;
    public Image SoundIcon;
    public Image MusicIon;
    public Sprite[] SoundSprites;
    public Sprite[] MusicSprites;

    public RectTransform GameBonusCoinsUIRect;
    public Text GameBounsCoinsText;
    public RectTransform SmashBonusUIRect;
    public Text SmashBonusText;

    /// <summary>
    /// Smash points already awarded but not yet moved into GameScore. OnCarSmash adds to this pool
    /// and _OnCarSmash drains it.
    /// </summary>
    private int SmashBonusPoints = 0;
    /// <summary>
    /// True while one _OnCarSmash coroutine is animating and draining the pool. Smashes that arrive
    /// meanwhile only refresh the text and add to the pool.
    /// </summary>
    private bool isSmashPointsActive = false;

    public GameObject InstaRageUI;
    public Text InstarageCounterText;

    /// <summary>
    /// Seconds left on the magnet. It counts down only on the Game screen, and reaching zero turns
    /// the magnet off.
    /// </summary>
    public float MagnetActiveTime = 0f;
    public GameObject MagnetUI;
    public GameObject CoinMultiplierUI;
    /// <summary>
    /// Seconds of doubled coin pickups. GetCoinMultiplayerRate returns 2 while this is above zero.
    /// </summary>
    public float CoinMultiplayerActiveTime = 0f;
    public GameObject CoinMultiplayerUI;
    /// <summary>
    /// Seconds left on the score booster, which adds 2 to the level returned by
    /// GetScoreMultiplayerLevel. ShowNextBooster offers boosters only while this is zero or below.
    /// </summary>
    public float ScoreBoosterActiveTime = 0f;
    public GameObject ScoreMultiplayerUI;
    public Text ScoreMultiplayerLevelText;

    public GameObject RageModeUI;
    public Image RageModeMaskImage;
    public UIRageBar RageModeUIBlink;
    /// <summary>
    /// Rage bar fill from 0 to 1, where a full bar allows rage mode on a double tap. Start sets it
    /// to 0.7 for tutorial runs.
    /// </summary>
    private float _rageModeChargeAmount = 0;
    /// <summary>
    /// Seconds needed to fill the bar from empty, because each frame adds deltaTime divided by this
    /// value. At 40, an empty bar fills in 40 seconds. OnScreenTap replaces it with the session's
    /// regen speed when a run starts.
    /// </summary>
    private float _rageModeChargeSpeed = 40f;
    /// <summary>
    /// Seconds left on the head start. While it is above zero, double taps do not trigger rage.
    /// When it reaches zero, the head start stops and Time.timeScale is reset to 1.
    /// </summary>
    public float HeadStartActiveTime;

    public GameObject CoinShopWindow;
    public GameObject BucksShopWindow;
    public GameObject ShopWindow;

    public Text TutorialText;
    public Image Arrow;
    /// <summary>
    /// In tutorial runs the booster panel is skipped, and a death goes straight to game over
    /// without offering save me. Cleared when the Rage tutorial step finishes.
    /// </summary>
    private bool isTutorialMode = false;
    /// <summary>
    /// Gates double-tap rage. It is false during the tutorial until the Rage step is shown.
    /// </summary>
    private bool allowInstarage = true;

    /// <summary>
    /// Set when the current touch began over a UI element, or moved more than 0.7 pixels in one
    /// frame. Either way, its release is not treated as a screen tap.
    /// </summary>
    private bool _CancelTap = false;
    /// <summary>
    /// Time of the last tap; a second tap within 0.25 seconds counts as a double tap. A swipe
    /// resets it to 0, so a swipe followed by a tap is not a double tap.
    /// </summary>
    private float _doubleTapTime;

    /// <summary>
    /// Time scale saved on pause, so resume restores whatever scale was running rather than forcing
    /// 1.
    /// </summary>
    private float _resumeTimeScale = 1.0f;
    public GameObject MysteryboxTapToUnlock;
    public GameObject MysteryboxKeycardIcon;
    public GameObject MysteryBoxKeycardCount;
    public GameObject MysteryBoxPrizeText;
    public RectTransform BoosterPanelUIRect;
    public Text BoosterPanelCountText;
    public GameObject BoosterPanelScoreBoosterIcon;
    public GameObject BoosterPanelHeadStartIcon;
    /// <summary>
    /// Set while a non-run overlay is up. It makes _ShowNextBooster slide its panel away and stops
    /// Update from offering score boosters again.
    /// </summary>
    private bool HideBoostersPanel = false;
    /// <summary>
    /// True while a _ShowNextBooster coroutine runs, so at most one booster panel animates at a
    /// time.
    /// </summary>
    private bool isBoosterPanelVisible = false;

    /// <summary>
    /// Screen states that the handlers branch on. The FrontEnd and GameOver variants of a window
    /// record which flow Back or Forward should return to.
    /// </summary>
    public enum GameScreens
    {
        Menu,
        Settings,
        Game,
        SaveMe,
        GameOver,
        FrontEndShop,
        GameOverShop,
        BucksShop,
        FrontEndMissions,
        GameOverMissions,
        Pause,
        MysteryBox,
        ME,
        FrontEndMysteryBox
    }
    public GameObject MeWindowCharacter;
    public GameObject ConnectingWindow;
    public Text Debugger;

    void Awake()
    {
        // Registers the instance here, before any Start runs, then clears the debug text.
        current = this;
        Debugger.text = string.Empty;
    }

    void Start()
    {
        // Matches the sound and music icons to the stored volumes: sprite index 1 when muted,
        // index 0 otherwise.
        if (SoundManager.current.SoundVolume == 0)
        {
            SoundIcon.sprite = SoundSprites[1];
        }
        else
        {
            SoundIcon.sprite = SoundSprites[0];
        }

        if (SoundManager.current.MusicVolume == 0)
        {
            MusicIon.sprite = MusicSprites[1];
        }
        else
        {
            MusicIon.sprite = MusicSprites[0];
        }

        // Seeds the shown totals with the real values, so the counters do not count up from 0 on
        // load.
        CoinsCounter.text = SessionManager.current.Coins.ToString("N0");
        _displayingCoins = SessionManager.current.Coins;
        GameCoinsCounterText.text = "0";
        GameScoreCounterText.text = "0";
        UpdateInstarageCounterText();
        ScoreMultiplayerLevelText.text = "x" + SessionManager.current.ScoreMultiplayerLevel;

        BucksCounter.text = SessionManager.current.Bucks.ToString("N0");
        _displayingBucks = SessionManager.current.Bucks;

        
        // An unfinished tutorial starts the rage bar at 0.7 and disables double-tap rage until the
        // Rage tutorial step turns it back on.
        if (SessionManager.current.IsTutorialCompleted == false)
        {
            _rageModeChargeAmount = 0.7f;
            isTutorialMode = true;
            allowInstarage = false;
        }
        else
        {
            isTutorialMode = false;
            allowInstarage = true;
        }

        // After a retry, starts the next run without waiting for a tap.
        if (_autoStartRunOnReload)
        {
            OnScreenTap();
        }
    }

    void Update()
    {

        if (DebugMode)
        {
            Debugger.text = "Track: " + GameManager.current.GetCurrentTrack() + "\r\nLevel: " + GameManager.current.GetCurrentLevel() + "\r\nDistance: " + Mathf.FloorToInt(Rhinbo.current.TrackDistance) + "\r\nKilled By: " + Rhinbo.current.KilledByCollider+"\r\nSpeed:"+Rhinbo.current.speed;
        }

        // Escape (the Android back key in Unity) is resolved in priority order. A visible Back
        // button wins, then pause from a run, then resume from pause, then a visible Forward
        // button, then the main menu from game over, and otherwise the app quits. Each handled
        // case returns, skipping the rest of this frame's work.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (BackButton.activeSelf == true)
            {
                OnBackButtonPressed();
                return;
            }
            else
            {
                if (GameScreen == GameScreens.Game)
                {
                    OnPauseClick();
                    return;
                }
                else if (GameScreen == GameScreens.Pause)
                {
                    OnResumeClick();
                    return;
                }
                else if (ForwardButton.activeSelf == true)
                {
                    OnForwardButtonPressed();
                    return;
                }
                else if (GameScreen == GameScreens.GameOver)
                {
                    LoadMainMenu();
                    return;
                }
                else
                {
                    Application.Quit();
                }
            }
        }
        // Only single-finger touches are read. A tap fires on release unless the touch began over
        // UI or moved.
        if (Input.touchCount == 1)
        {
            Touch touch0 = Input.GetTouch(0);
            if (touch0.phase == TouchPhase.Began)
            {
                _CancelTap = false;
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch0.fingerId))
                {
                    _CancelTap = true;
                }
            }

            if (touch0.phase == TouchPhase.Moved)
            {
                float deltaX = touch0.deltaPosition.x;
                float deltaY = touch0.deltaPosition.y;
                // A frame delta over 0.7 on either axis marks a swipe. It cancels the tap and
                // resets the double-tap timer.
                if (Mathf.Abs(deltaX) > 0.7f || Mathf.Abs(deltaY) > 0.7f)
                {
                    _CancelTap = true;
                    _doubleTapTime = 0;
                }
            }

            if ((touch0.phase == TouchPhase.Ended) && (_CancelTap == false))
            {
                OnScreenTap();
            }           
        }

        // Moves the shown coins toward the real total by a fifth of the gap per frame, at least 1,
        // and clamps so it never overshoots. Example: shown 100 and real 200 give steps of 20, 16
        // and 12, with the steps shrinking until the last ones are 1.
        if (_displayingCoins != SessionManager.current.Coins)
        {
            int _change = Mathf.FloorToInt(Mathf.Abs(_displayingCoins - SessionManager.current.Coins) / 5f);

            if (_change < 1)
            {
                _change = 1;
            }

            if (_displayingCoins > SessionManager.current.Coins)
            {
                _displayingCoins -= _change;
                if (_displayingCoins < SessionManager.current.Coins)
                {
                    _displayingCoins = SessionManager.current.Coins;
                }
            }
            else if (_displayingCoins < SessionManager.current.Coins)
            {
                _displayingCoins += _change;
                if (_displayingCoins > SessionManager.current.Coins)
                {
                    _displayingCoins = SessionManager.current.Coins;
                }
            }

            CoinsCounter.text = _displayingCoins.ToString("N0");
        }


        // Same easing for bucks: a fifth of the gap per frame, at least 1, clamped at the total.
        if (_displayingBucks != SessionManager.current.Bucks)
        {
            int _change = Mathf.FloorToInt(Mathf.Abs(_displayingBucks - SessionManager.current.Bucks) / 5f);

            if (_change < 1)
            {
                _change = 1;
            }

            if (_displayingBucks > SessionManager.current.Bucks)
            {
                _displayingBucks -= _change;
                if (_displayingBucks < SessionManager.current.Bucks)
                {
                    _displayingBucks = SessionManager.current.Bucks;
                }
            }
            else if (_displayingBucks < SessionManager.current.Bucks)
            {
                _displayingBucks += _change;
                if (_displayingBucks > SessionManager.current.Bucks)
                {
                    _displayingBucks = SessionManager.current.Bucks;
                }
            }

            BucksCounter.text = _displayingBucks.ToString("N0");
        }

        // The score text refreshes on every screen. Everything after the state check below runs
        // only during a run.
        GameScoreCounterText.text = Mathf.FloorToInt(SessionManager.current.GameScore).ToString();

        if (GameScreen != GameScreens.Game)
        {
            return;
        }

        // In rage mode the bar shows the remaining fraction, RageModeActiveTime divided by the
        // level's rage duration. The charge restarts from 0 once rage ends.
        if (Rhinbo.current.IsRageMode())
        {
            float _value = Rhinbo.current.RageModeActiveTime / GameSettings.current.GetRageModeDuration(SessionManager.current.RageModeLevel);
            _rageModeChargeAmount = 0;
            RageModeMaskImage.fillAmount = _value;
        }
        else
        {
            // Outside rage, the bar charges until full. The pulse and ready sound fire once, on
            // the frame the clamp reaches 1, because the outer check stops passing after that.
            if (_rageModeChargeAmount < 1.0f)
            {
                _rageModeChargeAmount += (Time.deltaTime / _rageModeChargeSpeed);
                if (_rageModeChargeAmount > 1.0f)
                {
                    _rageModeChargeAmount = 1.0f;
                }

                RageModeMaskImage.fillAmount = _rageModeChargeAmount;
                if (_rageModeChargeAmount == 1.0f)
                {
                    RageModeUIBlink.Pulse();
                    SoundManager.current.PlayRageModeReady();
                }
            }
        }

        // Each timer is clamped at 0 so it lands exactly on zero. That lets the == 0 test run its
        // expiry action on a single frame.
        if (MagnetActiveTime > 0)
        {
            MagnetActiveTime = Mathf.Clamp(MagnetActiveTime - Time.deltaTime, 0, 10000);
            if (MagnetActiveTime == 0)
            {
                Rhinbo.current.ActivateMagnet(false);
            }
        }

        if (CoinMultiplayerActiveTime > 0)
        {
            CoinMultiplayerActiveTime = Mathf.Clamp(CoinMultiplayerActiveTime - Time.deltaTime, 0, 1000);
            if (CoinMultiplayerActiveTime == 0)
            {
                CoinMultiplierUI.SetActive(false);
            }
        }

        // When the score booster expires, the base multiplier label returns in yellow and another
        // booster is offered if any remain.
        if (ScoreBoosterActiveTime > 0)
        {
            ScoreBoosterActiveTime = Mathf.Clamp(ScoreBoosterActiveTime - Time.deltaTime, 0, 1000);
            if (ScoreBoosterActiveTime == 0)
            {
                ScoreMultiplayerLevelText.text = "x" + GetScoreMultiplayerLevel();
                ScoreMultiplayerLevelText.color = Color.yellow;
                ShowNextBooster(1);
            }
        }

        // When the head start expires, it offers the next score booster, stops the head start and
        // puts the time scale back to 1.
        if (HeadStartActiveTime > 0)
        {
            HeadStartActiveTime = Mathf.Clamp(HeadStartActiveTime - Time.deltaTime, 0, 1000);
            if (HeadStartActiveTime == 0)
            {
                ShowNextBooster(1);
                Rhinbo.current.StopHeadStart();
                Time.timeScale = 1;
            }
        }

        // Keeps offering score boosters while none is active, some remain and the panel is not
        // hidden. ShowNextBooster ignores these calls while a panel is already showing.
        if (ScoreBoosterActiveTime == 0 && SessionManager.current.ScoreBoosters > 0 && HideBoostersPanel == false)
        {
            ShowNextBooster(1);
        }
    }

    /// <summary>
    /// Handles a tap on open screen; taps are ignored while any shop or the missions window is
    /// open. In a run, a double tap can start rage mode. From the menu, a tap switches to the Game
    /// screen, swaps the menu for the run display and starts the run.
    /// </summary>
    private void OnScreenTap()
    {
        _autoStartRunOnReload = false;

        if (BucksShopWindow.activeSelf == true)
        {
            return;
        }

        if (CoinShopWindow.activeSelf == true)
        {
            return;
        }

        if (ShopWindow.activeSelf == true)
        {
            return;
        }

        if (MissionsWindow.activeSelf == true)
        {
            return;
        }

        if (GameScreen == GameScreens.Game)
        {
            // A double tap triggers rage only when rage is allowed, the character's Distance is
            // over 10, no head start is running and rage is not already on.
            if (Time.time < _doubleTapTime + .25f && allowInstarage == true && Rhinbo.current.Distance > 10)
            {
                if (HeadStartActiveTime == 0f)
                {
                    if (Rhinbo.current.IsRageMode() == false)
                    {
                        // A full bar gives free rage. Below 0.9, one InstaRage is spent if any are
                        // owned. From 0.9 up to just under 1 neither branch runs, so no InstaRage
                        // is spent on a nearly full bar.
                        if (_rageModeChargeAmount >= 1.0f)
                        {
                            RageModeUIBlink.StopPulse();
                            _rageModeChargeAmount = 0;
                            Rhinbo.current.GoRageMode();
                            SessionManager.current.SessionBoosterUse++;
                        }
                        else if (_rageModeChargeAmount < .9f)
                        {
                            if (SessionManager.current.InstaRages > 0)
                            {
                                SessionManager.current.InstaRages--;
                                _rageModeChargeAmount = 0;
                                Rhinbo.current.GoRageMode();
                                UpdateInstarageCounterText();
                                RageModeUIBlink.StopPulse();
                                SessionManager.current.SessionBoosterUse++;
                                MissionManager.current.OnBoosterUse("Instarage");
                                SoundManager.current.PlayItemPickup();
                            }
                        }
                    }
                }
            }
        }
        // Recorded after the check, so this tap becomes the first half of the next double tap.
        _doubleTapTime = Time.time;

        if (GameScreen == GameScreens.Menu)
        {
            // Starting from the menu: reads this run's regen speed and switches state before
            // changing the display.
            _rageModeChargeSpeed = SessionManager.current.GetRageModeRegenSpeed();
            GameScreen = GameScreens.Game;

            ShowMenuButtons(false);
            CoinsBar.SetActive(false);
            CashBar.SetActive(false);

            GameCoinsUI.SetActive(true);
            GameScoreUI.SetActive(true);
            PauseButton.SetActive(true);
            InstaRageUI.SetActive(true);
            RageModeUI.SetActive(true);
            // Applies the equipped jacket. CurrentJacket must be a valid index into
            // JacketMaterials.
            RhinboShirt.material = JacketMaterials[SessionManager.current.CurrentJacket];

            // Offers a head start first and falls back to a score booster (see ShowNextBooster).
            ShowNextBooster(0);

            // An active StartScene handles the start itself. Otherwise the camera animation is
            // triggered and the run starts here.
            if (StartScene.current != null)
            {
                if (StartScene.current.gameObject.activeInHierarchy == true)
                {
                    StartScene.current.OnScreenTap();
                }
                else
                {
                    MainCamera.GetComponent<Animator>().SetTrigger("MoveCamera");
                    Rhinbo.current.StartRun();
                }
            }
            else
            {
                MainCamera.GetComponent<Animator>().SetTrigger("MoveCamera");
                Rhinbo.current.StartRun();
            }
        }
    }

    /// <summary>
    /// Opens settings without changing GameScreen. CloseSettingsWindow and Back rely on that value
    /// to know which screen to restore.
    /// </summary>
    public void ShowSettingsWindow()
    {
        BackButton.SetActive(true);
        RetryButton.SetActive(false);
        SettingsWindow.SetActive(true);
        ShowMenuButtons(false);
        SoundManager.current.PlayTapSound();
    }

    /// <summary>
    /// Restores the buttons of the screen that settings was opened from. Only the menu and game
    /// over screens get anything back.
    /// </summary>
    public void CloseSettingsWindow()
    {
        SettingsWindow.SetActive(false);

        if (GameScreen == GameScreens.Menu)
        {
            ShowMenuButtons(true);
        }

        if (GameScreen == GameScreens.GameOver)
        {
            RetryButton.SetActive(true);
            ShopButton.SetActive(true);
            HomeButton.SetActive(true);
        }

    }

    /// <summary>
    /// Shows or hides the whole front-end set together. The NewGame icon appears only when showing
    /// and NewGame reports it is loaded.
    /// </summary>
    private void ShowMenuButtons(bool show)
    {
        TapToPlayText.SetActive(show);
        SettingsButton.SetActive(show);
        BestRunsButton.SetActive(show);
        MeButton.SetActive(show);
        FrontShopButton.SetActive(show);
        MissionsButton.SetActive(show);
        CoinsBar.SetActive(show);
        CashBar.SetActive(show);
        RhinboLogo.SetActive(show);
        if (show)
        {
            if (NewGame.current.IsLoaded)
            {
                NewGameIcon.SetActive(true);
            }
            else
            {
                NewGameIcon.SetActive(false);
            }
        }
        else
        {
            NewGameIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles sound between muted (0) and full (100) volume and swaps the icon to match, then
    /// plays the tap sound.
    /// </summary>
    public void OnSoundButtonClick()
    {
        if (SoundManager.current.SoundVolume == 0)
        {
            SoundManager.current.SetSoundVolume(100);
            SoundIcon.sprite = SoundSprites[0];
        }
        else
        {
            SoundManager.current.SetSoundVolume(0);
            SoundIcon.sprite = SoundSprites[1];
        }
        SoundManager.current.PlayTapSound();
    }
    /// <summary>
    /// Toggles music between 0 and 100 and swaps its icon, like the sound toggle.
    /// </summary>
    public void OnMusicButtonClick()
    {
        if (SoundManager.current.MusicVolume == 0)
        {
            SoundManager.current.SetMusicVolume(100);
            MusicIon.sprite = MusicSprites[0];
        }
        else
        {
            SoundManager.current.SetMusicVolume(0);
            MusicIon.sprite = MusicSprites[1];
        }
        SoundManager.current.PlayTapSound();
    }

    /// <summary>
    /// Enters the ME screen, showing the character, its window, both currency bars and Back. Back
    /// from this screen returns to the menu.
    /// </summary>
    public void ShowMeWindow()
    {
        SoundManager.current.PlayTapSound();
        GameScreen = GameScreens.ME;
        MeWindowCharacter.SetActive(true);
        ShowMenuButtons(false);
        MeUIWindow.SetActive(true);
        CoinsBar.SetActive(true);
        CashBar.SetActive(true);
        BackButton.SetActive(true);
    }

    /// <summary>
    /// Called when a run ends in a death. Hides the run display and stops booster offers. Tutorial
    /// runs go straight to game over; other runs show save me with the bucks bar.
    /// </summary>
    public void ShowSaveMeWindow()
    {
        PauseButton.SetActive(false);
        InstaRageUI.SetActive(false);
        RageModeUI.SetActive(false);
        HideBoostersPanel = true;

        if (isTutorialMode == true)
        {
            ShowGameOverWindow();
        }
        else
        {
            GameScreen = GameScreens.SaveMe;
            CashBar.SetActive(true);
            SaveMeWindow.SetActive(true);
        }
    }

    /// <summary>
    /// Continues the run after save me. Restores the run display, revives the character, returns to
    /// the Game state and records the use for missions and the session.
    /// </summary>
    public void OnSaveMeActivated()
    {
        HideBoostersPanel = false;
        PauseButton.SetActive(true);
        InstaRageUI.SetActive(true);

        CashBar.SetActive(false);
        CoinsBar.SetActive(false);
        RageModeUI.SetActive(true);
        Rhinbo.current.SaveDeath();

        GameScreen = GameScreens.Game;
        MissionManager.current.OnSaveMeUsed();
        SessionManager.current.SaveMeUsed++;
    }

    /// <summary>
    /// Marks the rate prompt as shown this session so the game-over checks skip it, then shows the
    /// prompt. Its Forward button continues the game-over flow.
    /// </summary>
    public void ShowRateWindow()
    {
        SessionManager.current.RateDisplayed = true;
        RateWindowBackground.SetActive(true);
        RateWindow.SetActive(true);
        ForwardButton.SetActive(true);
        CoinsBar.SetActive(false);
        CashBar.SetActive(false);
    }

    /// <summary>
    /// Stores the rated flag that the rate checks read, opens the rate URL, then continues as if
    /// Forward had been pressed.
    /// </summary>
    public void OnRateButtonClicked()
    {
        PlayerPrefs.SetString(DataManager.GetRateKey(), "yes");
        Application.OpenURL(DataManager.GetRateURL());
        OnForwardButtonPressed();
    }

    /// <summary>
    /// End-of-run flow. Any keycard leads to the mystery box; otherwise a collectable mission bonus
    /// leads to the missions window; otherwise game over. Forward then walks through the remaining
    /// steps.
    /// </summary>
    public void OnGameOver()
    {
        HideBoostersPanel = true;
        PauseButton.SetActive(false);
        InstaRageUI.SetActive(false);
        RageModeUI.SetActive(false);

        if (SessionManager.current.KeyCards > 0)
        {
            ShowMysteryBox();
        }
        else
        {
            if (MissionManager.current.GetMissionSet().HasCollectableBonus() == true)
            {
                GameScreen = GameScreens.GameOverMissions;
                ShowMissionsWindow();
            }
            else
            {
                ShowGameOverWindow();
            }
        }
    }

    /// <summary>
    /// Front-end entry to the mystery box. Setting the state first makes ShowMysteryBox hide the
    /// menu instead of treating this as post-run.
    /// </summary>
    public void OnKeycardButtonClick()
    {
        GameScreen = GameScreens.FrontEndMysteryBox;
        ShowMysteryBox();
    }

    /// <summary>
    /// Shows the mystery boxes, zeroes the power-up timers and swaps the run display for the
    /// currency bars and Forward.
    /// </summary>
    private void ShowMysteryBox()
    {
        HideBoostersPanel = true;
        if (GameScreen == GameScreens.FrontEndMysteryBox)
        {
            ShowMenuButtons(false);
        }
        else
        {
            GameScreen = GameScreens.MysteryBox;
        }

        MysteryBoxes.SetActive(true);

        MagnetActiveTime = 0f;
        CoinMultiplayerActiveTime = 0f;
        ScoreBoosterActiveTime = 0f;
        InstaRageUI.SetActive(false);
        PauseButton.SetActive(false);
        GameScoreUI.SetActive(false);
        GameCoinsUI.SetActive(false);
        CoinsBar.SetActive(true);
        CashBar.SetActive(true);
        ForwardButton.SetActive(true);
    }

    private void ShowGameOverWindow()
    {
        // The rate prompt replaces game over only when all four hold: never rated, not yet shown
        // this session, TotalSessionLength over 500, and a new best score.
        bool _showRate = false;
        if (PlayerPrefs.GetString(DataManager.GetRateKey(), "no") == "no")
        {
            if (SessionManager.current.RateDisplayed == false)
            {
                if (SessionManager.current.TotalSessionLength > 500f)
                {
                    if (SessionManager.current.GameScore > SessionManager.current.BestScore)
                    {
                        _showRate = true;
                    }
                }
            }
        }

        // Power-ups are zeroed directly, so their expiry actions in Update never run.
        MagnetActiveTime = 0f;
        CoinMultiplayerActiveTime = 0f;
        ScoreBoosterActiveTime = 0f;
        HideBoostersPanel = true;
        InstaRageUI.SetActive(false);
        PauseButton.SetActive(false);
        RageModeUIBlink.StopPulse();

        if (_showRate == true)
        {
            ShowRateWindow();
        }
        else
        {
            GameScreen = GameScreens.GameOver;
            MissionManager.current.OnGameOver();
            ForwardButton.SetActive(false);
            ShopButton.SetActive(true);
            GameOverWindow.SetActive(true);
            RetryButton.SetActive(true);
            HomeButton.SetActive(true);
            GameScoreUI.SetActive(false);
            GameCoinsUI.SetActive(false);
            CoinsBar.SetActive(true);
            CashBar.SetActive(true);
        }
    }

    /// <summary>
    /// Advances the post-run sequence. Rate leads to missions or game over; missions leads to the
    /// mystery box or game over; the mystery box leads to rate, missions or game over; the
    /// front-end box leads to the menu. The state checks are not exclusive, so a step that changes
    /// GameScreen can let a later check in this method run as well.
    /// </summary>
    public void OnForwardButtonPressed()
    {
        SoundManager.current.PlayTapSound();
        ForwardButton.SetActive(false);
        if (RateWindow.activeSelf == true)
        {
            RateWindow.SetActive(false);
            RateWindowBackground.SetActive(false);
            if (MissionManager.current.GetMissionSet().HasCollectableBonus() == true)
            {
                GameScreen = GameScreens.GameOverMissions;
                ShowMissionsWindow();
            }
            else
            {
                ShowGameOverWindow();
            }
            return;
        }

        if (GameScreen == GameScreens.GameOverMissions)
        {
            MissionsWindow.SetActive(false);
            if (SessionManager.current.KeyCards > 0)
            {
                ShowMysteryBox();
                return;
            }
            else
            {
                ShowGameOverWindow();
            }
        }

        if (GameScreen == GameScreens.MysteryBox)
        {
            MysteryBoxKeycardCount.SetActive(false);
            MysteryboxKeycardIcon.SetActive(false);
            MysteryboxTapToUnlock.SetActive(false);
            MysteryBoxPrizeText.SetActive(false);

            MainCamera.gameObject.SetActive(true);
            MysteryBoxes.SetActive(false);

            // Unlike ShowGameOverWindow's check, this one does not require a new best score.
            bool _showRate = false;
            if (PlayerPrefs.GetString(DataManager.GetRateKey(), "no") == "no")
            {
                if (SessionManager.current.RateDisplayed == false)
                {
                    if (SessionManager.current.TotalSessionLength > 500f)
                    {
                        _showRate = true;
                    }
                }
            }

            if (_showRate == true)
            {
                ShowRateWindow();
            }
            else
            {
                if (MissionManager.current.GetMissionSet().HasCollectableBonus() == true)
                {
                    GameScreen = GameScreens.GameOverMissions;
                    ShowMissionsWindow();
                }
                else
                {
                    ShowGameOverWindow();
                }
            }
        }

        // Leaving the front-end mystery box returns to the menu state and buttons.
        if (GameScreen == GameScreens.FrontEndMysteryBox)
        {
            MysteryBoxKeycardCount.SetActive(false);
            MysteryboxKeycardIcon.SetActive(false);
            MysteryboxTapToUnlock.SetActive(false);
            MysteryBoxPrizeText.SetActive(false);

            MainCamera.gameObject.SetActive(true);
            MysteryBoxes.SetActive(false);
            ShowMenuButtons(true);
            GameScreen = GameScreens.Menu;
        }
    }

    /// <summary>
    /// Back closes the topmost overlay. An open bucks or coin shop restores whatever GameScreen
    /// says it covered, then returns. Otherwise missions, settings, the ME screen and the main shop
    /// are checked in turn. BackButton is hidden first and re-shown only by branches that keep it.
    /// </summary>
    public void OnBackButtonPressed()
    {
        SoundManager.current.PlayTapSound();
        BackButton.SetActive(false);

        if (BucksShopWindow.activeSelf == true)
        {
            BucksShopWindow.SetActive(false);
            ConnectingWindow.SetActive(false);
            // From the main shop, the menu buttons are shown and OpenShop reopens the shop, which
            // hides them again.
            if (GameScreen == GameScreens.FrontEndShop || GameScreen == GameScreens.GameOverShop)
            {
                ShowMenuButtons(true);
                OpenShop();
            }

            if (GameScreen == GameScreens.GameOver)
            {
                ShowGameOverWindow();
            }

            // Save me is reopened through ShowSaveMeWindow, which hides the run display and shows
            // its window and bucks bar again.
            if (GameScreen == GameScreens.SaveMe)
            {
                CashBar.SetActive(false);
                ShowSaveMeWindow();
            }

            if (GameScreen == GameScreens.Menu)
            {
                ShowMenuButtons(true);
            }

            if (GameScreen == GameScreens.FrontEndMissions)
            {
                ShowMissionsWindow();
            }

            // When opened from pause, the shop covered the missions window with Resume and Home,
            // so those come back.
            if (GameScreen == GameScreens.Pause)
            {
                CoinsBar.SetActive(true);
                CashBar.SetActive(true);
                MissionsWindow.SetActive(true);
                BackButton.SetActive(false);
                ResumeButton.SetActive(true);
                PauseHomeButton.SetActive(true);
                HideBoostersPanel = false;
            }

            if (GameScreen == GameScreens.GameOverMissions)
            {
                MissionsWindow.SetActive(true);
                BackButton.SetActive(false);
                ForwardButton.SetActive(true);
            }

            if (GameScreen == GameScreens.MysteryBox)
            {
                ForwardButton.SetActive(true);
                MysteryBoxKeycardCount.SetActive(true);
                MysteryboxKeycardIcon.SetActive(true);
                MysteryboxTapToUnlock.SetActive(true);
                MysteryBoxPrizeText.SetActive(true);
            }

            if (GameScreen == GameScreens.FrontEndMysteryBox)
            {
                ForwardButton.SetActive(true);
                MysteryBoxKeycardCount.SetActive(true);
                MysteryboxKeycardIcon.SetActive(true);
                MysteryboxTapToUnlock.SetActive(true);
                MysteryBoxPrizeText.SetActive(true);
            }

            if (GameScreen == GameScreens.ME)
            {
                CoinsBar.SetActive(true);
                CashBar.SetActive(true);
                MeWindowCharacter.SetActive(true);
                MeUIWindow.SetActive(true);
                BackButton.SetActive(true);
            }

            return;
        }

        // The coin shop restores screens the same way as the bucks shop, except that it has no
        // save me case.
        if (CoinShopWindow.activeSelf == true)
        {
            CoinShopWindow.SetActive(false);
            ConnectingWindow.SetActive(false);

            if (GameScreen == GameScreens.FrontEndShop || GameScreen == GameScreens.GameOverShop)
            {
                ShowMenuButtons(true);
                OpenShop();
            }

            if (GameScreen == GameScreens.GameOver)
            {
                ShowGameOverWindow();
            }

            if (GameScreen == GameScreens.Menu)
            {
                ShowMenuButtons(true);
            }

            if (GameScreen == GameScreens.FrontEndMissions)
            {
                ShowMissionsWindow();
            }

            if (GameScreen == GameScreens.Pause)
            {
                CoinsBar.SetActive(true);
                CashBar.SetActive(true);
                MissionsWindow.SetActive(true);
                BackButton.SetActive(false);
                ResumeButton.SetActive(true);
                PauseHomeButton.SetActive(true);
            }

            if (GameScreen == GameScreens.GameOverMissions)
            {
                MissionsWindow.SetActive(true);
                BackButton.SetActive(false);
                ForwardButton.SetActive(true);
            }

            if (GameScreen == GameScreens.MysteryBox)
            {
                CoinsBar.SetActive(true);
                CashBar.SetActive(true);
                ForwardButton.SetActive(true);
                MysteryBoxKeycardCount.SetActive(true);
                MysteryboxKeycardIcon.SetActive(true);
                MysteryboxTapToUnlock.SetActive(true);
                MysteryBoxPrizeText.SetActive(true);
            }

            if (GameScreen == GameScreens.FrontEndMysteryBox)
            {
                ForwardButton.SetActive(true);
                MysteryBoxKeycardCount.SetActive(true);
                MysteryboxKeycardIcon.SetActive(true);
                MysteryboxTapToUnlock.SetActive(true);
                MysteryBoxPrizeText.SetActive(true);
            }

            if (GameScreen == GameScreens.ME)
            {
                CoinsBar.SetActive(true);
                CashBar.SetActive(true);
                MeWindowCharacter.SetActive(true);
                MeUIWindow.SetActive(true);
                BackButton.SetActive(true);
            }

            return;
        }

        // There is no return after closing missions, so the checks below can also act on the same
        // press.
        if (MissionsWindow.activeSelf == true)
        {
            MissionsWindow.SetActive(false);
            if (GameScreen == GameScreens.FrontEndMissions)
            {
                GameScreen = GameScreens.Menu;
                ShowMenuButtons(true);
            }
        }

        // Settings is closed this way only from the menu or game over, where CloseSettingsWindow
        // restores their buttons.
        if ((GameScreen == GameScreens.Menu || GameScreen == GameScreens.GameOver) && SettingsWindow.activeSelf == true)
        {
            CloseSettingsWindow();
            return;
        }

        // Back from the ME screen hides it and returns to the menu.
        if (GameScreen == GameScreens.ME)
        {
            MeWindowCharacter.SetActive(false);
            MeUIWindow.SetActive(false);
            GameScreen = GameScreens.Menu;
            ShowMenuButtons(true);
            BackButton.SetActive(false);

        }

        // Closing the shop returns to the menu or runs ShowGameOverWindow again, depending on
        // which flow opened it.
        if (ShopWindow.activeSelf == true)
        {
            ShopWindow.SetActive(false);
            if (GameScreen == GameScreens.FrontEndShop)
            {
                ShowMenuButtons(true);
                GameScreen = GameScreens.Menu;
            }

            if (GameScreen == GameScreens.GameOverShop)
            {
                ShowGameOverWindow();
            }

            return;
        }
    }

    /// <summary>
    /// Stops the score tally sound, then hands off to GameManager.LoadMenu.
    /// </summary>
    public void LoadMainMenu()
    {
        SoundManager.current.PlayTapSound();
        SoundManager.current.PlayScore(false);
        GameManager.current.LoadMenu();
    }

    /// <summary>
    /// Sets the static auto-start flag before GameManager.OnRetry, so the next Start begins the run
    /// without a tap.
    /// </summary>
    public void OnRetryClick()
    {
        _autoStartRunOnReload = true;

        SoundManager.current.PlayTapSound();
        SoundManager.current.PlayScore(false);
        GameManager.current.OnRetry();
    }

    /// <summary>
    /// Saves the current time scale and sets it to 0, swapping the run display for missions with
    /// Resume and Home. At scale 0, coroutines waiting on WaitForSeconds stall, but per-frame
    /// yields keep running.
    /// </summary>
    public void OnPauseClick()
    {
        SoundManager.current.PlayTapSound();
        HideBoostersPanel = true;
        GameScreen = GameScreens.Pause;
        PauseButton.SetActive(false);
        MissionsWindow.SetActive(true);
        ResumeButton.SetActive(true);
        RageModeUI.SetActive(false);
        PauseHomeButton.SetActive(true);
        InstaRageUI.SetActive(false);
        GameScoreUI.SetActive(false);
        GameCoinsUI.SetActive(false);
        CashBar.SetActive(true);
        CoinsBar.SetActive(true);
        _resumeTimeScale = Time.timeScale;
        Time.timeScale = 0;
    }

    /// <summary>
    /// Reverses OnPauseClick, returns to the Game state and restores the saved time scale.
    /// </summary>
    public void OnResumeClick()
    {
        SoundManager.current.PlayTapSound();
        ResumeButton.SetActive(false);
        MissionsWindow.SetActive(false);
        PauseButton.SetActive(true);
        RageModeUI.SetActive(true);
        PauseHomeButton.SetActive(false);
        InstaRageUI.SetActive(true);
        GameScoreUI.SetActive(true);
        GameCoinsUI.SetActive(true);
        CashBar.SetActive(false);
        CoinsBar.SetActive(false);
        GameScreen = GameScreens.Game;
        Time.timeScale = _resumeTimeScale;
    }

    /// <summary>
    /// Adds pickups, doubled while the coin multiplier runs: 3 coins give 6. The run counter is
    /// written at once, not eased.
    /// </summary>
    public void OnCollectCoins(int _coins)
    {
        SessionManager.current.SessionCoins += _coins * GetCoinMultiplayerRate();
        GameCoinsCounterText.text = SessionManager.current.SessionCoins.ToString();
        SoundManager.current.PlayCoinCollect();
    }

    /// <summary>
    /// Adds one buck and writes the counter at once. _displayingBucks still holds the old value, so
    /// Update steps it by 1 and rewrites the text with the N0 format next frame.
    /// </summary>
    public void OnBigBucksCollect()
    {
        SessionManager.current.Bucks++;
        BucksCounter.text = SessionManager.current.Bucks.ToString();
    }

    public void UpdateInstarageCounterText()
    {
        InstarageCounterText.text = SessionManager.current.InstaRages + " x";
    }

    /// <summary>
    /// Shows the hint for the named move. A name that matches no case animates upward and keeps the
    /// arrow's current rotation.
    /// </summary>
    public void ShowTutorial(string name)
    {
        StartCoroutine(_ShowTutorial(name));
    }

    private IEnumerator _ShowTutorial(string name)
    {
        RectTransform arrowRect = Arrow.GetComponent<RectTransform>();
        Vector2 _direction = Vector2.up;

        if (name == "Jump")
        {
            arrowRect.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        if (name == "Slide")
        {
            _direction = Vector2.down;
            arrowRect.rotation = Quaternion.Euler(new Vector3(180, 0, 0));
        }
        if (name == "Right")
        {
            _direction = Vector2.right;
            arrowRect.rotation = Quaternion.Euler(new Vector3(0, 0, 270));
        }
        if (name == "Left")
        {
            _direction = Vector2.left;
            arrowRect.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
        }

        bool _showArrow = true;
        // The Rage step has no arrow. It enables double-tap rage, shows the text for 3 seconds,
        // then ends tutorial mode and marks the tutorial complete.
        if (name == "Rage")
        {
            _showArrow = false;
            TutorialText.gameObject.SetActive(true);
            allowInstarage = true;
            yield return new WaitForSeconds(3f);
            TutorialText.gameObject.SetActive(false);
            isTutorialMode = false;
            SessionManager.current.IsTutorialCompleted = true;
        }


        // The arrow starts 300 units against its direction and moves 10 per frame for 80 frames
        // (800 units). Alpha drops 0.015 a frame from 1, reaching 0 after about 67 frames and -0.2
        // by the end.
        if (_showArrow == true)
        {
            arrowRect.anchoredPosition = _direction * (-300);
            Color c = Arrow.color;
            c.a = 1;
            Arrow.color = c;
            Arrow.gameObject.SetActive(true);
            for (int i = 0; i < 80; i++)
            {
                arrowRect.anchoredPosition += _direction * 10;
                c.a -= 0.015f;
                Arrow.color = c;
                yield return null;
            }

            Arrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spends a booster, only during a live run. Item 0 is a head start and is refused during rage
    /// mode; item 1 is a score booster. Counts are decremented without a check here, while
    /// ShowNextBooster offers an item only when its count is above 0.
    /// </summary>
    public void OnBoosterUse(int item)
    {
        if (Rhinbo.current.IsDead())
        {
            return;
        }

        if (GameScreen != GameScreens.Game)
        {
            return;
        }

        if (item == 0)
        {
            if (Rhinbo.current.IsRageMode() == false)
            {
                SessionManager.current.HeadStarts--;
                HeadStartActiveTime = GameSettings.current.GetHeadStartDuration(SessionManager.current.HeadStartLevel);
                Rhinbo.current.GoHeadStart();

                MissionManager.current.OnBoosterUse("Headstart");
                SoundManager.current.PlayItemPickup();
            }
        }
        if (item == 1)
        {
            SessionManager.current.ScoreBoosters--;
            // OnScoreBoosterCollect starts the timer and switches the multiplier label to cyan.
            OnScoreBoosterCollect();

            MissionManager.current.OnBoosterUse("Score");
            SoundManager.current.PlayItemPickup();
        }
    }

    /// <summary>
    /// Offers a panel only outside the tutorial, when no panel is up and no score booster is
    /// running. Item 0 picks a head start if any are owned; otherwise, or for item 1, a score
    /// booster is offered if one is owned.
    /// </summary>
    public void ShowNextBooster(int item)
    {
        if (isTutorialMode == true)
        {
            return;
        }

        if (isBoosterPanelVisible == true)
        {
            return;
        }

        if (ScoreBoosterActiveTime <= 0)
        {
            if (item == 0 && SessionManager.current.HeadStarts > 0)
            {
                StartCoroutine(_ShowNextBooster(0));
            }
            else if (SessionManager.current.ScoreBoosters > 0)
            {
                StartCoroutine(_ShowNextBooster(1));
            }
        }
    }

    private IEnumerator _ShowNextBooster(int item)
    {
        isBoosterPanelVisible = true;
        if (item == 0)
        {
            BoosterPanelCountText.text = "x " + SessionManager.current.HeadStarts.ToString();
            BoosterPanelHeadStartIcon.SetActive(true);
            BoosterPanelScoreBoosterIcon.SetActive(false);
        }
        else if (item == 1)
        {
            BoosterPanelCountText.text = "x " + SessionManager.current.ScoreBoosters.ToString();
            BoosterPanelHeadStartIcon.SetActive(false);
            BoosterPanelScoreBoosterIcon.SetActive(true);
        }

        // The panel starts at x 110 and moves (110 + 74) / 20 = 9.2 per frame until x is at or
        // below -74, which takes about 20 frames. It slides back out by the same step.
        BoosterPanelUIRect.anchoredPosition = new Vector2(110f, BoosterPanelUIRect.anchoredPosition.y);
        float _steps = (BoosterPanelUIRect.anchoredPosition.x + 74) / 20f;
        while (BoosterPanelUIRect.anchoredPosition.x > -74)
        {
            BoosterPanelUIRect.anchoredPosition += new Vector2(-_steps, 0);
            yield return null;
        }

        // A head start offer stays up to 4 seconds, or until one is used or the panel is hidden. A
        // score booster offer stays until one is used, none remain, or the panel is hidden.
        float timerStart = Time.time;
        if (item == 0)
        {
            while (HeadStartActiveTime == 0 && Time.time - timerStart < 4 && HideBoostersPanel == false)
            {
                yield return null;
            }
        }
        if (item == 1)
        {
            while (ScoreBoosterActiveTime == 0 && SessionManager.current.ScoreBoosters > 0 && HideBoostersPanel == false)
            {
                yield return null;
            }
        }
        while (BoosterPanelUIRect.anchoredPosition.x < 110)
        {
            BoosterPanelUIRect.anchoredPosition += new Vector2(_steps, 0);
            yield return null;
        }

        // Cleared after the slide-out, so ShowNextBooster can open the next panel.
        isBoosterPanelVisible = false;

        yield return null;
    }

    public void OnCoinBagCollect()
    {
        StartCoroutine(_OnCoinBagCollect());
    }

    private IEnumerator _OnCoinBagCollect()
    {
        // The integer Random.Range excludes its upper bound, so Range(0, 4) == 1 is a 1-in-4 roll
        // for 100 coins instead of 50.
        int _reward = 50;
        if (UnityEngine.Random.Range(0, 4) == 1)
        {
            _reward = 100;
        }

        GameBounsCoinsText.text = "+" + _reward;

        GameBonusCoinsUIRect.anchoredPosition = new Vector2(110f, GameBonusCoinsUIRect.anchoredPosition.y);
        // A step of (110 + 44) / 10 = 15.4 per frame slides the panel in over about 10 frames.
        float _steps = (GameBonusCoinsUIRect.anchoredPosition.x + 44) / 10f;
        while (GameBonusCoinsUIRect.anchoredPosition.x > -44)
        {
            GameBonusCoinsUIRect.anchoredPosition += new Vector2(-_steps, 0);
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        SoundManager.current.PlayScore(true);

        // Tallies 1 coin per frame for 50, or 2 per frame for 100, so both take 50 frames. Each
        // unit is doubled if the coin multiplier is active when that frame runs.
        int additions = 1;
        if (_reward == 100)
        {
            additions = 2;
        }
        while (_reward > 0)
        {
            SessionManager.current.SessionCoins += additions * GetCoinMultiplayerRate();
            GameCoinsCounterText.text = SessionManager.current.SessionCoins.ToString();
            _reward -= additions;
            if (_reward > 0)
            {
                GameBounsCoinsText.text = "+" + _reward;
            }
            else
            {
                // At zero the text shows 0 without the plus sign.
                GameBounsCoinsText.text = _reward.ToString();
            }
            yield return null;
        }

        SoundManager.current.PlayScore(false);
        yield return new WaitForSeconds(0.5f);

        while (GameBonusCoinsUIRect.anchoredPosition.x < 110)
        {
            GameBonusCoinsUIRect.anchoredPosition += new Vector2(_steps, 0);
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// A Van is worth 200 and any other tag 100, times the session's base ScoreMultiplayerLevel;
    /// the booster's +2 is not applied. Points pool in SmashBonusPoints, so quick smashes share one
    /// animation.
    /// </summary>
    public void OnCarSmash(string tag)
    {
        int _points = 100;
        if (tag == "Van")
        {
            _points = 200;
        }

        _points = _points * SessionManager.current.ScoreMultiplayerLevel;
        SmashBonusPoints += _points;
        StartCoroutine(_OnCarSmash());
    }

    private IEnumerator _OnCarSmash()
    {
        SmashBonusText.text = "+" + SmashBonusPoints;

        if (isSmashPointsActive == false)
        {
            // 15.4 equals the coin bag step, (110 + 44) / 10.
            float _steps = 15.4f;

            isSmashPointsActive = true;
            yield return new WaitForSeconds(0.4f);

            SmashBonusUIRect.anchoredPosition = new Vector2(110f, SmashBonusUIRect.anchoredPosition.y);
            while (SmashBonusUIRect.anchoredPosition.x > -44)
            {
                SmashBonusUIRect.anchoredPosition += new Vector2(-_steps, 0);
                yield return null;
            }

            yield return new WaitForSeconds(1f);
            SoundManager.current.PlayScore(true);
            // Drains 4 times the multiplier level per frame into GameScore, including points added
            // during the drain. Example: level 2 and one Van give 400 points, drained at 8 per
            // frame over 50 frames.
            int additions = SessionManager.current.ScoreMultiplayerLevel * 4;
            GameScoreCounterText.color = new Color32(255, 255, 0, 255);
            while (SmashBonusPoints > 0)
            {
                SmashBonusPoints -= additions;
                if (SmashBonusPoints < 0)
                {
                    SmashBonusPoints = 0;
                }

                SessionManager.current.GameScore += additions;

                if (SmashBonusPoints > 0)
                {
                    SmashBonusText.text = "+" + SmashBonusPoints;
                }
                else
                {
                    SmashBonusText.text = "0";
                }
                yield return null;
            }

            isSmashPointsActive = false;
            GameScoreCounterText.color = new Color32(255, 255, 255, 255);
            SoundManager.current.PlayScore(false);
            yield return new WaitForSeconds(0.5f);

            // The slide-out stops as soon as a new smash refills the pool. Since
            // isSmashPointsActive is already false, that smash starts its own coroutine, which
            // takes over the panel.
            while (SmashBonusUIRect.anchoredPosition.x < 110 && SmashBonusPoints == 0)
            {
                SmashBonusUIRect.anchoredPosition += new Vector2(_steps, 0);
                yield return null;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Adds one InstaRage charge and refreshes its counter.
    /// </summary>
    public void OnInstaRageCollect()
    {
        SessionManager.current.InstaRages++;
        UpdateInstarageCounterText();
    }

    /// <summary>
    /// Restarts the magnet timer from the session duration. Toggling the icon off then on re-runs
    /// its enable handling even when it was already shown.
    /// </summary>
    public void OnMagnetCollect()
    {
        if (GameScreen != GameScreens.Game)
        {
            return;
        }

        MagnetActiveTime = SessionManager.current.GetMagnetActivateTime();
        MagnetUI.SetActive(false);
        MagnetUI.SetActive(true);
        Rhinbo.current.ActivateMagnet(true);
    }

    /// <summary>
    /// Restarts the coin multiplier timer and its icons. Update hides CoinMultiplierUI again when
    /// the timer expires.
    /// </summary>
    public void OnCoinMultiplayerCollect()
    {
        if (GameScreen != GameScreens.Game)
        {
            return;
        }

        CoinMultiplayerActiveTime = SessionManager.current.GetCoinMultiplierActivateTime();
        CoinMultiplayerUI.SetActive(false);
        CoinMultiplayerUI.SetActive(true);
        CoinMultiplierUI.SetActive(true);
    }

    /// <summary>
    /// Restarts the score booster from its level's duration and shows the boosted level in cyan
    /// until Update restores yellow on expiry.
    /// </summary>
    public void OnScoreBoosterCollect()
    {
        if (GameScreen != GameScreens.Game)
        {
            return;
        }

        ScoreBoosterActiveTime = GameSettings.current.GetScoreBoosterDuration(SessionManager.current.ScoreBoosterLevel);
        ScoreMultiplayerUI.SetActive(false);
        ScoreMultiplayerUI.SetActive(true);
        ScoreMultiplayerLevelText.text = "x" + GetScoreMultiplayerLevel();
        ScoreMultiplayerLevelText.color = Color.cyan;
    }

    /// <summary>
    /// 2 while the coin multiplier runs, else 1. Used by single pickups and each coin bag tally
    /// step.
    /// </summary>
    public int GetCoinMultiplayerRate()
    {
        if (CoinMultiplayerActiveTime > 0)
        {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// The session level plus 2 while a score booster runs; for example, level 3 shows x5.
    /// </summary>
    public int GetScoreMultiplayerLevel()
    {
        if (ScoreBoosterActiveTime > 0)
        {
            return SessionManager.current.ScoreMultiplayerLevel + 2;
        }
        else
        {
            return SessionManager.current.ScoreMultiplayerLevel;
        }
    }

    /// <summary>
    /// Opens the main shop. From the menu or game over it switches to the matching Shop state, so
    /// Back knows where to return; other states are left unchanged.
    /// </summary>
    public void OpenShop()
    {
        ShowMenuButtons(false);
        GameOverWindow.SetActive(false);
        RetryButton.SetActive(false);
        HomeButton.SetActive(false);
        ShopWindow.SetActive(true);
        BackButton.SetActive(true);
        ShopButton.SetActive(false);
        CoinsBar.SetActive(true);
        CashBar.SetActive(true);

        if (GameScreen == GameScreens.Menu)
        {
            GameScreen = GameScreens.FrontEndShop;
        }

        if (GameScreen == GameScreens.GameOver)
        {
            GameScreen = GameScreens.GameOverShop;
        }

        SoundManager.current.PlayTapSound();
    }

    /// <summary>
    /// Opens the coin shop from any screen by hiding every window and button it could cover,
    /// including the mystery box prompts or ME window. GameScreen is kept, so Back can restore the
    /// right screen.
    /// </summary>
    public void OpenCoinsShop()
    {
        ShowMenuButtons(false);
        ShopButton.SetActive(false);
        MissionsWindow.SetActive(false);
        GameOverWindow.SetActive(false);
        RetryButton.SetActive(false);
        HomeButton.SetActive(false);
        ResumeButton.SetActive(false);
        ShopWindow.SetActive(false);
        BucksShopWindow.SetActive(false);
        BackButton.SetActive(true);
        PauseHomeButton.SetActive(false);
        ForwardButton.SetActive(false);
        CoinsBar.SetActive(true);
        CashBar.SetActive(true);

        if (GameScreen == GameScreens.MysteryBox)
        {
            MysteryBoxKeycardCount.SetActive(false);
            MysteryboxKeycardIcon.SetActive(false);
            MysteryboxTapToUnlock.SetActive(false);
            MysteryBoxPrizeText.SetActive(false);
        }

        if (GameScreen == GameScreens.FrontEndMysteryBox)
        {
            MysteryBoxKeycardCount.SetActive(false);
            MysteryboxKeycardIcon.SetActive(false);
            MysteryboxTapToUnlock.SetActive(false);
            MysteryBoxPrizeText.SetActive(false);
        }

        if (GameScreen == GameScreens.ME)
        {
            MeWindowCharacter.SetActive(false);
            MeUIWindow.SetActive(false);
        }

        CoinShopWindow.SetActive(true);
        SoundManager.current.PlayTapSound();
    }

    /// <summary>
    /// From save me, only that window is hidden under the bucks shop. Elsewhere it hides everything
    /// the same way OpenCoinsShop does.
    /// </summary>
    public void OpenBucksShop()
    {
        BackButton.SetActive(true);

        if (GameScreen == GameScreens.SaveMe)
        {
            SaveMeWindow.SetActive(false);
        }
        else
        {
            ShowMenuButtons(false);
            ShopButton.SetActive(false);
            MissionsWindow.SetActive(false);
            GameOverWindow.SetActive(false);
            RetryButton.SetActive(false);
            HomeButton.SetActive(false);
            PauseHomeButton.SetActive(false);
            ResumeButton.SetActive(false);
            CoinShopWindow.SetActive(false);
            ShopWindow.SetActive(false);
            ForwardButton.SetActive(false);
            CoinsBar.SetActive(true);
            CashBar.SetActive(true);

            if (GameScreen == GameScreens.MysteryBox)
            {
                MysteryBoxKeycardCount.SetActive(false);
                MysteryboxKeycardIcon.SetActive(false);
                MysteryboxTapToUnlock.SetActive(false);
                MysteryBoxPrizeText.SetActive(false);
            }

            if (GameScreen == GameScreens.FrontEndMysteryBox)
            {
                MysteryBoxKeycardCount.SetActive(false);
                MysteryboxKeycardIcon.SetActive(false);
                MysteryboxTapToUnlock.SetActive(false);
                MysteryBoxPrizeText.SetActive(false);
            }

            if (GameScreen == GameScreens.ME)
            {
                MeWindowCharacter.SetActive(false);
                MeUIWindow.SetActive(false);
            }
        }

        BucksShopWindow.SetActive(true);
        SoundManager.current.PlayTapSound();
    }

    /// <summary>
    /// Shows missions with Back. From the menu it becomes FrontEndMissions with a tap sound; in
    /// GameOverMissions, Back is swapped for Forward and the run display is hidden.
    /// </summary>
    public void ShowMissionsWindow()
    {
        ShowMenuButtons(false);
        ForwardButton.SetActive(false);
        ShopButton.SetActive(false);
        HomeButton.SetActive(false);
        CoinsBar.SetActive(true);
        CashBar.SetActive(true);
        BackButton.SetActive(true);
        MissionsWindow.SetActive(true);
        if (GameScreen == GameScreens.Menu)
        {
            SoundManager.current.PlayTapSound();
            GameScreen = GameScreens.FrontEndMissions;
        }

        if (GameScreen == GameScreens.GameOverMissions)
        {
            BackButton.SetActive(false);
            InstaRageUI.SetActive(false);
            GameScoreUI.SetActive(false);
            GameCoinsUI.SetActive(false);
            ForwardButton.SetActive(true);
        }
    }

    /// <summary>
    /// Connects to the leaderboard service and shows the leaderboards only when the callback
    /// reports success.
    /// </summary>
    public void ShowLeaderboards()
    {
        SoundManager.current.PlayTapSound();
        Leaderboards.current.Connect(delegate (bool result) {
            if (result)
            {
                Leaderboards.current.ShowLeaderboards();
            }
        });
    }

    /// <summary>
    /// Current rage bar fill, from 0 to 1.
    /// </summary>
    public float GetRageModeChargeAmount()
    {
        return _rageModeChargeAmount;
    }
}
