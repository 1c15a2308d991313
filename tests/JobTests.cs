/*
 * Each test drives the game only through the host's typed commands (wait, click, tap, key), then
 * checks the active scene, PlayerPrefs, UI texts and the lines the stubs print to the captured
 * console, such as "[ads] …" and "[audio] …". Shared static switches (Advertisement.ready,
 * RewardBasedVideoAd.fill, GameServiceManager.signInFails, UnityPurchasing.MarkPaid) are set
 * before the command whose outcome they steer. Timed checks bracket a deadline from both sides,
 * one wait just short of it and one just past it.
 */
using System.IO;
using System.Linq;
using EasyMobile;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// One test a job of ../shared/JOBS.md, in its order.
public class JobTests : GameTest
{
	/// <summary>
	/// The scores are reported before Restart, which reuses the same data folder, so they must
	/// survive it and reach PlayerPrefs at start-up. The splash must still show at 0.9 s and be
	/// gone by 1.1 s, which is why Menu waits 1.1.
	/// </summary>
	[Fact]
	public void StartUpLoadsAdsSignsInCopiesTheBoardsAndOpensTheMenu()
	{
		GameServiceManager.Init();
		GameServiceManager.ReportScore(120, "Best Score");
		GameServiceManager.ReportScore(7, "Diamond");
		Restart();
		Assert.Equal("splash", Scene);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Run("wait 0.9");
		Assert.Equal("splash", Scene);
		foreach (var line in new[] { "[push] started", "[ads] banner hidden", "[ads] Audience Network interstitial loaded", "[ads] AdMob interstitial loaded", "[ads] AdMob rewarded video loaded" })
			Assert.Contains(line, Output);
		Run("wait 0.2");
		Assert.Equal("menu", Scene);
		Assert.Equal(120, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(7, PlayerPrefs.GetInt("Diamond"));
		// No Shield board was reported, so the key stays absent and the default -1 comes back.
		Assert.Equal(-1, PlayerPrefs.GetInt("Shield", -1));
	}

	/// <summary>
	/// The prefs are written directly, behind the menu's back, so one short wait gives it a frame
	/// to refresh its counters.
	/// </summary>
	[Fact]
	public void MenuCountersFollowPlayerPrefs()
	{
		Menu();
		PlayerPrefs.SetInt("HighScore", 5);
		PlayerPrefs.SetInt("Diamond", 3);
		PlayerPrefs.SetInt("Shield", 2);
		Run("wait 0.02");
		Assert.Equal(("Best Score: 5", "3", "2"), (TextOf("BestScore"), TextOf("Diamond"), TextOf("Shield")));
	}

	/// <summary>
	/// PlaySound is called directly while muted; the AudioSource stub prints only when not muted,
	/// so a missing line proves the mute reached SoundManager.
	/// </summary>
	[Fact]
	public void MusicAndSoundToggleSpritesSettingsAndSoundManager()
	{
		Menu();
		Assert.Contains("[audio] music", Output);
		Assert.Equal(("music_on", "sound_on"), (Find<Image>("Music").sprite.name, Find<Image>("Sound").sprite.name));
		Run("click Music", "click Sound");
		Assert.Equal(("music_off", "sound_off"), (Find<Image>("Music").sprite.name, Find<Image>("Sound").sprite.name));
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("Music"), PlayerPrefs.GetInt("Sound")));
		Assert.True(Find<AudioSource>("SoundManager").mute);
		SoundManager.PlaySound("explosion");
		Assert.DoesNotContain("[audio] explosion", Output);
		Run("click Music", "click Sound");
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("Music"), PlayerPrefs.GetInt("Sound")));
		Assert.False(Find<AudioSource>("SoundManager").mute);
		SoundManager.PlaySound("explosion");
		Assert.Contains("[audio] explosion", Output);
	}

	/// <summary>
	/// Escape goes from the run back to the menu, and only a second Escape, from the menu, sets
	/// quitting.
	/// </summary>
	[Fact]
	public void PlayOpensTheRunAndEscapeInTheMenuQuits()
	{
		Menu();
		Run("click Play");
		Assert.Equal("main", Scene);
		Run("key Escape");
		Assert.Equal("menu", Scene);
		Assert.False(Application.quitting);
		Run("key Escape");
		Assert.True(Application.quitting);
	}

	/// <summary>
	/// The panel starts below half scale and reaches full scale within 0.3 s; picking a character
	/// both saves it and closes the panel.
	/// </summary>
	[Fact]
	public void CharactersPanelScalesInSavesTheChoiceAndCloses()
	{
		Menu();
		Run("click Characters");
		Assert.True(Active("CharacterSelection"));
		Assert.True(Find<Transform>("CharacterSelection").localScale.x < 0.5f);
		Run("wait 0.3");
		Assert.Equal(1, Find<Transform>("CharacterSelection").localScale.x, 3);
		Run("click Character0");
		Assert.Equal(0, PlayerPrefs.GetInt("Character", -1));
		Assert.False(Active("CharacterSelection"));
		Run("click Characters", "click CloseCharacters");
		Assert.False(Active("CharacterSelection"));
	}

	[Fact]
	public void RateOpensTheStorePage()
	{
		Menu();
		Run("click Rate");
		Assert.Contains("[open] market://details?id=com.example.ropegame", Output);
	}

	[Fact]
	public void ShareStartsASendIntent()
	{
		Menu();
		Run("click Share");
		Assert.Contains("[android] startActivity setAction(android.content.Intent.ACTION_SEND), setType(text/plain), "
			+ "putExtra(android.content.Intent.EXTRA_SUBJECT, SUBJECT), putExtra(android.content.Intent.EXTRA_TEXT, "
			+ "Rope Game https://play.google.com/store/apps/details?id=com.example.ropegame)", Output);
	}

	/// <summary>
	/// With sign-in failing at start-up, the menu must still open; the first click only signs in,
	/// and the board list appears on the second.
	/// </summary>
	[Fact]
	public void LeaderboardShowsWhenSignedInAndOtherwiseOnlySignsIn()
	{
		GameServiceManager.signInFails = true;
		Menu();
		Assert.Equal("menu", Scene);
		GameServiceManager.signInFails = false;
		Run("click Leaderboard");
		Assert.True(GameServiceManager.IsInitialized());
		Assert.DoesNotContain("leaderboards:", Output);
		Run("click Leaderboard");
		Assert.Contains("[game services] leaderboards:", Output);
	}

	/// <summary>
	/// Nothing is marked paid, so every product fails with amount 0, and neither diamonds nor ad
	/// removal are granted.
	/// </summary>
	[Fact]
	public void GemStoreOpensClosesAndAnUnpaidPurchaseGrantsNothing()
	{
		Menu();
		Run("click Store");
		var menu = Find<MenuHandler>("Menu");
		Assert.True(Active("StoreHolder") && menu.store.activeSelf && !menu.shieldStore.activeSelf);
		var failures = new System.Collections.Generic.List<(string, int, bool)>();
		Purchaser.Instance.PurchaseCallback = (id, amount, ok) => failures.Add((id, amount, ok));
		Run("click Buy40", "click Buy100", "click Buy200", "click Buy500", "click RemoveAds");
		Assert.Equal(new[] { ("40_0.99", 0, false), ("100_1.99", 0, false), ("200_2.99", 0, false), ("500_5.99", 0, false), ("remove_ads_spider", 0, false) }, failures);
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("Diamond"), PlayerPrefs.GetInt("RemoveAds")));
		Run("click CloseStore");
		Assert.False(Active("StoreHolder"));
	}

	/// <summary>
	/// With 3 diamonds the store starts at 1 shield for 1 diamond; the count goes 1, 2, 3, stays at
	/// 3 (the diamonds held), then drops to 2, so 2 are bought and 1 diamond remains.
	/// </summary>
	[Fact]
	public void ShieldStoreTradesDiamondsForShields()
	{
		PlayerPrefs.SetInt("Diamond", 3);
		Menu();
		Run("click ShieldStore");
		var menu = Find<MenuHandler>("Menu");
		Assert.True(Active("StoreHolder") && menu.shieldStore.activeSelf && !menu.store.activeSelf);
		Assert.Equal(("1", "1"), (TextOf("StoreShield"), TextOf("StoreDiamond")));
		Run("click ShieldPlus", "click ShieldPlus", "click ShieldPlus", "click ShieldMinus");
		Assert.Equal(("2", "2"), (TextOf("StoreShield"), TextOf("StoreDiamond")));
		Run("click ConfirmShield");
		Assert.Equal((2, 1), (PlayerPrefs.GetInt("Shield"), PlayerPrefs.GetInt("Diamond")));
		Assert.Equal((2L, 1L), (Reported("Shield"), Reported("Diamond")));
		Assert.False(Active("StoreHolder"));
		// With 1 diamond left, two minuses leave nothing to buy; confirming still closes the store
		// but changes no counts.
		Run("click ShieldStore", "click ShieldMinus", "click ShieldMinus", "click ConfirmShield");
		Assert.False(Active("StoreHolder"));
		Assert.Equal((2, 1), (PlayerPrefs.GetInt("Shield"), PlayerPrefs.GetInt("Diamond")));
	}

	/// <summary>
	/// The first reward comes from Unity Ads. With Unity Ads not ready and AdMob fill off, the
	/// AdMob video loaded at start-up still plays once; the third click finds no ad and opens the
	/// dialog instead.
	/// </summary>
	[Fact]
	public void VideoRewardTriesUnityAdsThenAdMobThenOpensTheDialog()
	{
		Menu();
		Run("click Video", "wait 0.05");
		Assert.Contains("[ads] Unity Ads rewardedVideo shown", Output);
		Assert.Equal(1, PlayerPrefs.GetInt("Diamond"));
		Assert.Equal(1L, Reported("Diamond"));
		Assert.Equal("1", TextOf("Diamond"));
		Advertisement.ready = false;
		GoogleMobileAds.Api.RewardBasedVideoAd.fill = false;
		Run("click Video", "wait 0.05");
		Assert.Contains("[ads] AdMob rewarded video shown", Output);
		Assert.Equal(2, PlayerPrefs.GetInt("Diamond"));
		Run("click Video");
		Assert.Equal(1, Count("AdMob rewarded video shown"));
		Assert.True(Active("Dialog"));
		Run("click CloseDialog");
		Assert.False(Active("Dialog"));
	}

	/// <summary>
	/// Before Start, time is frozen and a tap spawns no hook. After Start, a throw and one second
	/// of play must push the score past 5, with the camera centred on the player.
	/// </summary>
	[Fact]
	public void ARunOpensFrozenWithTheBannerAndStartLetsThePlayerThrow()
	{
		Menu();
		Run("click Play", "tap 1440 810");
		Assert.Equal("[ads] banner shown", Banner);
		Assert.Equal(0, Time.timeScale);
		Assert.Null(Find<RopeScript>("Hook(Clone)"));
		Run("click Start");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Active("Start"));
		Assert.Equal(20, Children(Blocks[0]).Count(t => t.GetComponent<OpponentObject>() == null));
		Assert.Equal(("0", "Life: 0", "Silk: 10", "0", "0"), (TextOf("Score"), TextOf("Life"), TextOf("Silk"), TextOf("Diamond"), TextOf("Shield")));
		Run("tap 1440 810", "wait 1");
		Assert.True(int.Parse(TextOf("Score")) > 5);
		Assert.Equal(Find<Transform>("Player").position.x, Find<Transform>("Main Camera").position.x, 3);
		Run("key Escape");
		Assert.Equal("menu", Scene);
	}

	/// <summary>
	/// Restart's fixed seed keeps the hook's landing point repeatable. The rope length must hold to
	/// one decimal while swinging, and the cut tap must raise the x speed by more than 20%.
	/// </summary>
	[Fact]
	public void ARopeHoldsAndSwingsThePlayerAndACutBoostsIt()
	{
		StartRun();
		Run("tap 1440 810", "wait 0.8");
		var hook = Find<RopeScript>("Hook(Clone)");
		Assert.Equal(("17.78", "45.00"), (hook.transform.position.x.ToString("F2"), hook.transform.position.y.ToString("F2")));
		Assert.Equal("Silk: 9", TextOf("Silk"));
		var rope = ((Vector2)Find<Transform>("Player").position - hook.destiny).magnitude;
		Run("wait 0.4");
		Assert.Equal(rope, ((Vector2)Find<Transform>("Player").position - hook.destiny).magnitude, 1);
		Assert.True(Body.velocity.x > 10);
		float speed = Body.velocity.x;
		Run("tap 757 1026", "wait 0.03");
		Assert.Null(Find<RopeScript>("Hook(Clone)"));
		Assert.True(Body.velocity.x > speed * 1.2f);
	}

	/// <summary>
	/// Touch lifts the player 4 units for 0.3 s, clear of the 0.2 s contact window, so each touch
	/// counts as a fresh contact. The bomb hit is the last one above y 30; it must vanish, the
	/// explosion must take its x, and the pause panel must appear between 2.9 and 3.1 s later.
	/// </summary>
	[Fact]
	public void ABombExplodesAndEndsTheRunAndAGemAddsADiamond()
	{
		StartRun();
		var gem = Obstacles(1)[0].transform.position;
		Touch(gem);
		Assert.Contains("[audio] gem_collect", Output);
		Assert.Equal(1, PlayerPrefs.GetInt("Diamond"));
		var bomb = Obstacles(0).Last(o => o.transform.position.y > 30).transform.position;
		Touch(bomb);
		Assert.Contains("[audio] explosion", Output);
		Assert.True(Active("Explosion"));
		Assert.Equal(bomb.x, Find<Transform>("Explosion").position.x);
		Assert.DoesNotContain(Obstacles(0), o => o.transform.position.x == bomb.x);
		Assert.False(Active("Player"));
		Run("wait 2.9");
		Assert.False(Active("Pause"));
		Run("wait 0.2");
		Assert.True(Active("Pause"));
	}

	/// <summary>
	/// One of two shields is spent; the shield must still be on at 9.9 s and off by 10.1 s.
	/// </summary>
	[Fact]
	public void TheShieldButtonSpendsAShieldForTenSeconds()
	{
		PlayerPrefs.SetInt("Shield", 2);
		StartRun();
		Assert.True(Find<Button>("ShieldButton").interactable);
		Run("tap 1440 810", "click ShieldButton");
		Assert.True(Player.IsShieldEnable());
		Assert.Equal(1, PlayerPrefs.GetInt("Shield"));
		Assert.Equal(1L, Reported("Shield"));
		Run("wait 9.9");
		Assert.True(Player.IsShieldEnable());
		Run("wait 0.2");
		Assert.False(Player.IsShieldEnable());
	}

	/// <summary>
	/// Without a rope the player falls; the die sound must come between 2.3 and 2.6 s. A tap
	/// afterwards spawns no hook, and the pause panel appears between 1.8 and 2.1 s later.
	/// </summary>
	[Fact]
	public void TouchingTheFloorWithNoLifeLeftEndsTheRunTwoSecondsLater()
	{
		StartRun();
		Run("wait 2.3");
		Assert.DoesNotContain("sound_die", Output);
		Run("wait 0.3");
		Assert.Contains("[audio] sound_die", Output);
		Run("tap 1440 810");
		Assert.Null(Find<RopeScript>("Hook(Clone)"));
		Run("wait 1.8");
		Assert.False(Active("Pause"));
		Run("wait 0.3");
		Assert.True(Active("Pause"));
	}

	/// <summary>
	/// Pause does nothing before Start. Time stops only after the 0.3 s scale-in, and pressing Play
	/// before that ends leaves the game running.
	/// </summary>
	[Fact]
	public void PauseFreezesOnceScaledInAndPlayContinues()
	{
		Menu();
		Run("click Play", "click Pause");
		Assert.False(Active("Pause"));
		Run("click Start", "click Pause");
		Assert.True(Active("Pause"));
		Assert.Equal(1, Time.timeScale);
		Run("wait 0.3");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Best Score: 0", TextOf("BestScore"));
		Run("click Play");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Active("Pause"));
		Run("tap 1440 810");
		Assert.NotNull(Find<RopeScript>("Hook(Clone)"));
		Run("click Pause", "click Play", "wait 0.3");
		Assert.Equal(1, Time.timeScale);
	}

	/// <summary>
	/// Throw, swing 1.5 s, cut, then 12 s of flight end the run. Revive costs one diamond (3 to 2)
	/// and puts the player back near y 35; Replay reloads the run frozen behind Start.
	/// </summary>
	[Fact]
	public void GameOverShowsTheScoresSavesABestAndOffersReviveMenuAndReplay()
	{
		PlayerPrefs.SetInt("Diamond", 3);
		StartRun();
		Run("tap 1440 810", "wait 1.5", "tap 757 1026", "wait 12");
		Assert.True(Active("Pause"));
		var best = PlayerPrefs.GetInt("HighScore");
		Assert.True(best > 30);
		Assert.Equal(("Your Score: " + TextOf("Score"), "Best Score: " + best, "1"), (TextOf("YourScore"), TextOf("BestScore"), TextOf("Gem")));
		Assert.Equal(best, Reported("Best Score"));
		Assert.Contains("[ads] Audience Network interstitial shown", Output);
		Run("click Revive");
		Assert.Equal(2, PlayerPrefs.GetInt("Diamond"));
		Assert.Equal(2L, Reported("Diamond"));
		Assert.False(Active("Pause"));
		Assert.Equal(35, Find<Transform>("Player").position.y, 0);
		Run("wait 5.5", "click Replay");
		Assert.Equal("main", Scene);
		Assert.True(Active("Start"));
		Run("click Start", "wait 5", "click Menu");
		Assert.Equal("menu", Scene);
	}

	/// <summary>
	/// Close allows 0.01 because the width is not a round float.
	/// </summary>
	[Fact]
	public void TheBackgroundFillsTheScreenTheParallaxFollowsAndBombsPulse()
	{
		StartRun();
		var background = Find<SpriteRenderer>("Background").bounds.size;
		Assert.Equal((71.11f, 40f), (background.x, background.y), new Close());
		PutPlayer(new Vector3(100, 30));
		// With the player at x 100: 0.5·100 + Round(0.625)·80 = 50 + 80 = 130, so Layer sits at
		// 170 and its clone at 90.
		float center = 0.5f * 100 + Mathf.Round(100 * 0.5f / 80) * 80;
		Assert.Equal(center + 40, Find<Transform>("Layer").position.x, 3);
		Assert.Equal(center - 40, Find<Transform>("Layer(Clone)").position.x, 3);
		// The same rule on the camera's y, in steps of 20, places both layers at one height.
		float y = Find<Transform>("Main Camera").position.y, height = 0.5f * y + Mathf.Round(y * 0.5f / 20) * 20;
		Assert.Equal((height, height), (Find<Transform>("Layer").position.y, Find<Transform>("Layer(Clone)").position.y));
		var bomb = Obstacles(0)[0].transform;
		// Five samples 0.1 s apart must dip below scale 1 and take more than two distinct values.
		var scales = Enumerable.Range(0, 5).Select(i => { Run("wait 0.1"); return bomb.localScale.x; }).ToArray();
		Assert.True(scales.Min() < 1 && scales.Distinct().Count() > 2);
	}

	/// <summary>
	/// The banner is hidden once during the splash and again in the menu, for 2 in all. Once the
	/// removal purchase is paid, the banner is destroyed, the flag is saved and the button hides,
	/// and later runs keep it destroyed.
	/// </summary>
	[Fact]
	public void TheBannerShowsInARunHidesElsewhereAndGoesWithTheAds()
	{
		Run("wait 0.5");
		Assert.Equal("[ads] banner hidden", Banner);
		Menu();
		Assert.Equal(2, Count("[ads] banner hidden"));
		Run("click Play");
		Assert.Equal("[ads] banner shown", Banner);
		Run("key Escape", "wait 0.02");
		Assert.Equal("[ads] banner hidden", Banner);
		UnityPurchasing.MarkPaid("remove_ads_spider");
		Run("click RemoveAds");
		Assert.Equal("[ads] banner destroyed", Banner);
		Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
		Assert.False(Active("RemoveAds"));
		Run("click Play", "wait 1");
		Assert.Equal("[ads] banner destroyed", Banner);
	}
}

/// <summary>
/// GetHashCode returns 0 for every pair, so any comparison falls through to Equals' tolerance test;
/// near-equal floats would otherwise hash apart.
/// </summary>
class Close : System.Collections.Generic.IEqualityComparer<(float, float)>
{
	public bool Equals((float, float) a, (float, float) b) => System.Math.Abs(a.Item1 - b.Item1) < 0.01f && System.Math.Abs(a.Item2 - b.Item2) < 0.01f;
	public int GetHashCode((float, float) a) => 0;
}
