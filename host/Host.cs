// The start, in Unity's place: registers the scenes "splash", "menu" and "main", each built in code
// from the game's own classes with their fields set as the scene would set them, loads "splash" and
// runs frames from commands typed on standard input (see the README).
using System;
using System.Globalization;
using System.Linq;
using EasyMobile;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class Host
{
	static GameObject block, hook;

	static void Main()
	{
		Start();
		string line;
		while (!Application.quitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Console.WriteLine(Run(line));
	}

	// A fresh start of the game, its saved data read from dataPath (the default when null).
	public static void Start(string dataPath = null)
	{
		Engine.Reset();
		GameServiceManager.Reset();
		UnityPurchasing.Reset();
		GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
		GoogleMobileAds.Api.InterstitialAd.fill = GoogleMobileAds.Api.RewardBasedVideoAd.fill = AudienceNetwork.InterstitialAd.fill = Advertisement.ready = true;
		if (dataPath != null)
			Application.persistentDataPath = dataPath;
		Application.identifier = "com.example.ropegame";
		Application.productName = "Rope Game";
		MakePrefabs();
		Engine.RegisterScene("splash", BuildSplash);
		Engine.RegisterScene("menu", BuildMenu);
		Engine.RegisterScene("main", BuildMain);
		Engine.Load("splash");
	}

	public static string Run(string command)
	{
		var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var name = string.Join(" ", words.Skip(1));
		float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words.FirstOrDefault())
		{
			case "wait":
				for (int i = (int)Math.Round(Number(1) * 60); i > 0 && !Application.quitting; i--)
					Engine.Frame();
				return "waited " + words[1] + " s";
			case "click":
				var button = Engine.Find<Button>(name);
				if (button == null)
					return "no button " + name;
				if (!button.gameObject.activeInHierarchy || !button.interactable)
					return name + " can't be pressed now";
				button.onClick.Invoke();
				Engine.Frame();
				return "clicked " + name;
			case "tap":
				Engine.Frame(new Vector3(Number(1), Number(2)));
				return "tapped " + words[1] + " " + words[2];
			case "key":
				if (!Enum.TryParse(name, out KeyCode key))
					return "no key " + name;
				Engine.Frame(null, key);
				return "pressed " + name;
			case "show":
				return "scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + string.Concat(
					Engine.Live<Text>().Select(t => Environment.NewLine + t.name + ": " + t.text));
			default:
				return "commands: wait S, click NAME, tap X Y, key NAME, show, quit";
		}
	}

	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component => Make(name, parent).AddComponent<T>();

	static GameObject Picture(string name, float width, float height, GameObject parent = null)
	{
		var go = Make(name, parent);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(name, width, height);
		return go;
	}

	static Button Press(string name, GameObject parent, UnityAction onClick)
	{
		var go = Make(name, parent);
		go.AddComponent<Image>();
		var button = go.AddComponent<Button>();
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	static void MakePrefabs()
	{
		var building = Engine.Prefab("Building");
		building.AddComponent<SpriteRenderer>().sprite = new Sprite("building", 10, 60);
		building.AddComponent<BoxCollider2D>().size = new Vector2(10, 60);
		building.layer = LayerMask.NameToLayer("Building");
		// BuildingHandler raises each building by one, so the block's buildings stand on y 0.
		building.transform.localPosition = new Vector3(0, 29);
		block = Engine.Prefab("Block");
		block.AddComponent<BuildingHandler>().prefabs = new[] { building };
		hook = Engine.Prefab("Hook");
		hook.AddComponent<RopeScript>();
		var bomb = Engine.Prefab("bomb");
		var opponent = bomb.AddComponent<OpponentObject>();
		opponent.bomb = new Sprite("bomb", 2, 2);
		opponent.diamond = new Sprite("diamond", 2, 2);
		opponent.sr = bomb.AddComponent<SpriteRenderer>();
		opponent.sr.sprite = opponent.bomb;
		bomb.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
		Resources.assets["bomb"] = bomb;
		foreach (var sound in new[] { "music", "explosion", "gem_collect", "sound_die" })
			Resources.assets[sound] = new AudioClip(sound);
	}

	static void BuildSplash()
	{
		Add<SplashHandler>("Splash");
		Add<AnalyticsHandler>("Analytics");
		Add<AdmobHandler>("Ads");
	}

	static void BuildMenu()
	{
		var menu = Add<MenuHandler>("Menu");
		menu.music = new[] { new Sprite("music_on", 1, 1), new Sprite("music_off", 1, 1) };
		menu.sound = new[] { new Sprite("sound_on", 1, 1), new Sprite("sound_off", 1, 1) };
		Add<Purchaser>("Purchaser");
		Add<EventSystem>("EventSystem");
		menu.musicButton = Press("Music", null, () => menu.ToggleMusic(menu.musicButton));
		menu.musicButton.image.sprite = menu.music[0];
		menu.soundButton = Press("Sound", null, () => menu.ToggleSound(menu.soundButton));
		menu.soundButton.image.sprite = menu.sound[0];
		menu.playButton = Press("Play", null, menu.Play);
		Press("RemoveAds", null, menu.RemoveAds).gameObject.tag = "RemoveAds";
		Press("Store", null, menu.ShowStore);
		Press("ShieldStore", null, menu.ShowShieldStore);
		Press("Video", null, menu.ShowVideoReward);
		Press("Characters", null, menu.OpenCharacterSelection);
		Press("Rate", null, menu.RateApp);
		Press("Share", null, menu.ShareApp);
		Press("Leaderboard", null, menu.ShowLeaderBoard);
		menu.bestScore = Add<Text>("BestScore");
		menu.diamond = Add<Text>("Diamond");
		menu.shield = Add<Text>("Shield");
		menu.characterSelection = Make("CharacterSelection", null, false);
		Press("Character0", menu.characterSelection, () => menu.SelectCharacter(0));
		Press("CloseCharacters", menu.characterSelection, menu.CloseCharacterSelection);
		menu.dialog = Make("Dialog", null, false);
		Press("CloseDialog", menu.dialog, menu.HideDialog);
		menu.storeHolder = Make("StoreHolder", null, false);
		Press("CloseStore", menu.storeHolder, menu.HideStore);
		menu.store = Make("Store", menu.storeHolder);
		var packs = new[] { 40, 100, 200, 500 };
		for (int i = 0; i < packs.Length; i++)
		{
			int type = i;
			Press("Buy" + packs[i], menu.store, () => menu.BuyDiamond(type));
		}
		Press("Restore", menu.store, menu.Restore);
		menu.shieldStore = Make("ShieldStore", menu.storeHolder);
		menu.storeShield = Add<Text>("StoreShield", menu.shieldStore);
		menu.storeDiamond = Add<Text>("StoreDiamond", menu.shieldStore);
		Press("ShieldMinus", menu.shieldStore, () => menu.AddShield(-1));
		Press("ShieldPlus", menu.shieldStore, () => menu.AddShield(1));
		Press("ConfirmShield", menu.shieldStore, menu.ConfirmBuyShield);
		menu.scene = Make("Scene");
	}

	static void BuildMain()
	{
		var camera = Make("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 20, -10);
		camera.AddComponent<Camera>().orthographicSize = 20;
		var follow = camera.AddComponent<CameraFollow>();

		var background = Picture("Background", 16, 9);
		background.AddComponent<BackgroundScalor>().multi = 1;
		var parallax = Add<SimpleInfiniteParallax>("Parallax");
		parallax.parent = camera.transform;
		parallax.depth = 0.5f;
		parallax.layerSprite = Picture("Layer", 80, 20, parallax.gameObject);

		var floor = Picture("Floor", 100000, 10);
		floor.transform.position = new Vector3(0, -5);
		floor.AddComponent<BoxCollider2D>().size = new Vector2(100000, 10);
		var fall = floor.AddComponent<GameOverController>();

		var game = Add<GameController>("Game");
		var player = Picture("Player", 2, 3);
		player.tag = "Player";
		player.transform.position = new Vector3(0, 35);
		var body = player.AddComponent<Rigidbody2D>();
		player.AddComponent<BoxCollider2D>().size = new Vector2(2, 3);
		var th = player.AddComponent<ThrowHook>();
		th.hook = hook;
		th.shield = Make("Shield", player, false);
		th.player = new[] { body, body, body };
		th.spiderMan = new[] { player.GetComponent<SpriteRenderer>() };
		th.life = 0;
		th.silk = 10;
		th.lifeText = Add<Text>("Life");
		th.silkText = Add<Text>("Silk");
		th.gameController = game;
		var collide = player.AddComponent<CollideHandler>();
		collide.explosion = Picture("Explosion", 4, 4);
		collide.explosion.SetActive(false);
		collide.th = th;
		collide.gameController = game;
		Add<EventSystem>("EventSystem");

		var pause = Make("Pause", null, false);
		var ph = pause.AddComponent<PauseHandler>();
		ph.background = pause.AddComponent<Image>();
		ph.pauseSp = new Sprite("pause", 1, 1);
		ph.gameOverSp = new Sprite("game_over", 1, 1);
		ph.continueSp = new Sprite("continue", 1, 1);
		ph.viewVideoSp = new Sprite("view_video", 1, 1);
		ph.play = Press("Play", pause, null);
		ph.revive = Press("Revive", pause, ph.Revive);
		Press("Menu", pause, game.BackToMenu);
		Press("Replay", pause, game.Reload);
		ph.dialog = Make("Dialog", pause, false);
		Press("CloseDialog", ph.dialog, ph.HideDialog);
		ph.th = th;
		ph.gameController = game;
		ph.score = Add<Text>("YourScore", pause);
		ph.bestScore = Add<Text>("BestScore", pause);
		ph.gem = Add<Text>("Gem", pause);

		game.buildingPrefab = block;
		game.th = th;
		game.startButton = Press("Start", null, game.StartGame).gameObject;
		Press("Pause", null, game.Pause);
		th.buttonShield = Press("ShieldButton", null, th.OpenShield);
		game.score = Add<Text>("Score");
		game.diamond = Add<Text>("Diamond");
		game.shield = Add<Text>("Shield");
		game.pause = ph;
		follow.player = player;
		follow.background = new[] { background };
		follow.floor = floor;
		fall.th = th;
	}
}
