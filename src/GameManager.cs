using UnityEngine;
using System;

/// <summary>
/// Runs a game: creates the jet of the saved plane slot, keeps score, health and level, and raises
/// the game events that the jet, the enemies and the missiles follow. While a game runs and is
/// not paused, health 0 is a crash and game over, and every 10 points raise the level, up to 3.
/// </summary>
public class GameManager : MonoBehaviour {

	/// <summary>
	/// Jet prefabs by the saved "plane" slot: 0 M346, 1 Drone, 2 Stealth, 4 and 5 the jets bought
	/// as the drone and the stealth.
	/// </summary>
	public Transform[] jets;

	public const int fullHealth = 100;

	public const int pointsPerLevel = 10;

	public const int maxLevel = 3;

	[HideInInspector]
	public int score;

	[HideInInspector]
	public int health;

	[HideInInspector]
	public int level;

	public static bool videoAvailable = false;

	public event Action OnGameStarted;

	public event Action<bool> OnGamePaused;

	public event Action OnGameStopped;

	JetControl player;

	bool running;

	bool paused;

	static GameManager mInstance = null;

	public static GameManager instance {
		get {
			if (mInstance == null) {
				mInstance = FindObjectOfType(typeof(GameManager)) as GameManager;
				if (mInstance == null) {
					mInstance = new GameObject("GameManager").AddComponent<GameManager>();
				}
			}
			return mInstance;
		}
	}

	/// <summary>
	/// A call while a game runs starts nothing, so the replay path may call it twice.
	/// </summary>
	public void StartGame () {
		if (running)
			return;
		CreatePlayer();
		score = 0;
		health = fullHealth;
		level = 0;
		EnemyManager.instance.level = 0;
		running = true;
		paused = false;
		if (OnGameStarted != null)
			OnGameStarted();
	}

	public void PauseGame (bool pause) {
		paused = pause;
		if (OnGamePaused != null)
			OnGamePaused(pause);
	}

	public void StopGame () {
		running = false;
		if (OnGameStopped != null)
			OnGameStopped();
	}

	public void CreatePlayer () {
		if (player) {
			player.DestroyObject();
			Destroy(player.gameObject);
		}
		Transform jet = Instantiate(jets[PlayerPrefs.GetInt("plane")]) as Transform;
		player = jet.GetComponent<JetControl>();
		EnemyManager.instance.player = jet;
		GUIManager.instance.player = player;
	}

	public void GotMoreLives () {
		health = fullHealth;
	}

	/// <summary>
	/// The jet's own OnGamePause puts it back at its start and ignores hits for a second.
	/// </summary>
	public void ReSpawnPlayer () {
		PauseGame(false);
	}

	void Update () {
		if (!running || paused)
			return;

		if (health <= 0) {
			player.crashed = true;
			EnemyManager.instance.BlastPlane(player.fighter);
			player.gameObject.SetActive(false);
			PauseGame(true);
			GUIManager.instance.currentUI = GUIManager.MainGUI.GameOver;
			return;
		}

		int reached = Mathf.Min(score / pointsPerLevel, maxLevel);
		if (reached > level) {
			level = reached;
			EnemyManager.instance.level = level;
			GUIManager.instance.currentUI = GUIManager.MainGUI.CongratsMenu;
		}
	}
}
