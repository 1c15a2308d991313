using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as `dotnet run` does, on an empty data folder, and drives it with the
// host's typed commands.
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter output = new StringWriter();
	protected readonly string data = Directory.CreateTempSubdirectory().FullName;

	protected GameTest()
	{
		Console.SetOut(output);
		Restart();
	}

	// A new process: the game's static store references start empty, as they would.
	protected void Restart()
	{
		ForgetStore();
		UnityEngine.Random.InitState(2);
		Host.Start(data);
	}

	protected static void ForgetStore()
	{
		foreach (var field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(Purchaser).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	public void Dispose() => Directory.Delete(data, true);

	protected string Run(params string[] commands) => string.Join("\n", commands.Select(Host.Run));
	protected string Output => output.ToString();
	protected static T Find<T>(string name) where T : Component => Engine.Find<T>(name);
	protected int Count(string line) => Output.Split(line).Length - 1;
	protected string Banner => Output.Split('\n').Last(l => l.StartsWith("[ads] banner")).Trim();
	protected static string TextOf(string name) => Find<Text>(name).text;
	protected static bool Active(string name) => Find<Transform>(name).gameObject.activeInHierarchy;
	protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
	protected static ThrowHook Player => Find<ThrowHook>("Player");
	protected static Rigidbody2D Body => Find<Rigidbody2D>("Player");

	protected static long? Reported(string board)
	{
		long? score = null;
		GameServiceManager.LoadLocalUserScore(board, (name, s) => score = s?.value);
		return score;
	}

	protected void Menu() => Run("wait 1.1");
	protected void StartRun() => Run("wait 1.1", "click Play", "click Start");

	// Puts the player at a point, still, and runs a few frames there.
	protected void PutPlayer(Vector3 position, float seconds = 0.05f)
	{
		Player.transform.position = position;
		Body.velocity = Vector2.zero;
		Run("wait " + seconds);
	}

	// Waits clear of the point past the 0.2 s contact window, then puts the player on it.
	protected void Touch(Vector3 position)
	{
		PutPlayer(position + new Vector3(0, 4), 0.3f);
		PutPlayer(position);
	}

	protected static Transform[] Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToArray();
	protected static Transform[] Blocks => Children(Find<Transform>("Game"));

	// The bombs (type 0) or gems (type 1) of the first block.
	protected static OpponentObject[] Obstacles(int type) =>
		Children(Blocks[0]).Select(t => t.GetComponent<OpponentObject>()).Where(o => o != null && o.type == type).ToArray();
}
