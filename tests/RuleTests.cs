/*
 * Drives the game end to end through the GameTest helpers and checks its rules. Each test opens
 * the menu or starts a run, then steps the game with Run commands ("click", "tap", "key", "wait"),
 * moves the player, or calls game objects directly. It then checks scene objects, PlayerPrefs and
 * logged output. Cases cover block layout, camera limits, silk and life, the shield, revive,
 * purchases, ads and sign-in.
 */
using System;
using System.Linq;
using EasyMobile;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths the jobs rest on.
public class RuleTests : GameTest
{
	/// <summary>
	/// The difference is cast to Vector2, so depth is ignored: an offset of (3, 4, 9) gives 5.
	/// </summary>
	static float Distance(Transform a, Transform b) => ((Vector2)(a.position - b.position)).magnitude;

	[Fact]
	public void BlocksHoldTwentySpacedBuildingsWithBombsAndGemsAndTwoAreKeptAhead()
	{
		Menu();
		Run("click Play", "wait 0.02");
		var first = Children(Blocks[0]);
		// Children without an OpponentObject count as buildings, so bombs and gems are left out of
		// the count and spacing checks.
		var buildings = first.Where(t => t.GetComponent<OpponentObject>() == null).ToArray();
		Assert.Equal(20, buildings.Length);
		// The indexed Assert.All pairs each building from the second on with the one before it
		// (buildings[i]), to three decimals; twenty buildings starting at x0 end at x0 + 285.
		Assert.All(buildings.Skip(1), (b, i) => Assert.Equal(15, b.position.x - buildings[i].position.x, 3));
		Assert.Equal("1", first[1].name);
		Assert.NotEmpty(Obstacles(1));
		// Each gem must lie 5 units from the child that directly follows it in the block's child
		// order.
		Assert.All(Obstacles(1), gem => Assert.Equal(5, Distance(gem.transform, first[Array.IndexOf(first, gem.transform) + 1]), 3));
		// The player is placed 15 units before the last child of a block. Only two block names are
		// expected each time, first "0","1" and then "1","2", so the oldest block is expected to
		// go as the player advances.
		PutPlayer(new Vector3(first.Last().position.x - 15, 35));
		Assert.Equal(new[] { "0", "1" }, Blocks.Select(b => b.name));
		PutPlayer(new Vector3(Children(Blocks[1]).Last().position.x - 15, 35));
		Assert.Equal(new[] { "1", "2" }, Blocks.Select(b => b.name));
		var third = Children(Blocks[1]).Where(t => t.GetComponent<OpponentObject>() == null).ToArray();
		// In the later block the first two buildings stand 25 apart, not 15.
		Assert.Equal(25, third[1].position.x - third[0].position.x, 3);
	}

	[Fact]
	public void TheCameraStaysAboveGroundAndRightOfZero()
	{
		Menu();
		Run("click Play");
		PutPlayer(new Vector3(-50, -100));
		// Moving the player far below and left of the origin must leave the camera at x 0 and y
		// 20.
		Assert.Equal((0f, 20f), (Find<Transform>("Main Camera").position.x, Find<Transform>("Main Camera").position.y));
	}

	[Fact]
	public void SilkStopsAtZeroAndALifeTakesAHitWithBlinkingAndNoThrowing()
	{
		StartRun();
		Player.silk = 0;
		Player.life = 1;
		// With silk at 0, two taps must leave the displayed silk at 0.
		Run("tap 1440 810", "tap 1440 810");
		Assert.Equal("Silk: 0", TextOf("Silk"));
		PutPlayer(new Vector3(0, 1));
		Assert.Equal(0, Player.life);
		// The sprite's enabled flag is sampled after ten 0.02 s waits; one false sample is enough
		// to show blinking.
		var shown = Enumerable.Range(0, 10).Select(i => { Run("wait 0.02"); return Find<SpriteRenderer>("Player").enabled; }).ToArray();
		Assert.Contains(false, shown);
		Run("tap 1440 810");
		Assert.Null(Find<RopeScript>("Hook(Clone)"));
		// A game over during the blinking after a hit must not bring up the Pause panel within 3
		// s.
		Player.GameOver(false);
		Run("wait 3");
		Assert.False(Active("Pause"));
	}

