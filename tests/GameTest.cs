using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test launches the game afresh through the host's start and plays it with the host's own
/// input commands. No script may throw along the way.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected static GUIManager Gui { get { return GUIManager.instance; } }
	protected static GameManager Game { get { return GameManager.instance; } }
	protected static EnemyManager Enemies { get { return EnemyManager.instance; } }
	protected static AudioManager Audio { get { return AudioManager.instance; } }

	protected GameTest()
	{
		Engine.echoLog = false;
		PlayerPrefs.DeleteAll();
	}

	public void Dispose()
	{
		Assert.Empty(Engine.errors);
	}

	protected static void Launch(bool mouse = false, bool offline = false)
	{
		Engine.Reset(typeof(GUIManager).Assembly);
		if (offline)
			Application.internetReachability = NetworkReachability.NotReachable;
		GameScenes.Load(mouse);
	}

	protected static void Tap(string name) { Assert.Null(GameHost.Tap(name)); }

	protected static void Wait(float seconds) { Engine.Run(seconds); }

	protected static bool Showing(string name) { return GameHost.Showing(name) != null; }

	protected static GUIManager.MainGUI Current { get { return Gui.currentUI; } }

	/// <summary>Main menu, plane selection, the plane `slot` swipes along, play, get-ready fade.</summary>
	protected static void LaunchAndPlay(int slot = 0)
	{
		Launch();
		Tap("play");
		for (int i = 0; i < slot; i++)
			GameHost.Swipe(-300);
		Tap("SPlay");
		Wait(2.5f);
	}

	protected static JetControl Jet { get { return Gui.player; } }

	protected static Enemy[] FlyingEnemies()
	{
		return Array.FindAll(UnityEngine.Object.FindObjectsOfType<Enemy>(), e => e.enabled);
	}

	/// <summary>Steps frames until the condition holds; fails after the given seconds.</summary>
	protected static void WaitFor(Func<bool> condition, float seconds, string what)
	{
		for (int frames = Mathf.RoundToInt(seconds / Engine.FrameTime); !condition(); frames--)
		{
			Assert.True(frames > 0, "timed out waiting for " + what);
			Engine.Step();
		}
	}

	protected static Enemy NextEnemy()
	{
		WaitFor(() => FlyingEnemies().Length > 0, 7, "an enemy");
		return FlyingEnemies()[0];
	}

	/// <summary>Keeps tapping fire, as fast as the guns allow, until the condition holds.</summary>
	protected static void FireUntil(Func<bool> condition, string what)
	{
		WaitFor(() => { Tap("fire"); Wait(0.1f); return condition(); }, 10, what);
	}

	protected static void Crash()
	{
		WaitFor(() => Current == GUIManager.MainGUI.GameOver, 30, "a crash");
	}
}
