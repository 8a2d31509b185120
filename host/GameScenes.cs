// The start: builds the game's two scenes as the engine would load them from its scene files,
// with blank placeholder art. The first scene holds the loading screen, the ads and the billing
// listener; PlayMovie then loads GameScene.
using UnityEngine;

public static class GameScenes
{
	// Menus on the UI layer show while the camera draws guiLayer, the game screen's on GameGUI
	// while it draws gameLayer; the purchase and alert screens (Default layer) show in both.
	public const int UILayer = 5, GameGUILayer = 11;

	/// <summary>
	/// Counts the buttons placed in the scene being built, and so picks each button's grid cell.
	/// Each scene builder resets it to 0.
	/// </summary>
	static int slot;

	/// <summary>Starts the game afresh, as launching the app does.</summary>
	public static void Start(bool mouse)
	{
		// Resets the engine with the assembly that holds the game's classes, so each Start begins
		// from an empty engine before the scenes are registered.
		Engine.Reset(typeof(GUIManager).Assembly);
		Load(mouse);
	}

	/// <summary>Loads the first scene into a fresh engine and plays until GameScene is up.</summary>
	public static void Load(bool mouse)
	{
		Engine.RegisterScene("Loading", BuildLoading);
		// The lambda captures the mouse flag, so it reaches GUIManager only when GameScene is
		// actually built.
		Engine.RegisterScene("GameScene", () => BuildGameScene(mouse));
		Engine.LoadScene("Loading");
		// Steps frames until the loading scene has moved on to GameScene by itself. One more frame
		// then runs, so the new scene's objects have had a frame before the first description is
		// printed.
		while (Application.loadedLevelName != "GameScene")
			Engine.Step();
		Engine.Step();
	}

	static void BuildLoading()
	{
		slot = 0;
		GameObject loading = Menu("loading", UILayer, false);
		// The loading image takes grid slot 0 under the inactive loading menu, which PlayMovie
		// receives.
		Button(loading, "loadingImage", UILayer);
		new GameObject("PlayMovie").AddComponent<PlayMovie>().loading = loading;
		new GameObject("MyAdMob").AddComponent<MyAdMob>();
		new GameObject("SmartIAPListener").AddComponent<SmartIAPListener>();
	}