	[Fact]
	public void WithNoLifeTwoHitsEndTheRunOnce()
	{
		StartRun();
		// Two game-over calls in a row must still give one interstitial and one death sound.
		Player.GameOver(false);
		Player.GameOver(false);
		Run("wait 2.1");
		Assert.True(Active("Pause"));
		Assert.Equal(1, Count("interstitial shown"));
		Assert.Equal(1, Count("[audio] sound_die"));
	}

	[Fact]
	public void TheShieldIsRefusedWhileOnOrFrozenAndItsButtonIsOffWithoutShields()
	{
		Menu();
		Run("click Play", "wait 0.02");
		Assert.False(Find<Button>("ShieldButton").interactable);
		Assert.Equal(0.6f, Find<Image>("ShieldButton").color.a);
		PlayerPrefs.SetInt("Shield", 2);
		// The shield is asked for before Start and is refused. After Start it is asked for twice
		// and only the first is taken, so the stock goes from 2 to 1.
		Run("key Escape", "click Play", "wait 0.02", "click ShieldButton");
		Assert.False(Player.IsShieldEnable());
		Run("click Start", "click ShieldButton", "click ShieldButton");
		Assert.True(Player.IsShieldEnable());
		Assert.Equal(1, PlayerPrefs.GetInt("Shield"));
	}

	[Fact]
	public void ContactsWithinAFifthOfASecondAreIgnored()
	{
		StartRun();
		var gems = Obstacles(1);
		Touch(gems[0].transform.position);
		PutPlayer(gems[1].transform.position, 0.3f);
		Assert.Equal(1, PlayerPrefs.GetInt("Diamond"));
		Assert.False(gems[1] == null);
	}

	[Fact]
	public void ABombTakesTheShieldAndTheRunGoesOn()
	{
		PlayerPrefs.SetInt("Shield", 1);
		StartRun();
		Run("click ShieldButton");
		// With gravity off, the player stays at the height of the bomb touched, the last one above
		// y 30.
		Body.gravityScale = 0;
		var bomb = Obstacles(0).Last(o => o.transform.position.y > 30).transform.position;
		Touch(bomb);
		Assert.Contains("[audio] explosion", Output);
		Assert.False(Player.IsShieldEnable());
		Assert.True(Active("Player"));
		Run("wait 3.1");
		Assert.False(Active("Pause"));
	}

	[Fact]
	public void RevivePriceDoublesReviveGreysWhenShortAndTheVideoContinuesOnce()
	{
		PlayerPrefs.SetInt("Diamond", 1);
		StartRun();
		// Doing nothing for 5 s ends the run. One revive costs the single diamond and raises the
		// price to 2. With 0 of 2 the button is greyed to alpha 0.6. The video continue works once
		// and is off after the next death.
		Run("wait 5");
		Assert.Equal("1", TextOf("Gem"));
		Run("click Revive", "wait 5");
		Assert.Equal(0, PlayerPrefs.GetInt("Diamond"));
		Assert.Equal("2", TextOf("Gem"));
		Assert.False(Find<Button>("Revive").interactable);
		Assert.Equal(0.6f, Find<Image>("Revive").color.a);
		Assert.True(Find<Button>("Play").interactable);
		Run("click Play", "wait 0.05");
		Assert.False(Active("Pause"));
		Assert.Equal(1, Time.timeScale);
		Run("wait 5");
		Assert.True(Active("Pause"));
		Assert.False(Find<Button>("Play").interactable);
	}

	[Fact]
	public void MenuTogglesGoByTheSpriteAndTheShieldStoreNeedsADiamond()
	{
		Menu();
		var menu = Find<MenuHandler>("Menu");
		// The toggle is expected to follow the current sprite, so music[1] is set before the
		// click.
		Find<Image>("Music").sprite = menu.music[1];
		Run("click Music");
		Assert.Equal((1, "music_on"), (PlayerPrefs.GetInt("Music"), Find<Image>("Music").sprite.name));
		Run("click ShieldStore");
		// With no diamonds, the shield store must not open.
		Assert.False(Active("StoreHolder"));
	}

