/*
 * Pins the timings, limits and error paths under the game's jobs. These cover the ad rule on the
 * way to the main menu, gun and missile rates, enemy spawn spacing per level, health lost per
 * bullet, cancelled purchases, the return target of each purchase screen and the offline start.
 * Where a time matters, the engine is stepped frame by frame through the shared GameTest helpers.
 */
using System.Linq;
using ChartboostSDK;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using UI = GUIManager.MainGUI;

/// <summary>The rules and error paths the jobs rest on.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void OnlyScreensLeftOutsideAGameShowAChartboostAdOnTheWayToTheMainMenu()
	{
		Launch();
		Tap("play");
		int shown = CBExternal.interstitialsShown;
		Tap("SBack");
		Assert.Equal(shown + 1, CBExternal.interstitialsShown);
		GameHost.Key(KeyCode.Escape);

		Tap("play");
		Tap("SPlay");
		Wait(2.5f);
		Tap("pause");
		GameHost.Key(KeyCode.Escape);
		// Leaving a game by Quit adds no interstitial; the next screen opened from the main menu
		// adds one.
		shown = CBExternal.interstitialsShown;
		Tap("Quit");
		Assert.Equal(shown, CBExternal.interstitialsShown);
		Tap("settings");
		Assert.Equal(shown + 1, CBExternal.interstitialsShown);
	}

	[Fact]
	public void GunsFireOnePairPerFifteenHundredthsOfASecond()
	{
		LaunchAndPlay();
		// The second tap falls inside the fire interval and adds nothing; only after 0.1 s does a
		// tap add the second pair.
		Tap("fire");
		Tap("fire");
		Assert.Equal(2, FlyingBullets());
		Wait(0.1f);
		Tap("fire");
		Assert.Equal(4, FlyingBullets());
	}

	/// <summary>
	/// Counts only the player's bullets, leaving out enemy fire.
	/// </summary>
	static int FlyingBullets()
	{
		return Object.FindObjectsOfType<Bullet>().Count(b => !b.isEnemyBullet);
	}

	[Fact]
	public void MissilesWaitBetweenLaunchesAndStopAtZero()
	{
		PlayerPrefs.SetInt("Fighter", 1);
		LaunchAndPlay(1);
		NextEnemy();
		Tap("missile");
		// This tap comes before the launch delay has passed, so only one missile is spent.
		Tap("missile");
		Assert.Equal(19, Gui.missileCount);
		// At a count of 1, the last launch dims the button to alpha 0.2 and hides the count. A
		// later tap leaves the count at zero.
		Gui.missileCount = 1;
		Wait(1);
		Tap("missile");
		Assert.Equal(0, Gui.missileCount);
		Assert.Equal(0.2f, Gui.missile.color.a, 3);
		Assert.False(Showing("missileCountText"));
		Wait(1.1f);
		Tap("missile");
		Assert.Equal(0, Gui.missileCount);
	}

	[Fact]
	public void AnOwnedStealthHasUnlimitedMissilesAndALockedDroneNone()
	{
		PlayerPrefs.SetInt("Bomber", 1);
		// The owned stealth gets 10000 missiles and shows no count text.
		LaunchAndPlay(2);
		Assert.Equal(10000, Gui.missileCount);
		Assert.False(Showing("missileCountText"));

		// A relaunch starts the selection at the saved stealth.
		Launch();
		Tap("play");
		// A rightward swipe steps back from the saved plane 2 to the locked drone, so SPlay opens
		// the purchase screen.
		GameHost.Swipe(300);
		Tap("SPlay");
		Assert.Equal(UI.PurchaseMenu, Current);
		Assert.Equal("Gargoyle with limited Red Fire Balls", Gui.planeText.text);
	}

	[Fact]
	public void AShortSwipeSnapsBackAndTheArrowKeysStepThePlanesWithTheMouse()
	{
		Launch();
		Tap("play");
		// A 20-pixel swipe is too short to change plane, and the box snaps back to 0. A rightward
		// swipe at plane 0 has no plane before it.
		GameHost.Swipe(-20);
		Wait(1);
		Assert.Equal(0, PlayerPrefs.GetInt("plane"));
		Assert.Equal(0, Gui.scrollBox.position.x, 3);
		GameHost.Swipe(300);
		Assert.Equal(0, PlayerPrefs.GetInt("plane"));

		Launch(mouse: true);
		Assert.Null(GameHost.Click("play"));
		// Three right arrows from plane 0 stop at plane 2, the last one.
		GameHost.Key(KeyCode.RightArrow);
		GameHost.Key(KeyCode.RightArrow);
		GameHost.Key(KeyCode.RightArrow);
		Assert.Equal(2, PlayerPrefs.GetInt("plane"));
		GameHost.Key(KeyCode.LeftArrow);
		Assert.Equal(1, PlayerPrefs.GetInt("plane"));
	}

	[Fact]
	public void TheKeysFlyTheJetOfTheMouseBuildWithinItsBand()
	{
		Launch(mouse: true);
		Assert.Null(GameHost.Click("play"));
		Assert.Null(GameHost.Click("SPlay"));
		Wait(2.5f);
		GameHost.Axis(-1, 1, 1);
		Assert.Equal(-11, Jet.transform.position.x, 3);
		Assert.Equal(25, Jet.transform.position.y, 3);
		Assert.Equal(145, Jet.transform.eulerAngles.z, 0);
	}

	[Fact]
	public void EnemiesComeEveryFourToFiveSecondsAtLevelZeroAcrossAPauseAndOneToTwoAtLevelThree()
	{
		Launch();
		Tap("play");
		Tap("SPlay");
		// Enemy fire is pushed out to 1000 so no hit ends the run while take-offs are timed.
		foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
			enemy.fireInterval = 1000;
		// Single fails the test unless exactly one enemy takes off in the first 2.2 s.
		SpawnTimes(2.2f).Single();
		Tap("pause");
		Wait(1.5f);
		Tap("Resume");
		// Resuming sends the next enemy at once.
		float first = Time.time;
		GameHost.Stick(75, 0, 0.3f);
		// The next take-off must come 3.99 to 5.02 s after the resume-time spawn.
		Assert.InRange(SpawnTimes(5.5f).Single() - first, 3.99f, 5.02f);

		// Score 35 is expected to give level 3. The congrats screen is then held for 6 s, and
		// exactly one take-off must follow continue within 2.05 s.
		Game.score = 35;
		Wait(0.1f);
		Assert.Equal(3, Game.level);
		Assert.Equal("level3", Gui.levelCounter.texture.name);
		Wait(6);
		Tap("continueButton");
		Assert.Single(SpawnTimes(2.05f));
	}

	/// <summary>When enemies take off during the next seconds.</summary>
	static float[] SpawnTimes(float seconds)
	{
		var times = new System.Collections.Generic.List<float>();
		Enemy[] flying = FlyingEnemies();
		// Frames are seconds over the engine frame time, rounded; at a FrameTime of 0.02, for
		// example, 2.2 s gives 110 steps.
		for (int frames = Mathf.RoundToInt(seconds / Engine.FrameTime); frames > 0; frames--)
		{
			Engine.Step();
			Enemy[] now = FlyingEnemies();
			// An enemy counts in the frame it first appears among the flying ones, stamped with
			// that frame's Time.time.
			times.AddRange(now.Where(e => !flying.Contains(e)).Select(e => Time.time));
			flying = now;
		}
		return times.ToArray();
	}

	[Fact]
	public void EnemyBulletsTakeTenHealthEach()
	{
		LaunchAndPlay();
		NextEnemy();
		WaitFor(() => Game.health < 100, 5, "an enemy bullet");
		// The first drop leaves 80, two bullets' worth at ten each.
		Assert.Equal(80, Game.health);
	}

	[Fact]
	public void AStoreCancelReturnsToWhereThePurchaseStarted()
	{
		LaunchAndPlay();
		Crash();
		Tap("getMoreLives");
		// A cancelled store answer returns to where the purchase began: game over here, selection
		// below. It unlocks nothing and posts no second score.
		SmartIAP.AnswerNextPurchase(SmartIAP.Answer.Cancelled);
		Tap("yes");
		Assert.Equal(UI.GameOver, Current);
		Assert.False(Showing("yes"));
		Assert.Single(PlayGamesPlatform.Instance.scores["YOUR_LEADERBOARD_ID"]);

		Tap("main_menu");
		Tap("play");
		Tap("unlock2");
		SmartIAP.AnswerNextPurchase(SmartIAP.Answer.Cancelled);
		Tap("yes");
		Assert.Equal(UI.SelectPlane, Current);
		Assert.False(Gui.hasStealth);
	}

	[Fact]
	public void EachPurchaseScreenReturnServesOnlyTheScreenItWasOpenedFrom()
	{
		Launch();
		// Each no must go back only to the screen its purchase screen was opened from, even after
		// earlier purchase screens opened elsewhere.
		Tap("removeAdsMainMenu");
		Tap("no");
		Tap("play");
		GameHost.Swipe(-300);
		Tap("SPlay");
		Tap("no");
		Assert.Equal(UI.SelectPlane, Current);
		Assert.False(Showing("play"));

		GameHost.Swipe(300);
		Tap("SPlay");
		Wait(2.5f);
		Tap("pause");
		Tap("removeAdsPause");
		Tap("no");
		Tap("Resume");
		Crash();
		Assert.True(Showing("play_again"));
		Assert.Single(PlayGamesPlatform.Instance.scores["YOUR_LEADERBOARD_ID"]);

		Tap("getMoreLives");
		SmartIAP.AnswerNextPurchase(SmartIAP.Answer.Paid);
		Tap("yes");
		Wait(2.5f);
		// After a paid respawn, changePlaneInGame opens selection; no from the locked plane's
		// purchase returns there with SPlay showing.
		Tap("changePlaneInGame");
		GameHost.Swipe(-300);
		Tap("SPlay");
		Tap("no");
		Assert.Equal(UI.SelectPlane, Current);
		Assert.True(Showing("SPlay"));
	}

	[Fact]
	public void OfflineTheAdFailsToLoadAndTheLocalUserIsSignedIn()
	{
		Launch(offline: true);
		// Offline, the ad load fails with a logged line, and sign-in falls back to Local, whose
		// user is still authenticated.
		Assert.Contains(Engine.log, line => line.StartsWith("Interstitial Failed to load"));
		Assert.False(Object.FindObjectOfType<MyAdMob>().interstitial.IsLoaded());
		Assert.IsType<Local>(Social.Active);
		Assert.True(Social.localUser.authenticated);
	}
}