	static void BuildGameScene(bool mouse)
	{
		slot = 0;
		GameObject cameraObject = new GameObject("Main Camera");
		// The tag makes Camera.main find this camera, which ShowingElements uses to filter
		// elements by layer.
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<Skybox>();

		GameObject ground = new GameObject("Ground");
		ground.layer = LayerMask.NameToLayer("Ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(2000, 1, 2000);

		GameObject holder = new GameObject("Prefabs");
		// The jet, bullet, missile and enemy templates sit under this inactive holder, so the
		// templates themselves stay out of play. GameManager instantiates its jets from them.
		holder.SetActive(false);
		BuildGame(holder);
		BuildEnemies(holder);
		BuildAudio();

		GUIManager gui = new GameObject("GUIManager").AddComponent<GUIManager>();
		gui.mouseEnabled = mouse;
		gui.mainCamera = camera;
		gui.guiLayer = (1 << UILayer) | 1;
		gui.gameLayer = (1 << GameGUILayer) | 1;
		// The camera starts on the menu layers, so the main menu shows first.
		camera.cullingMask = gui.guiLayer;
		gui.fadeColor = Color.black;
		BuildMenus(gui);

		GameObject banner = new GameObject("getReady");
		banner.layer = GameGUILayer;
		// FadeTexture requires a GUITexture, so adding it also adds the texture fetched below. The
		// component and its texture both start disabled; enabling the component shows the banner
		// and starts its fade.
		gui.fadeMenu = banner.AddComponent<FadeTexture>();
		gui.fadeMenu.enabled = false;
		GUITexture bannerTexture = banner.GetComponent<GUITexture>();
		bannerTexture.texture = Blank("getReady");
		bannerTexture.pixelInset = new Rect(440, 460, 400, 100);
		bannerTexture.enabled = false;
	}

	static void BuildGame(GameObject holder)
	{
		GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
		// Array index equals the saved "plane" slot. Slot 3 is null because JetFighter value 3 is
		// the enemy F16A, so the bought Fighter and Bomber land at 4 and 5.
		game.jets = new Transform[] {
			Jet(holder, JetFighter.M346, 20, 180), Jet(holder, JetFighter.Drone, 20, 180),
			Jet(holder, JetFighter.Stealth, 14, 180), null,
			Jet(holder, JetFighter.Fighter, 20, 180), Jet(holder, JetFighter.Bomber, 20, 0) };
	}

	static Transform Jet(GameObject holder, JetFighter fighter, float height, float roll)
	{
		GameObject jet = Child(holder, fighter.ToString(), 0);
		jet.transform.position = new Vector3(0, height, 0);
		jet.transform.rotation = Quaternion.Euler(0, 0, roll);
		jet.AddComponent<JetControl>().fighter = fighter;
		// The collider sits on the same object as JetControl, which is where an enemy bullet's
		// trigger looks for it.
		jet.AddComponent<SphereCollider>().radius = 2;
		return jet.transform;
	}

	static void BuildEnemies(GameObject holder)
	{
		EnemyManager enemies = new GameObject("EnemyManager").AddComponent<EnemyManager>();
		// Caches sit beyond z 495, where homing missiles give up a target that went back.
		Vector3 cachePos = new Vector3(0, 0, 600);
		enemies.cacheEnemy = Cache("EnemyCache", cachePos);
		enemies.cacheBulletPlayer = Cache("PlayerBullets", cachePos);
		enemies.cacheBulletEnemy = Cache("EnemyBullets", cachePos);
		enemies.cacheMissile = Cache("Missiles", cachePos);
		enemies.particleCache = Cache("BurnEffects", cachePos);
		// Four burn effects sit inactive under the particle cache.
		for (int i = 0; i < 4; i++)
		{
			GameObject burn = Child(enemies.particleCache.gameObject, "Burn" + i, 0);
			burn.AddComponent<ParticleSystem>();
			burn.SetActive(false);
		}
		enemies.listBlast = new ParticleSystem[4];
		// Four blast effects are placed at the cache position but left unparented and inactive.
		for (int i = 0; i < 4; i++)
		{
			GameObject blast = new GameObject("Blast" + i);
			blast.transform.position = cachePos;
			enemies.listBlast[i] = blast.AddComponent<ParticleSystem>();
			blast.SetActive(false);
		}

		GameObject bullet = Child(holder, "Bullet", 1);
		bullet.AddComponent<Bullet>();
		bullet.AddComponent<SphereCollider>().radius = 0.5f;
		enemies.prefabBullet = bullet.transform;

		GameObject missile = Child(holder, "Missile", 1);
		missile.AddComponent<Missile2>();
		missile.GetComponent<Rigidbody>().isKinematic = true;
		missile.AddComponent<SphereCollider>().radius = 1;
		Child(missile, "SmokeTrail", 1);
		enemies.prefabMissile = missile.transform;

		enemies.prefabEnemy = Enemy(holder, JetFighter.F16A);
		enemies.prefabEnemy02 = Enemy(holder, JetFighter.M346);
	}

	static Transform Enemy(GameObject holder, JetFighter fighter)
	{
		// Names become, for example, "EnemyF16A" and "EnemyM346".
		GameObject enemy = Child(holder, "Enemy" + fighter, 0);
		enemy.AddComponent<Enemy>().fighter = fighter;
		// The collider is a child on the Enemy layer; hits find the Enemy on its parent.
		GameObject body = Child(enemy, "Body", LayerMask.NameToLayer("Enemy"));
		body.AddComponent<SphereCollider>().radius = 3;
		return enemy.transform;
	}

	static void BuildAudio()
	{
		AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		audio.musicSource = audio.gameObject.AddComponent<AudioSource>();
		audio.fxSource = audio.gameObject.AddComponent<AudioSource>();
		// The arrays are sized to the enum counts, 3 Sound and 5 SoundEffect values, and filled by
		// enum value, which is how AudioManager indexes them.
		audio.music = new AudioClip[3];
		foreach (Sound sound in System.Enum.GetValues(typeof(Sound)))
			audio.music[(int)sound] = Clip(sound.ToString());
		audio.effects = new AudioClip[5];
		foreach (SoundEffect effect in System.Enum.GetValues(typeof(SoundEffect)))
			audio.effects[(int)effect] = Clip(effect.ToString());
		audio.planeExplosion = Clip("PlaneExplosion");
	}

	static void BuildMenus(GUIManager gui)
	{
		gui.stealth = Blank("stealth");
		gui.bomber = Blank("bomber");
		gui.bomberLocked = Blank("bomberLocked");
		gui.fighterUnlocked = Blank("fighterUnlocked");
		gui.fighterLocked = Blank("fighterLocked");
		gui.selectionBox = Blank("selectionBox");
		gui.pauseImage = Blank("pauseImage");
		gui.onImage = Blank("on");
		gui.offImage = Blank("off");
		gui.congratsImages = new Texture[] { Blank("level1"), Blank("level2"), Blank("level3") };
		gui.timerImages = new Texture[] { Blank("timer3"), Blank("timer2"), Blank("timer1") };

		// Only the main menu starts active; every other menu is built inactive.
		gui.mainMenu = Menu("mainMenu", UILayer, true);
		gui.play = Button(gui.mainMenu, "play", UILayer);
		gui.settings = Button(gui.mainMenu, "settings", UILayer);
		gui.moreApps = Button(gui.mainMenu, "moreApps", UILayer);
		gui.leaderboard = Button(gui.mainMenu, "leaderboard", UILayer);
		gui.removeAdsMainMenu = Button(gui.mainMenu, "removeAdsMainMenu", UILayer);
		// The character button is not stored on GUIManager. Its CharacterAnimator swaps its
		// texture through three frames, which Describe then shows in parentheses.
		GUITexture character = Button(gui.mainMenu, "character", UILayer);
		gui.charAnim = character.gameObject.AddComponent<CharacterAnimator>();
		gui.charAnim.frames = new Texture[] { Blank("character0"), Blank("character1"), Blank("character2") };

		gui.settingsMenu = Menu("settingsMenu", UILayer, false);
		gui.sound = Button(gui.settingsMenu, "sound", UILayer);
		gui.soundFX = Button(gui.settingsMenu, "soundFX", UILayer);
		gui.setBack = Button(gui.settingsMenu, "setBack", UILayer);

		gui.selectMenu = Menu("selectMenu", UILayer, false);
		gui.SBack = Button(gui.selectMenu, "SBack", UILayer);
		gui.SPlay = Button(gui.selectMenu, "SPlay", UILayer);
		gui.unlock1 = Button(gui.selectMenu, "unlock1", UILayer);
		gui.unlock2 = Button(gui.selectMenu, "unlock2", UILayer);
		gui.restoreButton = Button(gui.selectMenu, "restoreButton", UILayer);
		gui.descriptionText = Text(gui.selectMenu, "descriptionText", UILayer);
		GameObject scrollBox = Child(gui.selectMenu, "scrollBox", UILayer);
		gui.scrollBox = scrollBox.transform;
		// This button is kept under the scroll box with the other planes but is not stored on
		// GUIManager.
		Button(scrollBox, "m346Plane", UILayer);
		gui.fighterPlane = Button(scrollBox, "fighterPlane", UILayer);
		gui.bomberPlane = Button(scrollBox, "bomberPlane", UILayer);

		gui.gameMenu = Menu("gameMenu", GameGUILayer, false);
		gui.pause = Button(gui.gameMenu, "pause", GameGUILayer);
		gui.fire = Button(gui.gameMenu, "fire", GameGUILayer);
		gui.missile = Button(gui.gameMenu, "missile", GameGUILayer);
		// The missile button and its count label start hidden.
		gui.missile.enabled = false;
		gui.changePlaneInGame = Button(gui.gameMenu, "changePlaneInGame", GameGUILayer);
		gui.missileCountText = Text(gui.gameMenu, "missileCountText", GameGUILayer);
		gui.missileCountText.enabled = false;
		GUITexture stick = Button(gui.gameMenu, "joystick", GameGUILayer);
		// Overrides the grid cell it was given, placing the joystick at the lower left at 150 by
		// 150 pixels.
		stick.pixelInset = new Rect(100, 520, 150, 150);
		Joystick joystick = stick.gameObject.AddComponent<Joystick>();
		joystick.deadZone = new Vector2(0.2f, 0.2f);
		joystick.normalize = true;

		gui.pauseMenu = Menu("pauseMenu", GameGUILayer, false);
		gui.Resume = Button(gui.pauseMenu, "Resume", GameGUILayer);
		gui.Quit = Button(gui.pauseMenu, "Quit", GameGUILayer);
		gui.changePlane = Button(gui.pauseMenu, "changePlane", GameGUILayer);
		gui.removeAdsPause = Button(gui.pauseMenu, "removeAdsPause", GameGUILayer);

		gui.overMenu = Menu("overMenu", GameGUILayer, false);
		gui.play_again = Button(gui.overMenu, "play_again", GameGUILayer);
		gui.main_menu = Button(gui.overMenu, "main_menu", GameGUILayer);
		gui.getMoreLives = Button(gui.overMenu, "getMoreLives", GameGUILayer);
		gui.removeAdsGameOver = Button(gui.overMenu, "removeAdsGameOver", GameGUILayer);

		gui.congratsMenu = Menu("congratsMenu", GameGUILayer, false);
		gui.continueButton = Button(gui.congratsMenu, "continueButton", GameGUILayer);
		gui.levelCounter = Button(gui.congratsMenu, "levelCounter", GameGUILayer);

		gui.restorationMenu = Menu("restorationMenu", GameGUILayer, false);
		gui.counter = Button(gui.restorationMenu, "counter", GameGUILayer);

		// Layer 0 is Default, which both camera masks include, so these screens show over the
		// menus and over the game.
		gui.purchaseMenu = Menu("purchaseMenu", 0, false);
		gui.yes = Button(gui.purchaseMenu, "yes", 0);
		gui.no = Button(gui.purchaseMenu, "no", 0);
		gui.priceText = Text(gui.purchaseMenu, "priceText", 0);
		gui.planeText = Text(gui.purchaseMenu, "planeText", 0);
		gui.buyText = Text(gui.purchaseMenu, "buyText", 0);
		// Preset labels like this one show at once; the others stay empty, and so hidden, until
		// the game fills them.
		gui.buyText.text = "BUY";

		gui.planeAlert = Menu("planeAlert", 0, false);
		gui.useButton = Button(gui.planeAlert, "useButton", 0);
		gui.unlock2Button = Button(gui.planeAlert, "unlock2Button", 0);
		gui.textPlane = Text(gui.planeAlert, "textPlane", 0);
		gui.textPrice = Text(gui.planeAlert, "textPrice", 0);
		gui.textAlert = Text(gui.planeAlert, "textAlert", 0);
		gui.textAlert.text = "This plane is locked";
	}

	static GameObject Menu(string name, int layer, bool active)
	{
		GameObject menu = new GameObject(name);
		menu.layer = layer;
		menu.SetActive(active);
		return menu;
	}

	static GameObject Child(GameObject parent, string name, int layer)
	{
		GameObject child = new GameObject(name);
		child.layer = layer;
		// Each child gets its layer set explicitly, because the culling check reads the element's
		// own object layer rather than its parent's.
		child.transform.parent = parent.transform;
		return child;
	}

	static Transform Cache(string name, Vector3 position)
	{
		GameObject cache = new GameObject(name);
		cache.transform.position = position;
		return cache.transform;
	}

	/// <summary>Each button gets a rect of its own on a grid of the lower screen.</summary>
	static GUITexture Button(GameObject menu, string name, int layer)
	{
		GUITexture button = Child(menu, name, layer).AddComponent<GUITexture>();
		button.texture = Blank(name);
		// Eight cells to a row, each 158 pixels across and 88 up. For example, slot 0 sits at (10,
		// 10) and slot 9 at (168, 98).
		button.pixelInset = new Rect(10 + (slot % 8) * 158, 10 + (slot / 8) * 88, 150, 80);
		slot++;
		return button;
	}

	static GUIText Text(GameObject menu, string name, int layer)
	{
		return Child(menu, name, layer).AddComponent<GUIText>();
	}

	static Texture2D Blank(string name)
	{
		Texture2D texture = new Texture2D(1, 1);
		// Named so Describe can print which image an element shows.
		texture.name = name;
		return texture;
	}

	static AudioClip Clip(string name)
	{
		// One second of single-channel sound at 44100 Hz, not streamed.
		return AudioClip.Create(name, 44100, 1, 44100, false);
	}
}
