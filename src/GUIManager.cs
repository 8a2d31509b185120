/*
 * Runs the game's menu screens from one state property. Assigning currentUI runs a switch that
 * shows and hides menu object trees, swaps the camera culling mask between the GUI and game
 * layers, and starts fades, music and ads, and it calls the game, enemy and audio managers. Update
 * reads either arrow keys and mouse or touches, slides the plane-selection strip, and passes each
 * click or finished touch to CheckUIMouse or CheckUI. Those methods hit-test the current screen's
 * buttons and set one-shot flags before assigning currentUI. Plane ownership is read from
 * PlayerPrefs by hasDrone and hasStealth, the chosen plane index is kept under "plane", and
 * purchases go through SmartIAP.
 */
using UnityEngine;
using System.Collections;
using ChartboostSDK;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class GUIManager : MonoBehaviour
{
#region MainMembers

	private MyAdMob admobAd;
	/// <summary>
	/// Each value names one screen, and currentUI holds exactly one of them at a time.
	/// </summary>
	public enum MainGUI
	{
		MainMenu,
		Settings,
		SelectPlane,
		GameMenu,
		Pause,
		GameOver,
		CongratsMenu,
		PurchaseMenu,
		RestoreMenu,
		PlaneAlert
	};

	/// <summary>
	/// When true, Update reads arrow keys and the left mouse button; when false, it reads
	/// Input.touches instead.
	/// </summary>
	public bool mouseEnabled = false;
	public Camera mainCamera;
	/// <summary>
	/// Menus render with guiLayer and gameplay renders with gameLayer; the currentUI setter swaps
	/// the camera's culling mask between them.
	/// </summary>
	public LayerMask guiLayer;
	public LayerMask gameLayer;
	public FadeTexture fadeMenu;
	public GameObject mainMenu;
	public GameObject selectMenu;
	public GameObject settingsMenu;
	public GameObject gameMenu;
	public GameObject planeAlert;
	public GameObject pauseMenu;
	public GameObject overMenu;
	public GameObject congratsMenu;
	public GameObject purchaseMenu;
	public GameObject restorationMenu;

			public GUITexture play,settings;
			public GUITexture SBack,
							 SPlay
							 ;

			/// <summary>
			/// Time of the last accepted bullet; taps closer than 0.15 s to it are ignored.
			/// </summary>
			[HideInInspector]
			public float fireTime = 0;
			/// <summary>
			/// Time of the last accepted missile; taps within 0.7 s of it are ignored, and
			/// CheckMissilePower resets it to 0.
			/// </summary>
			[HideInInspector]
			public float lastMissileFireTime = 0;
			public GUITexture missile;
			public GUITexture fire,
							  pause,
							  Quit,
							  Resume,
							  main_menu,
							  play_again;
			
			private AudioManager managerAudio;
			public Texture2D stealth,
							 bomber,
							 bomberLocked,
							 fighterUnlocked,
							 fighterLocked,
							 selectionBox,
							 pauseImage;
			public GUITexture sound,
							  soundFX,
							  setBack,
							  moreApps,
							  changePlane,
							  changePlaneInGame,
							  counter,
							  continueButton,
							  levelCounter,
							  getMoreLives,
							  removeAdsMainMenu,
							  removeAdsPause,
							  removeAdsGameOver,
							  yes,
							  no,
							  leaderboard,
							  useButton,
							  unlock2Button;
			public GUIText textPlane,
						   textPrice,
						   textAlert;


			public Texture onImage,
						   offImage;
			public Texture[] congratsImages;
			public Texture[] timerImages;
			public GUIText priceText,
						   planeText,
						   buyText;
			public CharacterAnimator charAnim;
			private JetFighter chosenjet;
#endregion

#region VariablesForSelectPlane
		/// <summary>
		/// Slot of the selection strip being shown, 0 to 2. Update compares it with jetSelected to
		/// detect a change of plane.
		/// </summary>
		private int page = -1;
		private int touchID = -1;
		/// <summary>
		/// Touches that move 30 pixels or less between Began and Ended count as taps, not swipes.
		/// </summary>
		private float comfortZone = 30;
		/// <summary>
		/// Gate checked by EditText on each character; Update clears it and sets it again around
		/// restarting the typing.
		/// </summary>
		private bool canEdit = false;
		private GameManager managerGame;
		/// <summary>
		/// Backing field of currentUI; Start writes it directly so the setter's side effects do not
		/// run.
		/// </summary>
		private GUIManager.MainGUI _currentGUI;
		/// <summary>
		/// Screen that LoadPrevUI returns to when a remove-ads purchase is cancelled; RemoveAds
		/// sets it.
		/// </summary>
		public GUIManager.MainGUI prevUI;
		/// <summary>
		/// Copied into GameManager.videoAvailable at the end of every screen change.
		/// </summary>
		private bool canShowMovie = true;
#endregion

#region BoolVariables
	
	/// <summary>
	/// goingFromGame is set by the quit buttons so the MainMenu case hides the pause and game-over
	/// menus and skips the ad.
	/// </summary>
	private bool resuming = false, goingFromGame = false, replaying = false, changingPlane = false, continuing = false;
	private bool restoredLife = false, alertShown = false;
	/// <summary>
	/// Where a cancelled purchase returns: 1 game over, 2 pause, 3 main menu, anything else plane
	/// selection.
	/// </summary>
	private int isOverMenu;
	[HideInInspector]
	public bool cancelledPurchase = false;

#endregion

#region OtherVariables
			/// <summary>
			/// Chosen plane index, persisted under "plane"; it is also cast to JetFighter for
			/// missile setup and the alert texts.
			/// </summary>
			private int jetSelected;
			public Color fadeColor;
			EnemyManager managerEnemy;
			Rect viewRect;
			Rect scrollRect;
			bool canScroll = false;
			
			/// <summary>
			/// Gates the missile button on the game screen.
			/// </summary>
			bool canLaunchMissile = false;
			/// <summary>
			/// CheckMissilePower writes this field directly, so the missileCount setter's checks do
			/// not run there.
			/// </summary>
			int _missileCount;
			bool _hasStealth = false, _hasDrone = false;
			public GUIText missileCountText;
#endregion
#region ScrollBoxPosition
		/// <summary>
		/// The strip rests at x = 0, -0.45 and -0.9 for slots 0, 1 and 2.
		/// </summary>
		public Transform scrollBox;
		public GUITexture unlock1,
						  unlock2,
						  fighterPlane,
						  bomberPlane,
						  restoreButton;
		public GUIText descriptionText;
		/// <summary>
		/// Position where the last touch began; Update measures the swipe from it when that touch
		/// ends.
		/// </summary>
		Vector2 startPos;
		Vector2 endPos;
#endregion

	//Singleton
	private static GUIManager mInstance = null;
    /// <summary>
    /// Returns the cached component, else the first one found in the scene, else a new GameObject
    /// carrying a fresh GUIManager; the result is cached in mInstance.
    /// </summary>
    public static GUIManager instance
	{ 
        get {
                if(mInstance == null) 
				{
						mInstance = FindObjectOfType<GUIManager>();
						
						  if(mInstance == null)
						  {
							GameObject singleton = new GameObject("GUIManager");
							mInstance = singleton.AddComponent<GUIManager>();
						  }
				}
				
				return mInstance;
		}
	}
	public JetControl player;
	/// <summary>
	/// Screen height captured in Start and used to scale the font sizes.
	/// </summary>
	int height;
	/// <summary>
	/// Assigning the screen that is already current returns at once, so for example setting Pause
	/// while paused runs no branch and does not update videoAvailable.
	/// </summary>
	public MainGUI currentUI
	{
		get{
			return _currentGUI;
		}
		set
		{
			if(value == _currentGUI)
				return;
			_currentGUI = value;
			// Each case assumes the one-shot flags (changingPlane, replaying, resuming,
			// continuing, restoredLife, alertShown, cancelledPurchase) were set by the caller
			// just before this assignment. The branch clears its own flag, so a flag serves only
			// one transition.
			switch(_currentGUI)
			{
			case MainGUI.GameMenu:
				charAnim.enabled = false;
					// Missile state for the chosen plane is refreshed before the branch runs and
					// again after it.
					CheckMissilePower((JetFighter)jetSelected);
				if(changingPlane)
				{
					Debug.Log("Changed Plane");
					changingPlane = false;
					ActivateChildren(selectMenu,false);
					managerGame.CreatePlayer();
					mainCamera.cullingMask = gameLayer;
					Fade.StartAlphaFade(fadeColor, true, 2.0f, 0.2f);
					fadeMenu.changingPlane = true;
					fadeMenu.enabled = true;
				}
				else if(replaying)
				{
					// Play again from game over: the game over menu is hidden, the game restarts
					// and the flight music plays again.
					replaying = false;
					ActivateChildren(overMenu,false);
					managerGame.StartGame();
					managerAudio.PlayBackgroundMusic(Sound.JetFLying);
					Fade.StartAlphaFade(fadeColor, true, 2.0f, 0.2f);
				}
				else if(resuming)
				{
					// Resume only unpauses and hides the pause menu; the game screen's objects
					// were never hidden.
					resuming = false;
					managerGame.PauseGame(false);
					ActivateChildren(pauseMenu,false);
				}
				else if(continuing)
				{
					// Continue after a level: unpauses, restores the flight music and hides the
					// congratulations menu.
					continuing = false;
					managerGame.PauseGame(false);
					managerAudio.PlayBackgroundMusic(Sound.JetFLying);
					ActivateChildren(congratsMenu,false);
				}
				else if(restoredLife)
				{
					// Reached when RestoreLife finishes its countdown: the restore menu is hidden
					// and the player respawns.
					restoredLife = false;
					ActivateChildren(restorationMenu,false);
					managerGame.ReSpawnPlayer();
				}
				else
				{
					// First entry from plane selection: the game HUD is shown and the camera
					// switches to the game layer.
					ActivateChildren(selectMenu,false);
					ActivateChildren(gameMenu,true);
					ActivateChildren(mainMenu,false);
			
					mainCamera.cullingMask = gameLayer;
					fadeMenu.enabled = true;
					Fade.StartAlphaFade(fadeColor, true, 1.0f, 0.2f);
				}

				// The skybox is on only here; the menu cases turn it off.
				mainCamera.GetComponent<Skybox>().enabled = true;
			
					CheckMissilePower((JetFighter)jetSelected);
				break;
			case MainGUI.MainMenu:
				charAnim.enabled = true;
				if(goingFromGame)
				{
					// Returning from a game: both in-game menus are hidden, because either one may
					// be open, and the camera goes back to the GUI layer.
					goingFromGame = false;
					ActivateChildren(pauseMenu,false);
					ActivateChildren(overMenu,false);
					mainCamera.cullingMask = guiLayer;
				}
				else
				{
					// Entering the main menu from settings or selection shows an ad unless
					// ads were removed. Returning from a game (goingFromGame) skips this
					// branch.
					if(PlayerPrefs.GetInt("ads") == 0)
					{
						CBExternal.showInterstitial(CBLocation.Default);
						CBExternal.cacheInterstitial(CBLocation.Default);
					}
					ActivateChildren(settingsMenu,false);
					ActivateChildren(selectMenu,false);
				}
				managerAudio.PlayBackgroundMusic(Sound.MainMenu);
				ActivateChildren(mainMenu,true);
				mainCamera.GetComponent<Skybox>().enabled = false;
				Fade.StartAlphaFade(fadeColor, true, 2.0f, 0.2f,OnFadeFinish);
				break;
			// The branches below cover each way into selection: closing the plane alert, a
			// cancelled or finished purchase, changing plane from a game, or coming from the main
			// menu.
			case MainGUI.SelectPlane:
				
				
				
				ActivateChildren(mainMenu,false);
				canShowMovie = true;
				charAnim.enabled = false;
				if(alertShown)
				{
					alertShown = false;
					ActivateChildren(planeAlert,false);
				}
				else if(cancelledPurchase)
				{
					cancelledPurchase = false;
					ActivateChildren(purchaseMenu,false);
				}
				else if(changingPlane)
				{
					if(PlayerPrefs.GetInt("ads") == 0)
					{
						CBExternal.showInterstitial(CBLocation.Default);
						CBExternal.cacheInterstitial(CBLocation.Default);
					}
					ActivateChildren(pauseMenu,false);
					// The back button is hidden while changing plane mid-game, and the click
					// handlers also test !changingPlane, so the player cannot leave to the main
					// menu with a game still paused.
					SBack.enabled = false;
					mainCamera.cullingMask = guiLayer;
					Fade.StartAlphaFade(fadeColor, true, 2.0f, 0.2f,OnFadeFinish);
				}
				else
				{
					SBack.enabled = true;
					ActivateChildren(mainMenu,false);
					Fade.StartAlphaFade(fadeColor, true, 2.0f, 0.2f,OnFadeFinish);
				}

				ActivateChildren(selectMenu,true);
				// Refreshes the lock images and unlock buttons, because ownership may have changed
				// while another screen was open.
				CheckPlanes();
				mainCamera.GetComponent<Skybox>().enabled = false;
				managerAudio.PlayBackgroundMusic(Sound.Settings);
				break;
			case MainGUI.Settings:
				if(PlayerPrefs.GetInt("ads") == 0)
				{
					CBExternal.showInterstitial(CBLocation.Default);
					CBExternal.cacheInterstitial(CBLocation.Default);
				}
				canShowMovie = true;
				charAnim.enabled = false;
				ActivateChildren(mainMenu,false);
				ActivateChildren(settingsMenu,true);
				managerAudio.PlayBackgroundMusic(Sound.Settings);
				Fade.StartAlphaFade(fadeColor, true, 2.0f, 0.2f,OnFadeFinish);
				break;
			case MainGUI.Pause:
				canShowMovie = true;
				// The game is paused before the pause menu is shown over the still-visible game
				// view.
				managerGame.PauseGame(true);
				if(PlayerPrefs.GetInt("ads") == 0)
				{
					CBExternal.showInterstitial(CBLocation.Default);
					CBExternal.cacheInterstitial(CBLocation.Default);
				}
				ActivateChildren(pauseMenu,true);
				break;
			case MainGUI.GameOver:
				if(PlayerPrefs.GetInt("ads") == 0)
				{
					CBExternal.showInterstitial(CBLocation.Default);
					CBExternal.cacheInterstitial(CBLocation.Default);
				}
				if(pauseMenu.activeSelf)
				{
					ActivateChildren(pauseMenu,false);
				}
				if(cancelledPurchase)
				{
					Debug.Log("GO");
					cancelledPurchase = false;
					ActivateChildren(purchaseMenu,false);
				}
				else
				{
					ReportScore (managerGame.score,"YOUR_LEADERBOARD_ID");
					ActivateChildren(overMenu,true);
					managerAudio.PlayBackgroundMusic(Sound.MainMenu);
					// overTime cycles 0, 1, 2: a stored 2 is reset to 0 with canShowMovie set, and
					// a stored 0 becomes 1. The count is kept in PlayerPrefs, so it lasts across
					// sessions.
					int _num = PlayerPrefs.GetInt("overTime");
					if(_num >= 2)
					{
						_num = 0;
						PlayerPrefs.SetInt("overTime",_num);
						canShowMovie = true;
					}
					else
					{
						_num +=1;
						PlayerPrefs.SetInt("overTime",_num);
					}
					Fade.StartAlphaFade(fadeColor, true, 2.0f, 0.2f,OnFadeFinish);
					Debug.Log("overCount");
				}
				if(congratsMenu.activeSelf)
				{
					ActivateChildren(congratsMenu,false);
				}
				mainCamera.GetComponent<Skybox>().enabled = false;
				canShowMovie = true;
				break;
			case MainGUI.CongratsMenu:
				canShowMovie = true;
				managerGame.PauseGame(true);					
				// Level 1 shows congratsImages[0], so the level must be at least 1 and no larger
				// than the array length.
				levelCounter.texture = congratsImages[managerEnemy.level -1];
				ActivateChildren(congratsMenu,true);
				managerAudio.PlayBackgroundMusic(Sound.MainMenu);
				Fade.StartAlphaFade(fadeColor, true, 2.0f, 0.2f,OnFadeFinish);
				break;
			case MainGUI.RestoreMenu:
				// Hides every screen the restore can be opened from before the countdown menu
				// appears.
				if(pauseMenu.activeSelf)
				{
					ActivateChildren(pauseMenu,false);
				}
				if(overMenu.activeSelf)
				{
					ActivateChildren(overMenu,false);
				}
				if(purchaseMenu.activeSelf)
				{
					ActivateChildren(purchaseMenu,false);
				}
				ActivateChildren(restorationMenu,true);
				// timerIndex is reset before the coroutine starts, so each restore shows timerImages[0..2]
				// from the beginning. Together with 0.7 s per image, that is about 2.1 s before
				// the respawn.
				timerIndex = 0;
				counter.texture = timerImages[0];
				StartCoroutine(RestoreLife());
				break;
			case MainGUI.PurchaseMenu:
				// The texts depend on chosenjet, which the caller must set before assigning
				// PurchaseMenu.
				ActivateChildren(purchaseMenu,true);
				switch(chosenjet)
				{
				case JetFighter.Stealth:
					priceText.text = "FOR $1.99 ?";
					planeText.text = "Gargoyle with UNLIMITED Red Fire Balls";
					break;
				case JetFighter.Drone:
					priceText.text = "FOR $0.99 ?";
					planeText.text = "Gargoyle with limited Red Fire Balls";
					break;
				case JetFighter.MoreLives:
					priceText.text = "And continue playing for $0.99?";
					planeText.text = "More Lives";
					break;
				case JetFighter.noads:
					priceText.text = "Remove all ads for $0.99?";
					planeText.text = "Remove Ads";
					break;
                }
				break;
			case MainGUI.PlaneAlert:
				// Set here, so the next SelectPlane assignment knows to hide only the alert.
				alertShown = true;
				ActivateChildren(planeAlert,true);
				// Only Drone and Stealth set texts; any other plane leaves the previous texts in
				// place.
				switch((JetFighter)jetSelected)
				{
				case JetFighter.Stealth:
					textPrice.text = "Unlock FOR $1.99 ?";
					textPlane.text = "Gargoyle with UNLIMITED Red Fire Balls";
					break;
				case JetFighter.Drone:
					textPrice.text = "Unlock FOR $0.99 ?";
					textPlane.text = "Gargoyle with limited Red Fire Balls";
					break;
				}
				break;
			}
			// This runs after every case, including cases that never touch canShowMovie, so its
			// last value is what gets published.
			GameManager.videoAvailable = canShowMovie;
		}
	}

	/// <summary>
	/// Passed as the finish callback to Fade.StartAlphaFade; it only logs.
	/// </summary>
	void OnFadeFinish()
	{
		Debug.Log("OVERTIME: "+PlayerPrefs.GetInt("overTime"));
		Debug.Log("CAN SHOW MOVIE: "+ canShowMovie);
	}

	public int missileCount{
		get {
				return _missileCount;
			} 
		// Assigning 0 dims the icon to alpha 0.2, stops launching and hides the count. Above 19 it
		// turns launching on without changing the text. From 1 to 19 it only updates the text, so
		// assigning 5 shows "5" and leaves canLaunchMissile unchanged.
		set {
			_missileCount = value;
			Color color = missile.color;
				if(_missileCount > 19 )
				{
					canLaunchMissile = true;
				}
				else if(_missileCount == 0)
				{            
					missile.color = new Color(color.r, color.g, color.b, 0.2f);
					canLaunchMissile = false;
					missileCountText.enabled = false;
				}
				else
				{
						missileCountText.text = string.Empty + missileCount;
				}
			}
	}
	public bool hasDrone{
		get
		{
			// Every read reloads the cache from the "Fighter" key, so an unsaved value in
			// _hasDrone lasts only until the next read.
			_hasDrone = PlayerPrefs.GetInt("Fighter",0) == 1;
			return _hasDrone;
		}
		// Assigning true stores the key and unlocks the visuals, then moves the screen on.
		// Assigning false changes only the cache; the stored key stays as it was.
		set
		{
			_hasDrone = value;
			if(_hasDrone)
			{
				PlayerPrefs.SetInt("Fighter",1);
				fighterPlane.texture = fighterUnlocked;
				unlock1.enabled = false;
				// Bought from the purchase menu: mid-game it saves a plane and goes straight back
				// to the game; otherwise it returns to selection on page 1, with cancelledPurchase
				// set so the SelectPlane case only hides the purchase menu.
				if(_currentGUI == MainGUI.PurchaseMenu)
				{
					if(changingPlane)
					{
						PlayerPrefs.SetInt("plane",4);
						ActivateChildren(purchaseMenu,false);
						currentUI = MainGUI.GameMenu;
					}
					else
					{
						cancelledPurchase = true;
						page = 1;
						currentUI = MainGUI.SelectPlane;
					}
				}
				else if(_currentGUI == MainGUI.PlaneAlert)
				{
						alertShown = true;
						cancelledPurchase = false;
						currentUI = MainGUI.SelectPlane;
				}
			}
			// The restore button is hidden once both planes are owned, judged from the cached
			// flags.
			if(_hasStealth && _hasDrone)
			{
				restoreButton.enabled = false;
			}
		}
	}

	public bool hasStealth
	{
		get{
			// Same as hasDrone, but for the "Bomber" key, page 2 and the stealth images.
			_hasStealth = PlayerPrefs.GetInt("Bomber",0) == 1;
			return _hasStealth;
		}
		set
		{
			_hasStealth = value;
			if(_hasStealth)
			{
				PlayerPrefs.SetInt("Bomber",1);
				bomberPlane.texture = bomber;
				unlock2.enabled = false;
				if(_currentGUI == MainGUI.PurchaseMenu)
				{
					if(changingPlane)
					{
						PlayerPrefs.SetInt("plane",5);
						ActivateChildren(purchaseMenu,false);
						currentUI = MainGUI.GameMenu;
					}
					else
					{
						cancelledPurchase = true;
						page = 2;
						currentUI = MainGUI.SelectPlane;
					}
				}
				else if(_currentGUI == MainGUI.PlaneAlert)
				{
						alertShown = true;
						cancelledPurchase = false;
						currentUI = MainGUI.SelectPlane;
				}
			}
			if(_hasStealth && _hasDrone)
			{
				restoreButton.enabled = false;
			}
		}
	}

	/// <summary>
	/// page starts at the saved plane here; Start sets it to 0, then CheckPlanes back to the saved
	/// plane if that plane is owned. Text sizes scale with
	/// screen size so the layout matches across resolutions, for example a width of 1000 gives size
	/// 40.
	/// </summary>
	void Awake()
	{	
		jetSelected = PlayerPrefs.GetInt("plane"); 
		page = jetSelected;
		// The managers are fetched in Awake so that Start and the currentUI setter can use them.
		managerAudio = AudioManager.instance;
		managerEnemy = EnemyManager.instance;
		managerGame = GameManager.instance;

		missileCountText.fontSize = Screen.width/25;
	}
#region CoroutineMethods
	/// <summary>
	/// Each step raises the description's alpha by 0.0065 and starts a new instance after 0.01 s.
	/// It stops once the new alpha truncates to 1; from 0 that takes 154 steps, because 154 ×
	/// 0.0065 ≈ 1.001.
	/// </summary>
	IEnumerator FadeIn()
	{
		Color mColor = descriptionText.color;
		mColor.a += 0.0065f;
		if((int)mColor.a == 1)
		{
			Debug.Log("Finish...");
			yield break;
		}
		else
		{
			descriptionText.color = mColor;
		
			yield return new WaitForSeconds(0.01f);
			StartCoroutine(FadeIn());
		}
	}
	
	/// <summary>
	/// Types one character per step using the shared textIndex, starting a new instance every 0.02
	/// s, so a 40-character line takes about 0.8 s. Clearing canEdit or calling StopAllCoroutines
	/// ends the typing.
	/// </summary>
	IEnumerator EditText(char[] text)
	{
		if(canEdit)
		{
			if(textIndex < text.Length)
			{
				descriptionText.text += text[textIndex++];
				yield return new WaitForSeconds(0.02f);
				StartCoroutine(EditText(text));
			}
			else
			{
				yield break;
			}
		}
		else
		{
			yield break;
		}
		
	}
	
	/// <summary>
	/// Next character for EditText to append; Update resets it before each new line.
	/// </summary>
	int textIndex = 0;
	/// <summary>
	/// Next countdown image for RestoreLife, 0 to 3.
	/// </summary>
	int timerIndex =0;
	/// <summary>
	/// This restarts itself once per step instead of looping. After three images it sets
	/// restoredLife and switches to GameMenu, and that switch respawns the player and hides this
	/// menu.
	/// </summary>
	IEnumerator RestoreLife()
	{
		if(timerIndex >=3)
		{
			timerIndex = 0;
			restoredLife = true;
			currentUI = MainGUI.GameMenu;
			StopCoroutine("RestoreLife");
			yield return null;
		}
		
		else if(timerIndex < 3)
		{
			counter.texture = timerImages[timerIndex++];
			yield return new WaitForSeconds(0.7f);
			StartCoroutine(RestoreLife());
		}
	}
#endregion
	/// <summary>
	/// Called by Social.localUser.Authenticate with the sign-in result; it only logs.
	/// </summary>
	void OnAuthCB(bool result)
	{
		Debug.Log("GPGUI: Got Login Response: " + result);
	}

	void Start()
	{
		page = 0;
		// Play Games is activated, and sign-in tried, only when some network is reachable.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
			Social.Active = GooglePlayGames.PlayGamesPlatform.Activate();
			if(!Social.localUser.authenticated)
			{
				Social.localUser.Authenticate(OnAuthCB);
			}
		}
		// Falls back to the camera tagged main when none is assigned in the inspector.
		if(!mainCamera)
		{
			mainCamera = Camera.main;
		}
		height = Screen.height;
		jetSelected = PlayerPrefs.GetInt("plane");
		CheckPlanes();
		descriptionText.fontSize = height/21;
		priceText.fontSize = height/20;
		buyText.fontSize = height/20;
		planeText.fontSize = height/16;
		textPlane.fontSize = planeText.fontSize;
		textPrice.fontSize = priceText.fontSize;
		textAlert.fontSize = priceText.fontSize;
		// Written through the field because MainMenu is already the default, so the setter would
		// return at once; Start does the menu setup itself below.
		_currentGUI = MainGUI.MainMenu;
		mainCamera.cullingMask = guiLayer;
		mainCamera.GetComponent<Skybox>().enabled = false;
		managerAudio.PlayBackgroundMusic(Sound.MainMenu);
		Fade.StartAlphaFade(fadeColor, true, 2.0f, 0.2f);
		// With ads on, an interstitial is shown at start only when GameManager reports no video.
		if(PlayerPrefs.GetInt("ads") == 0)
		{
			if(GameManager.videoAvailable)
			{
				Debug.Log("VIDEO");				
			}
			else
			{
				Debug.Log("NO VIDEO LALALA");
				CBExternal.showInterstitial(CBLocation.Default);
				CBExternal.cacheInterstitial(CBLocation.Default);
			}
		}
		CheckSound();
		CheckEffect();
	}

	/// <summary>
	/// The scroll box, and the page with it, jumps to the saved plane only if it is owned; otherwise
	/// both stay where they are.
	/// Slots map to x positions 0, -0.45 and -0.9, the same stops Update snaps to.
	/// </summary>
	void CheckPlanes()
	{
		switch(jetSelected)
		{
			case 1:
				if(hasDrone)
				{
					page = jetSelected;
					scrollBox.position = new Vector3(-0.45f,0,0);
					descriptionText.text = "Gargoyle with unlimited fire balls and limited Red fire balls";
				}
				break; 
			case 2: 
				if(hasStealth)
				{
					page = jetSelected;
					scrollBox.position = new Vector3(-0.9f,0,0);
					descriptionText.text = "Gargoyle with unlimited fire balls and Red fire balls";
				}
				break;
			default:
				scrollBox.position = new Vector3(0,0,0);
				descriptionText.text = "Gargoyle with unlimited fire balls";
				break;
		}
		// Counts the owned planes; with both owned (2) the restore button is hidden.
		int check = 0;
		if(hasDrone)
		{
			check+=1;
			fighterPlane.texture = fighterUnlocked;
			unlock1.enabled = false;
		}
		else
		{
			fighterPlane.texture = fighterLocked;
			unlock1.enabled = true;
		}
		if(hasStealth)
		{
			check+=1;
			bomberPlane.texture = bomber;
			unlock2.enabled = false;
		}
		else
		{
			bomberPlane.texture = bomberLocked;
			unlock2.enabled = true;
		}
		if(check == 2)
		{
			restoreButton.enabled = false;
		}
	}

	/// <summary>
	/// The sound icon mirrors the audio manager's flag; the settings handlers call this after each
	/// toggle.
	/// </summary>
	void CheckSound()
	{
		if(managerAudio.canPlaySound) 
		{
			sound.texture = onImage;
		}
		else
		{
			sound.texture = offImage;
		}
	}

	/// <summary>
	/// Resets the missile state, then arms it only for an owned plane: Drone gets 20 missiles with
	/// the count shown, and Stealth gets 10000 with the count hidden. M346 and unowned planes leave
	/// launching off.
	/// </summary>
	public void CheckMissilePower(JetFighter fighter)
	{
		lastMissileFireTime = 0;
		canLaunchMissile = false;
		switch(fighter)
		{
			case JetFighter.M346:
				canLaunchMissile = false;
				break;
				
			case JetFighter.Drone:
				if(hasDrone)
				{
					canLaunchMissile = true;
					missile.enabled = true;
					_missileCount = 20;
					Color c = missile.color;
					c.a = 1.0f;
					missile.color = c;
					missileCountText.enabled = true; 
				}
				break;
			case JetFighter.Stealth:
				if(hasStealth)
				{
					missile.enabled = true;
					canLaunchMissile = true;
					_missileCount = 10000;
					Color c = missile.color;
					c.a = 1.0f;
					missile.color = c;
					missileCountText.enabled = false;
				}
				break;
		}
		
		// The count text is written only when launching was allowed above.
		if(canLaunchMissile)
		{
			missileCountText.text = string.Empty+_missileCount;
		}
	}
	
	void CheckEffect()
	{
		if(managerAudio.canPlayFX)
		{
			soundFX.texture = onImage;
		}
		else
		{
			soundFX.texture = offImage;
		}
	}

	void Update()
		
	{
		// On Android the back key first goes to Chartboost; when onBackPressed returns true the
		// frame ends without quitting.
		if(Application.platform == RuntimePlatform.Android)
		{
		    if (Input.GetKeyUp(KeyCode.Escape))
			 {
				if(CBExternal.onBackPressed())
					return;
		        Application.Quit();
		    }
		}

		// canSwitch and deltaX describe one page step. A negative deltaX moves to the next plane
		// and a positive one to the previous plane.
		bool canSwitch = false;
		float deltaX = 0.0f;
		Vector3 pos = scrollBox.position;
		if(mouseEnabled)
		{
			if(Input.GetKeyUp(KeyCode.RightArrow))
			{
				Debug.Log("Right Plane");
				if(_currentGUI == MainGUI.SelectPlane)
				{
					// The arrow keys fake a 100-pixel swipe, so the right arrow gives deltaX -100
					// and page + 1.
					deltaX = -100.0f;
					canSwitch = true;
				}
			}
			else if(Input.GetKeyUp(KeyCode.LeftArrow))
			{
				Debug.Log("Left Plane");
				if(_currentGUI == MainGUI.SelectPlane)
				{
					deltaX = 100.0f;
					canSwitch = true;
				}
			}
			if(currentUI == MainGUI.SelectPlane)
			{
				canScroll = true;
			}
			else
			{
				canScroll = false;
			} 
		}
		else
		{
			foreach (Touch touch in Input.touches) {
				switch(touch.phase)
				{
				case TouchPhase.Began:
					// Records the first finger only while touchID is -1; startPos is updated for
					// every touch that begins.
					if(touchID == -1)
					{
						touchID = touch.fingerId; 
					}
						startPos = touch.position;
						canScroll = false;
					break;
				case TouchPhase.Moved:
					if(_currentGUI == MainGUI.SelectPlane)
					{
						// A drag moves the strip by deltaPosition.x × 0.1 × deltaTime, clamped to
						// [-0.9, 0]. For example, 200 pixels in a 0.016 s frame moves it 0.32.
						pos.x += touch.deltaPosition.x * 0.1f * Time.deltaTime;
						pos.x = Mathf.Clamp(pos.x,-0.9f,0f);
						scrollBox.position = pos;
					}
						canScroll = false;
					break;
				case TouchPhase.Ended:
					Vector3 endPos = touch.position;
					if(_currentGUI == MainGUI.SelectPlane)
					{
						// A swipe counts when it travels more than 30 pixels and more across than
						// up. From (100,100) to (40,110) the distance is about 60.8 and |dx| = 60
						// > |dy| = 10, so deltaX = -60 moves to the next page.
						float deltaDistance = Vector2.Distance(startPos,endPos);
						if(deltaDistance > comfortZone)
						{
							deltaX = endPos.x - startPos.x;
							float deltaY = endPos.y - startPos.y;
							if(Mathf.Abs(deltaX) > Mathf.Abs(deltaY))
							{
								canSwitch = true;
							}
						}
					}
					if(currentUI == MainGUI.SelectPlane)
					{
						canScroll = true;
					}
					else
					{
						canScroll = false;
					}
					// Every ended touch is also hit-tested as a tap, including touches that ended
					// a swipe.
					CheckUI(touch);
					break;
				default:
					break;
				}
			}
		}

		if(mouseEnabled)
		{
			if(Input.GetMouseButtonUp(0))
			{
				CheckUIMouse();
			}
		}
		
		if(canScroll)
		{
			// page restarts from the stored plane each frame and is then stepped or snapped.
			page = jetSelected;
			if(canSwitch)
			{
				if(deltaX < 0)
				{
					page += 1;
				}	
				else
				{
					page -= 1;
				}
				// One step per swipe, clamped to the three slots 0 to 2.
				page = Mathf.Clamp(page,0,2);
			}
			else
			{
				if(!mouseEnabled)
				{
					// Without a swipe, touch input snaps to the nearest stop: x above -0.25 is
					// slot 0, between -0.69 and -0.25 is slot 1, and below -0.69 is slot 2. An x
					// of exactly -0.25 or -0.69 keeps the stored plane.
					if(pos.x > -0.25f)
					{
						page = 0;
					}
					else if(pos.x < -0.25f && pos.x > -0.69f)
					{
						page = 1;
					}
					else if(pos.x < -0.69f)
					{
						page = 2;
					}
				}
			}
			string line = string.Empty;
			switch(page)
			{
			case 0:
				// MoveTowards with Time.deltaTime as the step glides at 1 unit per second, so
				// going from 0 to -0.45 takes about 0.45 s.
				scrollBox.position = Vector3.MoveTowards(pos,new Vector3(0,pos.y,pos.z),Time.deltaTime);
				line = "Gargoyle with unlimited fire balls";
				break;
			case 1:
				scrollBox.position = Vector3.MoveTowards(pos,new Vector3(-0.45f,pos.y,pos.z),Time.deltaTime);
				line = "Gargoyle with unlimited fire balls and limited Red fire balls";
				break;
			default:
				scrollBox.position = Vector3.MoveTowards(pos,new Vector3(-0.9f,pos.y,pos.z),Time.deltaTime);
				line = "Gargoyle with unlimited fire balls and Red fire balls";
				break;
			}
			if(jetSelected != page)
			{
				// A new slot is saved, plays the swipe sound, and restarts the typed description
				// from an empty text.
				jetSelected = page;
				PlayerPrefs.SetInt("plane",jetSelected);
				managerAudio.PlayEffect(SoundEffect.Swipe);
				canEdit = false;
				StopAllCoroutines();
				// The shared textIndex must be reset before EditText starts, because the coroutine
				// reads and advances this field.
				textIndex = 0;
				canEdit = true;
				descriptionText.text = string.Empty;
				StartCoroutine(EditText(line.ToCharArray()));
			}
		}
		
		
		// Also saves page changes made outside scrolling, such as the page set by the hasDrone and
		// hasStealth setters.
		if(jetSelected != page)
		{
			jetSelected = page;
			PlayerPrefs.SetInt("plane",jetSelected);
		}
	}

	/// <summary>
	/// Mouse version of CheckUI: same screens and buttons, hit-tested at the mouse position. A
	/// change to either handler has to be made in both.
	/// </summary>
	void CheckUIMouse()
	{
		Vector2 clickPos = Input.mousePosition;
	
		switch(_currentGUI)
		{
		case MainGUI.MainMenu:
			if(play.HitTest(clickPos))
			{
				ActivateChildren(mainMenu,false);
					currentUI = MainGUI.SelectPlane;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(settings.HitTest(clickPos))
			{
				currentUI = MainGUI.Settings;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(moreApps.HitTest(clickPos))
			{
				if(PlayerPrefs.GetInt("ads") == 0)
				{
					CBExternal.showMoreApps(CBLocation.Default);
				}
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(leaderboard.enabled == true && leaderboard.HitTest(clickPos))
			{
				Social.ShowLeaderboardUI();
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(removeAdsMainMenu.HitTest(clickPos))
			{
				RemoveAds(3, MainGUI.MainMenu);
			}
			break;
		case MainGUI.SelectPlane:
			Debug.Log("Drones: " + hasDrone);
			if(SPlay.HitTest(clickPos))
			{
					// Plane 0 is always playable, and planes 1 and 2 only when owned. Otherwise
					// the purchase menu opens for that plane, with isOverMenu 0 so a cancel
					// returns here.
					if((jetSelected == 0) || (jetSelected == 1 && hasDrone) || (jetSelected ==2 && hasStealth))
						currentUI = MainGUI.GameMenu;
					else
					{
						if(jetSelected == 1)
							chosenjet = JetFighter.Drone;
						else if(jetSelected == 2)
							chosenjet = JetFighter.Stealth;
						isOverMenu = 0;
						currentUI = MainGUI.PurchaseMenu;
					}
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(!changingPlane && SBack.HitTest(clickPos))
			{
					currentUI = MainGUI.MainMenu;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(!_hasDrone && unlock1.HitTest(clickPos))
			{
				isOverMenu = 0;
				chosenjet = JetFighter.Drone;
				currentUI = MainGUI.PurchaseMenu;
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(!_hasStealth && unlock2.HitTest(clickPos))
			{
				isOverMenu = 0;
				chosenjet = JetFighter.Stealth;
				currentUI = MainGUI.PurchaseMenu;
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(restoreButton.HitTest(clickPos))
			{
				// Restoring does nothing once both planes are owned; otherwise SmartIAP is asked
				// to restore past purchases.
				if(hasStealth && hasDrone)
					return;
				managerAudio.PlayEffect(SoundEffect.Button);
				SmartIAP.Instance().RestoreCompletedTransactions();
			}
			break;
		case MainGUI.Settings:
			if(sound.HitTest(clickPos)) 
			{
				managerAudio.canPlaySound = !managerAudio.canPlaySound;
				CheckSound();
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(soundFX.HitTest(clickPos))
			{
				managerAudio.canPlayFX = !managerAudio.canPlayFX;
				CheckEffect();
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(setBack.HitTest(clickPos))
			{
				currentUI = MainGUI.MainMenu;
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			break;
			
		case MainGUI.GameMenu:
			if(pause.HitTest(clickPos))
			{
				currentUI = MainGUI.Pause;
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(canLaunchMissile && missile.HitTest(clickPos))
			{
				// Missiles need a 0.7 s gap: taps at 10.0, 10.5 and 10.8 s fire at 10.0 and 10.8
				// only.
				float time = Time.time;
				float diff = time - lastMissileFireTime;
				if(diff > 0.7f)
				{
					managerEnemy.LaunchMissile();					
					lastMissileFireTime = time;
				}
			}
			else if(fire.HitTest(clickPos))
			{
				float time = Time.time;
				if(time - fireTime > 0.15f)
				{	
					fireTime = time;
					managerEnemy.SpawnBullet();
					managerAudio.PlayEffect(SoundEffect.Fire);
				}
			}
			else if(changePlaneInGame.HitTest(clickPos))
			{
				// The game is paused first, and changingPlane is set so the SelectPlane case hides
				// the back button and the GameMenu case later builds a new player.
				changingPlane = true;
				managerGame.PauseGame(true);

				currentUI = MainGUI.SelectPlane;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			break;
		case MainGUI.Pause:
			if(Quit.HitTest(clickPos))
			{
				// goingFromGame must be set before the assignment, and collisions are turned off;
				// StopGame runs after the menu switch.
				goingFromGame = true;
				player.candetectCollision = false;
				currentUI = MainGUI.MainMenu;
					managerAudio.PlayEffect(SoundEffect.Button);
					managerGame.StopGame();
			}
			else if(Resume.HitTest(clickPos))
			{
				resuming = true;
				currentUI = MainGUI.GameMenu;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(changePlane.HitTest(clickPos))
			{
				changingPlane = true;
				currentUI = MainGUI.SelectPlane;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(removeAdsPause.HitTest(clickPos))
			{
				RemoveAds(2, MainGUI.Pause);
			}
			break;
		case MainGUI.GameOver:
			if(main_menu.HitTest(clickPos))
			{
					managerAudio.PlayEffect(SoundEffect.Button);
				goingFromGame = true;
				currentUI = MainGUI.MainMenu;
				managerGame.StopGame();
			}
			else if(play_again.HitTest(clickPos))
			{
				// replaying must be set before the assignment so that the GameMenu case takes its
				// replay branch.
				replaying = true;
				managerGame.StopGame();
					managerAudio.PlayEffect(SoundEffect.Button);
				currentUI = MainGUI.GameMenu;
				managerGame.StartGame();
			}
			else if(getMoreLives.HitTest(clickPos))
			{
				chosenjet = JetFighter.MoreLives;
				// isOverMenu 1 makes a cancel return to game over, where cancelledPurchase makes
				// that case only hide the purchase menu.
				isOverMenu = 1;
				currentUI = MainGUI.PurchaseMenu;
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(removeAdsGameOver.HitTest(clickPos))
			{
				RemoveAds(1, MainGUI.GameOver);
			}
			break;
		case MainGUI.CongratsMenu:
			if(continueButton.HitTest(clickPos))
			{
				continuing = true;
				currentUI = MainGUI.GameMenu;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			break;
		case MainGUI.PurchaseMenu:
			if(yes.HitTest(clickPos))
			{
				// The screen stays on the purchase menu here; for the two planes, the hasDrone and
				// hasStealth setters move it on once ownership is assigned.
				cancelledPurchase = false;
				switch(chosenjet)
				{ 
				case JetFighter.Stealth:
					Debug.Log("Stealth" + SmartIAP.Instance().GetItemPrice("com.warriors.jetfighter.assasin"));
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.assasin");
					break;
				case JetFighter.Drone:
					Debug.Log("Drone" + SmartIAP.Instance().GetItemPrice("com.warriors.jetfighter.doom"));
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.doom");
					break;
				case JetFighter.MoreLives:
					Debug.Log("Lives");
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.morelives");
					break;
				case JetFighter.noads:
					Debug.Log("Remove Adds");
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.noads");
					break;
				}
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(no.HitTest(clickPos))
			{
				// cancelledPurchase is set first so the target case only hides the purchase menu.
				// For 2 and 3, LoadPrevUI then finds prevUI equal to the current screen, so it
				// just clears the flag and hides the purchase menu.
				cancelledPurchase = true;
				if(isOverMenu == 1)
				{
					isOverMenu = 0;
					currentUI = MainGUI.GameOver;
				}
				else if(isOverMenu == 2)
				{
					isOverMenu = 0;
					currentUI = MainGUI.Pause;
					this.LoadPrevUI();
				}
				else if(isOverMenu == 3)
				{
					goingFromGame = true;
					currentUI = MainGUI.MainMenu;
					LoadPrevUI();
				}
				else
				{
					currentUI = MainGUI.SelectPlane;
				}
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			break;
		case MainGUI.PlaneAlert:
			// Use returns to selection, where alertShown hides the alert; Unlock buys the plane
			// picked by jetSelected.
			if(useButton.HitTest(clickPos))
			{
				currentUI = MainGUI.SelectPlane;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(unlock2Button.HitTest(clickPos))
			{
				switch((JetFighter)jetSelected)
				{
				case JetFighter.Stealth:
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.assasin");
					break;
				case JetFighter.Drone:
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.doom");
					break;
				}
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Touch version of CheckUIMouse, hit-tested at the touch's end position and called by Update
	/// for every ended touch.
	/// </summary>
	void CheckUI(Touch touch)
	{
		Vector2 clickPos = touch.position;
		switch(_currentGUI)
		{
		case MainGUI.MainMenu:
			if(play.HitTest(clickPos))
			{
					currentUI = MainGUI.SelectPlane;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(settings.HitTest(clickPos))
			{
					currentUI = MainGUI.Settings;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(moreApps.HitTest(clickPos))
			{
				if(PlayerPrefs.GetInt("ads") == 0)
				{
					CBExternal.showMoreApps(CBLocation.Default);
				}
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(leaderboard.enabled == true && leaderboard.HitTest(clickPos))
			{
				Social.ShowLeaderboardUI();
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(removeAdsMainMenu.HitTest(clickPos))
			{
				RemoveAds(3, MainGUI.MainMenu);
			}
			break;
		case MainGUI.SelectPlane:
			if(SPlay.HitTest(clickPos))
			{
					if((jetSelected == 0) || (jetSelected == 1 && hasDrone) || (jetSelected ==2 && hasStealth))
						currentUI = MainGUI.GameMenu;
					else
					{
						if(jetSelected == 1)
							chosenjet = JetFighter.Drone;
						else if(jetSelected == 2)
							chosenjet = JetFighter.Stealth;
						isOverMenu = 0;
						currentUI = MainGUI.PurchaseMenu;
					}
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(!changingPlane && SBack.HitTest(clickPos))
			{
					currentUI = MainGUI.MainMenu;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(!_hasDrone && unlock1.HitTest(clickPos))
			{
				isOverMenu = 0;
				chosenjet = JetFighter.Drone;
				currentUI = MainGUI.PurchaseMenu;
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(!_hasStealth && unlock2.HitTest(clickPos))
			{
				isOverMenu = 0;
				chosenjet = JetFighter.Stealth;
				currentUI = MainGUI.PurchaseMenu;
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(restoreButton.HitTest(clickPos))
			{
				if(hasStealth && hasDrone)
					return;
				managerAudio.PlayEffect(SoundEffect.Button);
				SmartIAP.Instance().RestoreCompletedTransactions();
			}
			break;
		case MainGUI.Settings:
			if(sound.HitTest(clickPos)) 
			{
				managerAudio.canPlaySound = !managerAudio.canPlaySound;
				CheckSound();
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(soundFX.HitTest(clickPos))
			{
				managerAudio.canPlayFX = !managerAudio.canPlayFX;
				CheckEffect();
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(setBack.HitTest(clickPos))
			{
				currentUI = MainGUI.MainMenu;
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			break;
			
		case MainGUI.GameMenu:
			if(pause.HitTest(clickPos))
			{
				currentUI = MainGUI.Pause;
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(canLaunchMissile && missile.HitTest(clickPos))
			{
				float time = Time.time;
				float diff = time - lastMissileFireTime;
				if(diff > 0.7f)
				{
					managerEnemy.LaunchMissile();					
					lastMissileFireTime = time;
				}
			}
			else if(fire.HitTest(clickPos))
			{
				float time = Time.time;
				if(time - fireTime > 0.15f)
				{	
					fireTime = time;
					managerEnemy.SpawnBullet();
					managerAudio.PlayEffect(SoundEffect.Fire);
				}
			}
			else if(changePlaneInGame.HitTest(clickPos))
			{
				changingPlane = true;
				managerGame.PauseGame(true);
				
				currentUI = MainGUI.SelectPlane;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			break;
		case MainGUI.Pause:
			if(Quit.HitTest(clickPos))
			{
				goingFromGame = true;
				player.candetectCollision = false;
				currentUI = MainGUI.MainMenu;
					managerAudio.PlayEffect(SoundEffect.Button);
					managerGame.StopGame();
			}
			else if(Resume.HitTest(clickPos))
			{
				resuming = true;
				currentUI = MainGUI.GameMenu;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(changePlane.HitTest(clickPos))
			{
				changingPlane = true;
				currentUI = MainGUI.SelectPlane;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(removeAdsPause.HitTest(clickPos))
			{
				RemoveAds(2, MainGUI.Pause);
			}
			break;
		case MainGUI.GameOver:
			if(main_menu.HitTest(clickPos))
			{
					managerAudio.PlayEffect(SoundEffect.Button);
				goingFromGame = true;
				currentUI = MainGUI.MainMenu;
				managerGame.StopGame();
			}
			else if(play_again.HitTest(clickPos))
			{
				replaying = true;
				managerGame.StopGame();
					managerAudio.PlayEffect(SoundEffect.Button);
				currentUI = MainGUI.GameMenu;
				managerGame.StartGame();
			}
			else if(getMoreLives.HitTest(clickPos))
			{
				chosenjet = JetFighter.MoreLives;
				isOverMenu = 1;
				currentUI = MainGUI.PurchaseMenu;
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(removeAdsGameOver.HitTest(clickPos))
			{
				RemoveAds(1, MainGUI.GameOver);
			}
			break;
		case MainGUI.CongratsMenu:
			if(continueButton.HitTest(clickPos))
			{
				continuing = true;
				currentUI = MainGUI.GameMenu;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			break;
		case MainGUI.PurchaseMenu:
			if(yes.HitTest(clickPos))
			{
				cancelledPurchase = false;
				switch(chosenjet)
				{ 
				case JetFighter.Stealth:
						print("Stealth" + SmartIAP.Instance().GetItemPrice("com.warriors.jetfighter.assasin"));
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.assasin");
					break;
				case JetFighter.Drone:
						print("Drone" + SmartIAP.Instance().GetItemPrice("com.warriors.jetfighter.doom"));
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.doom");
					break;
				case JetFighter.MoreLives:
					Debug.Log("Lives");
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.morelives");
					break;
				case JetFighter.noads:
					Debug.Log("Remove Ads");
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.noads");
					break;
				}
				managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(no.HitTest(clickPos))
			{
				cancelledPurchase = true;
				if(isOverMenu == 1)
				{
					isOverMenu = 0;
					currentUI = MainGUI.GameOver;
				}
				else if(isOverMenu == 2)
				{
					isOverMenu = 0;
					currentUI = MainGUI.Pause;
					this.LoadPrevUI();
				}
				else if(isOverMenu == 3)
				{
					goingFromGame = true;
					currentUI = MainGUI.MainMenu;
					LoadPrevUI();
				}
				else
				{
					currentUI = MainGUI.SelectPlane;
				}
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			break;
		case MainGUI.PlaneAlert:
			if(useButton.HitTest(clickPos))
			{
				currentUI = MainGUI.SelectPlane;
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			else if(unlock2Button.HitTest(clickPos))
			{
				switch((JetFighter)jetSelected)
				{
				case JetFighter.Stealth:
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.assasin");
					break;
				case JetFighter.Drone:
					SmartIAP.Instance().Purchase("com.warriors.jetfighter.doom");
					break;
				}
					managerAudio.PlayEffect(SoundEffect.Button);
			}
			break;
		default:
			break;
		}
	}

    void ScoreReportCallback(bool result) 
	{
		Debug.Log("Score reported: )" + result);
    }

    /// <summary>
    /// Sends the score through the Social API, which then reports the result to
    /// ScoreReportCallback.
    /// </summary>
    void ReportScore(long score, string leaderboardID) 
	{
		Debug.Log("Reporting score " + score + " on leaderboard " + leaderboardID);
		Social.ReportScore(score, leaderboardID, ScoreReportCallback);
    }

#region Helper
    /// <summary>
    /// Sets the object and every descendant, depth first. Children that were deactivated one by one
    /// come back on together with the parent, which SetActive on the parent alone would not do.
    /// </summary>
    private void ActivateChildren(GameObject g,bool active)
	{
		g.SetActive(active);
			foreach(Transform child in g.transform)
		{
				ActivateChildren(child.gameObject,active);
		}
	}

	/// <summary>
	/// Opens the remove-ads purchase. isOverMenu and prevUI tell its cancel where to return.
	/// </summary>
	void RemoveAds(int overMenu, MainGUI from)
	{
		isOverMenu = overMenu;
		prevUI = from;
		chosenjet = JetFighter.noads;
		currentUI = MainGUI.PurchaseMenu;
		managerAudio.PlayEffect(SoundEffect.Button);
	}

	/// <summary>
	/// This depends on prevUI having been set by the caller. If it equals the current screen, the
	/// setter does nothing and only the purchase menu is hidden. Either way the cancelled-purchase
	/// flag has served its return and is cleared.
	/// </summary>
	public void LoadPrevUI()
	{
		currentUI = prevUI;
		cancelledPurchase = false;
		ActivateChildren(purchaseMenu,false);
	}
#endregion
}
