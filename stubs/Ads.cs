// Stand-ins for the three ad SDKs the game calls: Google Mobile Ads (banner, interstitial, rewarded
// video), Audience Network's interstitial and Unity Ads. No network is reached: each plays a network
// that always fills. A load answers at once; a show prints what it shows, unloads the ad and delivers
// the rest (reward, close, result) on the next frame. A test may turn a network's fill off.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public Builder TagForChildDirectedTreatment(bool tag) => this;
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class Reward : EventArgs
	{
		public string Type;
		public double Amount;
	}

	public class NativeExpressAdView { }

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string adUnitId, AdSize size, AdPosition position) { }

		public void LoadAd(AdRequest request)
		{
			Console.WriteLine("[ads] banner loaded");
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show() => Console.WriteLine("[ads] banner shown");
		public void Hide() => Console.WriteLine("[ads] banner hidden");
		public void Destroy() => Console.WriteLine("[ads] banner destroyed");
	}

	// Used once, as the SDK's is: after its show it loads nothing more.
	public class InterstitialAd
	{
		public static bool fill = true;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		bool loaded, shown;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request)
		{
			loaded = fill && !shown;
			string message = shown ? "already shown" : "no fill";
			Console.WriteLine(loaded ? "[ads] AdMob interstitial loaded" : "[ads] AdMob interstitial: " + message);
			if (loaded)
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message });
		}

		public void Destroy() => Console.WriteLine("[ads] AdMob interstitial destroyed");

		public bool IsLoaded() => loaded;

		public void Show()
		{
			Console.WriteLine("[ads] AdMob interstitial shown");
			loaded = false;
			shown = true;
			Engine.NextFrame(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
		}
	}

	public class RewardBasedVideoAd
	{
		public static bool fill = true;
		static RewardBasedVideoAd instance;
		public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		bool loaded;

		internal static void Reset() => instance = null;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			loaded = fill;
			Console.WriteLine(fill ? "[ads] AdMob rewarded video loaded" : "[ads] AdMob rewarded video: no fill");
		}

		public bool IsLoaded() => loaded;

		public void Show()
		{
			Console.WriteLine("[ads] AdMob rewarded video shown");
			loaded = false;
			Engine.NextFrame(() =>
			{
				OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}
	}
}

namespace AudienceNetwork
{
	public class InterstitialAd
	{
		public static bool fill = true;
		public Action InterstitialAdDidLoad, InterstitialAdDidClose;
		public Action<string> InterstitialAdDidFailWithError;
		bool loaded;

		public InterstitialAd(string placementId) { }

		public void Register(GameObject gameObject) { }

		public void LoadAd()
		{
			loaded = fill;
			Console.WriteLine(fill ? "[ads] Audience Network interstitial loaded" : "[ads] Audience Network interstitial: no fill");
			if (fill)
				InterstitialAdDidLoad?.Invoke();
			else
				InterstitialAdDidFailWithError?.Invoke("No fill");
		}

		public bool Show()
		{
			if (!loaded)
				return false;
			Console.WriteLine("[ads] Audience Network interstitial shown");
			loaded = false;
			Engine.NextFrame(() => InterstitialAdDidClose?.Invoke());
			return true;
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool ready = true;

		public static bool IsReady(string placementId) => ready;

		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine("[ads] Unity Ads " + placementId + " shown");
			Engine.NextFrame(() => options.resultCallback?.Invoke(ShowResult.Finished));
		}
	}
}
