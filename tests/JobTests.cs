/*
 * Drives the whole game through its user paths, one xUnit fact per job. Each test launches the
 * scene through the shared GameTest helpers, then taps named GUI controls, swipes, steers or waits
 * in game time. It then checks the current screen, saved PlayerPrefs, audio clips, score and
 * health, ad counters and the leaderboard. A store outcome is queued with
 * SmartIAP.AnswerNextPurchase before the tap that completes the purchase. Launch is called a
 * second time within some tests to check what survives a restart through PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using ChartboostSDK;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using UI = GUIManager.MainGUI;

/// <summary>One test for each job the game does, played as a user plays it.</summary>
public class JobTests : GameTest
{
	/// <summary>
	/// Leaderboard id the game posts its score under; the crash tests read the posted scores back
	/// by this key.
	/// </summary>
	const string Board = "YOUR_LEADERBOARD_ID";

	[Fact]
	public void StartLoadsTheMainMenuWithItsMusicAndSignsIn()
	{
		Launch();
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(UI.MainMenu, Current);
		Assert.True(Showing("play"));
		Assert.False(Showing("loadingImage"));
		Assert.Equal("MainMenu", Audio.musicSource.clip.name);
		Assert.True(Audio.musicSource.isPlaying);
		// Online, sign-in goes through Google Play Games; the offline test in RuleTests expects
		// Local instead.
		Assert.IsType<PlayGamesPlatform>(Social.Active);
		Assert.True(Social.localUser.authenticated);
	}

	[Fact]
	public void SettingsSwitchMusicAndEffectsOffAcrossARestart()
	{
		Launch();
		Tap("settings");
		Assert.Equal(UI.Settings, Current);
		Tap("sound");
		Assert.False(Audio.musicSource.isPlaying);
		Tap("soundFX");
		// Effects are already off here, so the back tap must add no one-shot to the effects
		// source; this count is the baseline for that check.
		int effects = Audio.fxSource.oneShots.Count;
		Tap("setBack");
		Assert.Equal(UI.MainMenu, Current);
		Assert.Equal(effects, Audio.fxSource.oneShots.Count);

		// A second Launch proves both switches persisted: the music stays silent and both toggles
		// show their off texture.
		Launch();
		Assert.False(Audio.musicSource.isPlaying);
		Tap("settings");
		Assert.Equal("off", Gui.sound.texture.name);
		Assert.Equal("off", Gui.soundFX.texture.name);
	}

	[Fact]
	public void SelectionSwipesBetweenThePlanesAndSavesTheChoice()
	{
		Launch();
		Tap("play");
		Assert.True(Showing("unlock1") && Showing("unlock2"));
		// A 300-pixel leftward swipe steps to the next plane; the 2.5 s wait lets the scroll box
		// settle at -0.45, the position expected for plane 1.
		GameHost.Swipe(-300);
		Wait(2.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("plane"));
		Assert.Equal(-0.45f, Gui.scrollBox.position.x, 3);
		Assert.Equal("Gargoyle with unlimited fire balls and limited Red fire balls", Gui.descriptionText.text);
		// The second swipe is checked only through the saved index, without waiting for the scroll
		// to settle.
		GameHost.Swipe(-300);
		Assert.Equal(2, PlayerPrefs.GetInt("plane"));
		Tap("SBack");
		Assert.Equal(UI.MainMenu, Current);
		Assert.False(Showing("SPlay"));
	}

	[Fact]
	public void PlayFadesInThenEnemiesComeAndTheStickFliesTheJet()
	{
		Launch();
		Tap("play");
		Tap("SPlay");
		Assert.Equal(UI.GameMenu, Current);
		Assert.True(Showing("getReady") && Showing("fire"));
		// No jet exists during the get-ready fade; Jet is first read as non-null after the 2.5 s
		// wait.
		Assert.Null(Jet);
		Wait(2.5f);
		Assert.False(Showing("getReady"));
		Assert.Equal("JetFLying", Audio.musicSource.clip.name);
		Assert.Equal(100, Game.health);
		Enemy enemy = NextEnemy();
		Assert.True(enemy.transform.position.z > 300);
		// The test expects this stick input to leave the jet at x 11, y 20.
		GameHost.Stick(75, 0, 1);
		Assert.Equal(11, Jet.transform.position.x, 3);
		Assert.Equal(20, Jet.transform.position.y, 3);
	}

	[Fact]
	public void GunsFireBulletPairsThatBurnThenDestroyAnEnemy()
	{
		LaunchAndPlay();
		Enemy enemy = NextEnemy();
		bool burnt = false;
		// burnt is or-ed on every poll, so a blast effect seen on any frame counts even if it is
		// gone by the frame the score reaches 1. The |= sits left of the &&, so the short-circuit
		// never skips it.
		FireUntil(() => (burnt |= enemy.blastEffect != null) && Game.score == 1, "a kill");
		Assert.False(enemy.enabled);
		Assert.Contains(Audio.effects[(int)SoundEffect.Explosion], Audio.fxSource.oneShots);
	}

	[Fact]
	public void AnOwnedDroneLaunchesCountedHomingMissilesAtTheNearestEnemy()
	{
		// Owning Fighter is what lets plane 1 start as the drone with twenty missiles.
		PlayerPrefs.SetInt("Fighter", 1);
		LaunchAndPlay(1);
		Assert.Equal(JetFighter.Drone, Jet.fighter);
		Assert.Equal(20, Gui.missileCount);
		Assert.True(Showing("missile"));
		// NextEnemy is called first so that a flying enemy exists before the missile tap.
		NextEnemy();
		Tap("missile");
		Assert.Equal(19, Gui.missileCount);
		Assert.Equal("19", Gui.missileCountText.text);
		WaitFor(() => Game.score == 1, 5, "the missile's hit");
		Assert.Empty(FlyingEnemies());

		// A missile launched before the engine has run its Start still goes back to its cache.
		Transform target = NextEnemy().transform;
		Transform fresh = Object.Instantiate(Enemies.prefabMissile) as Transform;
		fresh.parent = Enemies.cacheMissile;
		// Instantiate and Hit run without an engine step between them, so the missile is hit
		// before its Start runs.
		fresh.GetComponent<Missile2>().Hit(target, Jet.transform);
		WaitFor(() => Game.score == 2, 5, "the fresh missile's hit");
		Assert.Equal(Enemies.cacheMissile, fresh.parent);
	}

	[Fact]
	public void EnemyFireOrARamCrashesTheJetIntoGameOverAndReportsTheScore()
	{
		LaunchAndPlay();
		// After Crash, health is 0 and exactly one score, the final one, has been posted under
		// Board.
		Crash();
		Assert.Equal(0, Game.health);
		Assert.True(Jet.crashed);
		Assert.False(Jet.gameObject.activeSelf);
		Assert.True(Showing("play_again"));
		Assert.Contains(Audio.planeExplosion, Audio.fxSource.oneShots);
		Assert.Equal(new List<long> { Game.score }, PlayGamesPlatform.Instance.scores[Board]);
	}

	[Fact]
	public void TheTenthPointRaisesTheLevelWithTheCongratsScreen()
	{
		LaunchAndPlay();
		NextEnemy();
		// With the score set to 9, the next kill is the tenth point. It must raise the level to 1
		// in both Game and Enemies and pause enemies behind the congrats screen.
		Game.score = 9;
		FireUntil(() => Current == UI.CongratsMenu, "the level-up");
		Assert.Equal(1, Game.level);
		Assert.Equal(1, Enemies.level);
		Assert.Equal("level1", Gui.levelCounter.texture.name);
		Assert.True(Enemies.gamePaused);
		Tap("continueButton");
		Assert.Equal(UI.GameMenu, Current);
		Assert.False(Enemies.gamePaused);
		Assert.Equal("JetFLying", Audio.musicSource.clip.name);
	}

	[Fact]
	public void PauseFreezesThenResumesChangesThePlaneOrQuits()
	{
		// Owning Bomber lets the later mid-game change pick plane 2 without a purchase screen.
		PlayerPrefs.SetInt("Bomber", 1);
		LaunchAndPlay();
		Enemy enemy = NextEnemy();
		Tap("pause");
		Assert.Equal(UI.Pause, Current);
		Assert.True(Showing("Resume"));
		// The enemy's position is sampled, then compared after a second of paused time. It must
		// not move; after Resume plus 0.2 s its z must have dropped.
		Vector3 at = enemy.transform.position;
		Wait(1);
		Assert.Equal(at, enemy.transform.position);
		Tap("Resume");
		Assert.Equal(UI.GameMenu, Current);
		Assert.False(Showing("Resume"));
		Wait(0.2f);
		Assert.True(enemy.transform.position.z < at.z);

		Tap("pause");
		Tap("changePlane");
		Assert.Equal(UI.SelectPlane, Current);
		// Opened from pause, plane selection hides SBack.
		Assert.False(Showing("SBack"));
		GameHost.Swipe(-300);
		GameHost.Swipe(-300);
		Tap("SPlay");
		Assert.Equal(JetFighter.Stealth, Jet.fighter);
		// A mid-game plane change replays the get-ready pause: enemies stay paused for 2.5 s, then
		// play and the flying music resume.
		Assert.True(Enemies.gamePaused);
		Wait(2.5f);
		Assert.False(Enemies.gamePaused);
		Assert.Equal("JetFLying", Audio.musicSource.clip.name);
		Assert.True(Showing("fire"));

		Tap("pause");
		Tap("Quit");
		Assert.Equal(UI.MainMenu, Current);
		Assert.True(Showing("play"));
		Assert.False(Showing("fire") || Showing("Quit"));
	}

	[Fact]
	public void GameOverPlaysAgainOrGoesBackToTheMainMenu()
	{
		LaunchAndPlay();
		Crash();
		// Play again resets health to 100 and score to 0 and reactivates the jet. A second crash
		// proves the game-over screen still leads to main_menu.
		Tap("play_again");
		Assert.Equal(UI.GameMenu, Current);
		Assert.Equal(100, Game.health);
		Assert.Equal(0, Game.score);
		Assert.True(Jet.gameObject.activeSelf);
		Assert.False(Showing("play_again"));
		Crash();
		Tap("main_menu");
		Assert.Equal(UI.MainMenu, Current);
		Assert.True(Showing("play"));
	}

	[Fact]
	public void BuyingAPlaneUnlocksItOnlyWhenPaid()
	{
		Launch();
		Tap("play");
		// With no store answer queued, yes leaves the drone locked and the purchase screen open
		// until no returns to selection.
		Tap("unlock1");
		Assert.Equal(UI.PurchaseMenu, Current);
		Assert.Equal("FOR $0.99 ?", Gui.priceText.text);
		Tap("yes");
		Assert.False(Gui.hasDrone);
		Tap("no");
		Assert.Equal(UI.SelectPlane, Current);
		Assert.False(Showing("yes"));

		// Queuing Paid makes the next purchase succeed. unlock1 then disappears and stays gone
		// after a relaunch, while unlock2 remains.
		SmartIAP.AnswerNextPurchase(SmartIAP.Answer.Paid);
		Tap("unlock1");
		Tap("yes");
		Assert.Equal(UI.SelectPlane, Current);
		Assert.False(Showing("yes") || Showing("unlock1"));
		Launch();
		Tap("play");
		Assert.False(Showing("unlock1"));
		Assert.True(Showing("unlock2"));

		// Bought mid-game: the stealth's jet (slot 5) takes over and play resumes.
		Tap("SPlay");
		Wait(2.5f);
		Tap("changePlaneInGame");
		GameHost.Swipe(-300);
		GameHost.Swipe(-300);
		Tap("SPlay");
		// Paid is queued after SPlay has opened the purchase screen, so only the yes tap uses it;
		// success returns straight to the game, not to selection.
		SmartIAP.AnswerNextPurchase(SmartIAP.Answer.Paid);
		Tap("yes");
		Assert.Equal(UI.GameMenu, Current);
		Assert.False(Showing("yes"));
		Assert.Equal(JetFighter.Bomber, Jet.fighter);
		Wait(2.5f);
		Tap("pause");
		Assert.Equal(UI.Pause, Current);
	}

	[Fact]
	public void PaidMoreLivesRespawnTheJetAfterTheCountdown()
	{
		LaunchAndPlay();
		Crash();
		Tap("getMoreLives");
		Assert.Equal("More Lives", Gui.planeText.text);
		SmartIAP.AnswerNextPurchase(SmartIAP.Answer.Paid);
		Tap("yes");
		// After a paid respawn, the counter screen runs for the 2.5 s wait and play resumes at
		// full health. The jet ignores collisions for about another second, checked with the 1.1 s
		// wait.
		Assert.Equal(UI.RestoreMenu, Current);
		Assert.True(Showing("counter"));
		Wait(2.5f);
		Assert.Equal(UI.GameMenu, Current);
		Assert.Equal(100, Game.health);
		Assert.True(Jet.gameObject.activeSelf);
		Assert.False(Jet.candetectCollision);
		Wait(1.1f);
		Assert.True(Jet.candetectCollision);
	}

	[Fact]
	public void RemoveAdsOpensThePurchaseFromEachScreenAndNoReturnsThere()
	{
		LaunchAndPlay();
		Tap("pause");
		// Each remove-ads entry remembers its screen, so no returns to pause here, then to the
		// main menu, and last to game over.
		Tap("removeAdsPause");
		Assert.Equal(UI.PurchaseMenu, Current);
		Assert.Equal("Remove Ads", Gui.planeText.text);
		Tap("no");
		Assert.Equal(UI.Pause, Current);
		Assert.True(Showing("Resume"));
		Assert.False(Showing("no"));

		Tap("Quit");
		Tap("removeAdsMainMenu");
		Assert.Equal("Remove all ads for $0.99?", Gui.priceText.text);
		Tap("no");
		Assert.Equal(UI.MainMenu, Current);
		Assert.True(Showing("play"));

		Tap("play");
		Tap("SPlay");
		Wait(2.5f);
		Crash();
		Tap("removeAdsGameOver");
		Tap("no");
		Assert.Equal(UI.GameOver, Current);
		Assert.True(Showing("play_again"));
		// Backing out of a purchase on game over posts no second score.
		Assert.Single(PlayGamesPlatform.Instance.scores[Board]);
	}

	[Fact]
	public void PaidRemoveAdsStopsTheInterstitials()
	{
		LaunchAndPlay();
		Tap("pause");
		Tap("removeAdsPause");
		SmartIAP.AnswerNextPurchase(SmartIAP.Answer.Paid);
		Tap("yes");
		// A paid removal saves ads as 1. From then on neither the Chartboost interstitials on
		// screen changes nor AdMob's interstitial on showInt are shown.
		Assert.Equal(1, PlayerPrefs.GetInt("ads"));
		Assert.Equal(UI.Pause, Current);
		Assert.False(Showing("yes"));
		int shown = CBExternal.interstitialsShown;
		Tap("Resume");
		Tap("pause");
		Assert.Equal(shown, CBExternal.interstitialsShown);
		// Raising showInt asks MyAdMob to show on a later frame; the short wait gives it that
		// frame.
		MyAdMob.showInt = true;
		Wait(0.1f);
		Assert.Equal(0, Object.FindObjectOfType<MyAdMob>().interstitial.timesShown);
		Tap("changePlane");
		Assert.Equal(UI.SelectPlane, Current);
		Tap("SPlay");
		Wait(2.5f);
		Tap("pause");
		Tap("Quit");
		Tap("settings");
		Tap("setBack");
		Assert.Equal(UI.MainMenu, Current);
		Assert.Equal(shown, CBExternal.interstitialsShown);
	}

	[Fact]
	public void RestoreUnlocksThePlanesTheStoreReportsOwned()
	{
		Launch();
		Tap("play");
		SmartIAP.AnswerNextPurchase(SmartIAP.Answer.Paid);
		Tap("unlock1");
		Tap("yes");
		// Wiping PlayerPrefs removes the saved unlock, so the drone can come back only through the
		// restore tap, which also saves Fighter again.
		PlayerPrefs.DeleteAll();
		Assert.False(Gui.hasDrone);
		Tap("restoreButton");
		Assert.True(Gui.hasDrone);
		Assert.Equal(1, PlayerPrefs.GetInt("Fighter"));
		Assert.Equal(UI.SelectPlane, Current);
		Assert.True(Showing("unlock2"));
	}

	[Fact]
	public void TheLeaderboardShowsAndAResumeSignsInAgain()
	{
		Launch();
		Tap("leaderboard");
		Assert.Equal(1, PlayGamesPlatform.Instance.leaderboardShown);
		// A fresh Local platform replaces Play Games; a resume, sent as pause false, must leave
		// the user authenticated.
		Social.Active = new Local();
		Engine.SendApplicationPause(false);
		Assert.True(Social.localUser.authenticated);
	}

	[Fact]
	public void ChartboostAdsShowAndBackClosesAnOpenAdElseQuits()
	{
		Launch();
		Tap("settings");
		// Opening settings shows a Chartboost ad, and Escape closes an open ad rather than
		// quitting.
		Assert.NotNull(CBExternal.openAd);
		GameHost.Key(KeyCode.Escape);
		Assert.Null(CBExternal.openAd);
		Tap("setBack");
		Tap("moreApps");
		Assert.Equal(1, CBExternal.moreAppsShown);
		// With more apps shown, the first Escape is taken by it; only the second requests quit.
		GameHost.Key(KeyCode.Escape);
		Assert.False(Engine.quitRequested);
		GameHost.Key(KeyCode.Escape);
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void AdMobShowsALoadedInterstitialWhenAskedAndReloads()
	{
		Launch();
		MyAdMob admob = Object.FindObjectOfType<MyAdMob>();
		Assert.True(admob.interstitial.IsLoaded());
		MyAdMob.showInt = true;
		// One engine step is enough for MyAdMob to show the loaded interstitial once and clear
		// showInt.
		Engine.Step();
		Assert.Equal(1, admob.interstitial.timesShown);
		Assert.False(MyAdMob.showInt);
		// IntAdRequest loads a new interstitial after the shown one.
		admob.IntAdRequest();
		Assert.True(admob.interstitial.IsLoaded());
	}

	[Fact]
	public void ThePlaneAlertOffersTheLockedPlaneThenUseOrUnlock()
	{
		Launch();
		Tap("play");
		GameHost.Swipe(-300);
		GameHost.Swipe(-300);
		// PlaneAlert is entered by setting currentUI directly, after two swipes reach the locked
		// stealth.
		Gui.currentUI = UI.PlaneAlert;
		Assert.Equal("Unlock FOR $1.99 ?", Gui.textPrice.text);
		Tap("useButton");
		Assert.Equal(UI.SelectPlane, Current);
		Assert.False(Showing("useButton"));

		Gui.currentUI = UI.PlaneAlert;
		SmartIAP.AnswerNextPurchase(SmartIAP.Answer.Paid);
		Tap("unlock2Button");
		Assert.True(Gui.hasStealth);
		Assert.Equal(UI.SelectPlane, Current);
		Assert.False(Showing("unlock2Button") || Showing("unlock2"));
	}

	[Fact]
	public void TheJoystickLatchesATouchWithDeadZoneAndNormalisingAndResetsOnRelease()
	{
		LaunchAndPlay();
		Joystick stick = Object.FindObjectOfType<Joystick>();
		// Touches are placed relative to the centre of the stick's pixelInset.
		Vector2 centre = stick.GetComponent<GUITexture>().pixelInset.center;
		// A touch 10 px from centre falls in the dead zone and reads as zero.
		Hold(centre + new Vector2(10, 0), TouchPhase.Began);
		Assert.True(stick.isFingerDown);
		Assert.Equal(Vector2.zero, stick.position);
		// The test pins an offset of (45, -100) to a reading of (0.5, -1).
		Hold(centre + new Vector2(45, -100), TouchPhase.Moved);
		Assert.Equal(0.5f, stick.position.x, 3);
		Assert.Equal(-1f, stick.position.y, 3);
		Hold(centre + new Vector2(45, -100), TouchPhase.Ended);
		Assert.False(stick.isFingerDown);
		Assert.Equal(Vector2.zero, stick.position);

		// Of two joysticks under one finger, only one holds it.
		Engine.Reset(typeof(Joystick).Assembly);
		Engine.RegisterScene("Pads", () => { Pad("left"); Pad("right"); });
		Engine.LoadScene("Pads");
		Hold(new Vector2(50, 50), TouchPhase.Began);
		Hold(new Vector2(50, 50), TouchPhase.Moved);
		Assert.Single(Object.FindObjectsOfType<Joystick>(), pad => pad.isFingerDown);
	}

	/// <summary>
	/// Builds a joystick on a 100 by 100 pixel GUITexture at the origin, with its texture and inset
	/// set before the Joystick is added.
	/// </summary>
	static void Pad(string name)
	{
		GUITexture pad = new GameObject(name).AddComponent<GUITexture>();
		pad.texture = new Texture2D(1, 1);
		pad.pixelInset = new Rect(0, 0, 100, 100);
		pad.gameObject.AddComponent<Joystick>();
	}

	/// <summary>
	/// Feeds one touch and steps the engine once, so joysticks read it in that frame. fingerId is
	/// always 3, so Began, Moved and Ended form one finger's path.
	/// </summary>
	static void Hold(Vector2 at, TouchPhase phase)
	{
		Input.FeedTouches(new Touch { fingerId = 3, position = at, phase = phase });
		Engine.Step();
	}

	[Fact]
	public void TheForceMissileScoresOnAnEnemyHitAndResetsAtRange()
	{
		LaunchAndPlay();
		Enemy enemy = NextEnemy();
		// The missile is built by hand under a parent named MissileCache at x 200, with a
		// gravity-free Rigidbody, a SphereCollider and a SmokeTrail child.
		GameObject cache = new GameObject("MissileCache");
		GameObject body = new GameObject("ForceMissile");
		body.transform.parent = cache.transform;
		cache.transform.position = new Vector3(200, 0, 0);
		// Pitched so that the missile's up, along which it is pushed, points ahead.
		body.transform.localRotation = Quaternion.Euler(90, 0, 0);
		body.AddComponent<Rigidbody>().useGravity = false;
		body.AddComponent<SphereCollider>();
		new GameObject("SmokeTrail").transform.parent = body.transform;
		Missile missile = body.AddComponent<Missile>();

		// Launched before the engine has run its Start.
		missile.Launch(Jet.transform);
		WaitFor(() => !body.activeSelf, 3, "the hit");
		Assert.False(enemy.enabled);
		Assert.True(Game.score >= 1);
		Assert.Equal(cache.transform, body.transform.parent);

		int score = Game.score;
		// Launch without a target sends it off again. With no hit, it must turn off at range with
		// the score unchanged and sit back at local position zero under the cache.
		missile.Launch();
		Assert.True(body.activeSelf);
		WaitFor(() => !body.activeSelf, 3, "the range");
		Assert.Equal(score, Game.score);
		Assert.Equal(Vector3.zero, body.transform.localPosition);
	}
}