	[Fact]
	public void PaidPacksGrantTheirDiamondsAndTheLargestRemovesAds()
	{
		Menu();
		foreach (var id in new[] { "40_0.99", "100_1.99", "200_2.99" })
			UnityPurchasing.MarkPaid(id);
		Run("click Store", "click Buy40", "click Buy100", "click Buy200");
		// The packs add up to 40 + 100 + 200 = 340; the 500 pack then brings it to 840 and also
		// sets RemoveAds.
		Assert.Equal(340, PlayerPrefs.GetInt("Diamond"));
		Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));
		UnityPurchasing.MarkPaid("500_5.99");
		Run("click Buy500");
		Assert.Equal((840, 1), (PlayerPrefs.GetInt("Diamond"), PlayerPrefs.GetInt("RemoveAds")));
		Assert.Equal(840L, Reported("Diamond"));
		Assert.Contains("[ads] banner destroyed", Output);
		Assert.False(Active("RemoveAds"));
	}

	[Fact]
	public void AReceiptTheValidatorRejectsGrantsNothing()
	{
		Menu();
		var product = new Product(new ProductDefinition("500_5.99", "500_5.99", ProductType.Consumable)) { receipt = "{\"Store\":\"GooglePlay\"}" };
		Purchaser.Instance.ProcessPurchase(new PurchaseEventArgs(product));
		Assert.Contains("Invalid receipt, not unlocking content", Output);
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("Diamond"), PlayerPrefs.GetInt("RemoveAds")));
	}

	[Fact]
	public void TheStoresStartValidatesAHeldRemoveAdsReceipt()
	{
		Menu();
		UnityPurchasing.MarkPaid("remove_ads_spider");
		Run("click RemoveAds");
		// With prefs cleared and the store forgotten, RemoveAds can come back only from the
		// receipt checked when the store starts.
		PlayerPrefs.DeleteAll();
		ForgetStore();
		Run("click Play", "key Escape", "wait 0.02");
		Assert.Contains("Has receipt", Output);
		Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
		Assert.False(Active("RemoveAds"));
	}

	[Fact]
	public void RestoreRunsOnApplePlatformsOnly()
	{
		Menu();
		Run("click Store", "click Restore");
		// The test platform reports Android until it is changed to iPhone.
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", Output);
		Application.platform = RuntimePlatform.IPhonePlayer;
		Run("click Restore");
		Assert.Contains("RestorePurchases continuing: True", Output);
	}

	[Fact]
	public void InterstitialsPreferAudienceNetworkAndReportNoneLoaded()
	{
		Menu();
		var ads = AdmobHandler.Instance;
		AudienceNetwork.InterstitialAd.fill = false;
		Assert.True(ads.ChooseInterstitialToShow());
		// Audience Network serves the first interstitial after its fill is turned off. AdMob
		// serves the next two, and once both lack fill, no interstitial is reported.
		Assert.Equal((1, 0), (Count("Audience Network interstitial shown"), Count("AdMob interstitial shown")));
		Run("wait 0.05");
		Assert.True(ads.ChooseInterstitialToShow());
		Run("wait 0.05");
		Assert.True(ads.ChooseInterstitialToShow());
		Assert.Equal((1, 2), (Count("Audience Network interstitial shown"), Count("AdMob interstitial shown")));
		GoogleMobileAds.Api.InterstitialAd.fill = false;
		Run("wait 0.05");
		Assert.False(ads.ChooseInterstitialToShow());
	}

	[Fact]
	public void AGameOverShowsNoSecondInterstitialWithinASecond()
	{
		StartRun();
		Run("wait 1.1");
		var game = Find<GameController>("Game");
		// Two back-to-back game-over calls must give one interstitial.
		game.GameOver();
		game.GameOver();
		Assert.Equal(1, Count("interstitial shown"));
	}

	[Fact]
	public void AFailedSignInOpensTheMenuAndCopiesNothing()
	{
		GameServiceManager.Init();
		GameServiceManager.ReportScore(120, "Best Score");
		Restart();
		GameServiceManager.signInFails = true;
		Run("wait 1.1");
		Assert.Equal("menu", Scene);
		// The -1 default tells an absent key from a stored 0, so the score from before the failed
		// sign-in must not have been copied.
		Assert.Equal(-1, PlayerPrefs.GetInt("HighScore", -1));
	}
}
