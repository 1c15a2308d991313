// Stand-in for the game-services SDK (EasyMobile's GameServiceManager): a plain local sign-in and
// leaderboards kept in a file under Application.persistentDataPath, so a later start reads them back.
// A test may make the sign-in fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace EasyMobile
{
	public static class GameServiceManager
	{
		public static event Action UserLoginSucceeded, UserLoginFailed;
		public static bool signInFails;
		static bool signedIn;
		static Dictionary<string, long> scores;
		static string File => Path.Combine(Application.persistentDataPath, "leaderboards.txt");

		static Dictionary<string, long> Scores => scores ??= System.IO.File.Exists(File)
			? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => long.Parse(p[1]))
			: new Dictionary<string, long>();

		internal static void Reset()
		{
			signInFails = signedIn = false;
			scores = null;
			UserLoginSucceeded = UserLoginFailed = null;
		}

		public static bool IsInitialized() => signedIn;

		public static void Init()
		{
			signedIn = !signInFails;
			Console.WriteLine(signedIn ? "[game services] signed in" : "[game services] sign-in failed");
			(signedIn ? UserLoginSucceeded : UserLoginFailed)?.Invoke();
		}

		public static void ReportScore(long score, string leaderboardName)
		{
			if (!signedIn)
				return;
			Scores[leaderboardName] = score;
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllLines(File, Scores.Select(p => p.Key + "=" + p.Value));
			Console.WriteLine("[game services] " + leaderboardName + " = " + score);
		}

		public static void LoadLocalUserScore(string leaderboardName, Action<string, IScore> callback) =>
			callback(leaderboardName, signedIn && Scores.TryGetValue(leaderboardName, out var v) ? new Score(v) : null);

		public static void ShowLeaderboardUI() =>
			Console.WriteLine("[game services] leaderboards: " + string.Join(", ", Scores.Select(p => p.Key + " " + p.Value)));

		class Score : IScore
		{
			public long value { get; }
			public Score(long value) { this.value = value; }
		}
	}
}
