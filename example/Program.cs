// The host's part of the game, as Unity's scene and player would do it: builds the scene in code, runs frames of
// 0.02 s and takes typed commands, one a line; after each it prints a status line.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {
	public static CharacterHandler ch;

	public static void Main () {
		PlayerPrefs.file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".endless-runner-prefs");
		BuildScene();
		Console.WriteLine(Status());
		string line;
		while (!Debug.logged.Contains("Application.Quit") && (line = Console.ReadLine()) != null) Command(line);
	}

	static GameObject Make (string name, GameObject parent, float x, float y, int layer = 0) {
		GameObject go = new GameObject(name) { layer = layer };
		go.transform.parent = parent?.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static T Box<T> (GameObject go, float width, float height, bool isTrigger = false) where T : Collider2D, new() {
		T box = go.AddComponent<T>();
		box.size = new Vector2(width, height);
		box.isTrigger = isTrigger;
		return box;
	}

	static Rigidbody2D Body (GameObject go, float mass, bool isKinematic = false) {
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.mass = mass;
		body.gravityScale = 3;
		body.isKinematic = isKinematic;
		return body;
	}

	static void Pool (GameObject spawned, GameObject prefab) {
		SmartPool pool = Make(prefab.name, spawned, 0, 0).AddComponent<SmartPool>();
		pool.poolName = prefab.name;
		pool.prefab = prefab;
	}

	// Builds the scene, objects named as the scripts look them up, and runs its first frame.
	public static CharacterHandler BuildScene () {
		int ground = LayerMask.NameToLayer("Ground"), obstacle = LayerMask.NameToLayer("Obstacle");

		GameObject hero = Make("Ninja", null, 0, 0.5f);
		hero.AddComponent<Animator>().clipEndEvents = new[] { "isDashing", "isAttack2" }.ToDictionary(t => t, t => "rollingLastFrame");
		Body(hero, 10);
		Box<BoxCollider2D>(hero, 1, 2);
		foreach (string sound in new[] { "punch", "vomit", "jump", "doublejump" })
			hero.AddComponent<AudioSource>().clip = new AudioClip { name = sound };
		CharacterBehaviour ninja = hero.AddComponent<CharacterBehaviour>();
		ninja.isNinja = true;
		ninja.groundCheck = Make("GroundCheck", hero, 0, -1.1f).transform;
		GameObject detector = Make("Detector", hero, 1.5f, 0);
		Box<BoxCollider2D>(detector, 2, 2, true);
		detector.AddComponent<EnemyDetector>().character = ninja;

		// The camera's size puts its left edge, and the cleaner there, more than a ground block behind the hero.
		GameObject cam = Make("Main Camera", null, 12, 4);
		cam.AddComponent<Camera>().orthographicSize = 15;
		cam.AddComponent<CameraController>().player1 = hero.transform;
		GameObject cleaner = Make("Cleaner", cam, -25, 0);
		Box<BoxCollider2D>(cleaner, 1, 60, true);
		Body(cleaner, 1, true);
		cleaner.AddComponent<Cleaner>();

		Make("SoundManager", null, 0, 0).AddComponent<AudioSource>();
		// A floor of no pool under the whole track, level with the ground blocks: the stand-in has no friction, so a
		// knocked-back hero slides on, past the ground that the cleaner has taken back.
		Box<BoxCollider2D>(Make("Floor", null, 1e6f, -1, ground), 2.1e6f, 1);

		// Prefabs sit under an inactive holder, as Unity keeps them out of the scene.
		GameObject prefabs = Make("Prefabs", null, 0, 0);
		prefabs.SetActive(false);
		GameObject block = Make("groundBlock", prefabs, 0, 0, ground);
		Box<BoxCollider2D>(block, 10, 1);
		block.AddComponent<BoundsCalculator>();
		Make("left", block, -2.5f, 0).AddComponent<Renderer>().size = new Vector3(5, 1, 0);
		Make("right", block, 2.5f, 0).AddComponent<Renderer>().size = new Vector3(5, 1, 0);
		Make("grass", block, 0, 0.5f);
		GameObject rock = Make("rock", prefabs, 0, 0, obstacle);
		Box<BoxCollider2D>(rock, 1, 1);
		rock.AddComponent<DespawnOnClick>();
		GameObject enemies = Make("enemies", prefabs, 0, 0);
		Box<BoxCollider2D>(enemies, 4, 4, true);
		enemies.AddComponent<CleanEnemies>();
		for (int i = 1; i <= 2; i++) {
			GameObject enemy = Make("Enemy" + i, enemies, 2 * i - 2, 0.5f, obstacle);
			enemy.AddComponent<EnemyBehaviour>();
			enemy.AddComponent<Animator>();
			Body(enemy, 1);
			Box<CircleCollider2D>(enemy, 1, 1);
			Box<BoxCollider2D>(enemy, 1, 1);
		}
		GameObject monsters = Make("monsters", prefabs, 0, 0);
		Box<BoxCollider2D>(monsters, 2, 4, true);
		monsters.AddComponent<CleanCrazyMonsters>();
		GameObject monster = Make("CrazyMonster", monsters, 0, 1, obstacle);
		monster.AddComponent<CrazyMonsterBehaviour>();
		Box<PolygonCollider2D>(monster, 1, 1);
		Body(monster, 1);
		GameObject blood = Make("blood", prefabs, 0, 0);
		blood.AddComponent<ParticleSystem>();
		blood.AddComponent<ParticleSystemKiller>();

		GameObject spawned = Make("SpawnedObjects", null, 0, 0);
		foreach (GameObject prefab in new[] { block, rock, enemies, monsters }) Pool(spawned, prefab);

		GameObject character = Make("Character", null, 0, 0);
		ch = character.AddComponent<CharacterHandler>();
		ninja.characterHandler = ch;
		ch.ninja = ninja;
		ch.bloodPrefab = blood.transform;
		ch.gp = Make("GroundSpawner", null, 0, -1).AddComponent<GroundSpawner>();
		ch.obstacleSpawner = Make("Spawner", null, 60, 0).AddComponent<Spawner>();
		ch.obstacleSpawner.poolNames = new[] { "rock", "enemies", "monsters" };
		ch.adManager = Make("AdManager", null, 0, 0).AddComponent<AdManager>();
		GameObject ui = Make("UI", null, 0, 0);
		ch.startWindow = Make("StartWindow", ui, 0, 0);
		ch.gameOverWindow = Make("GameOverWindow", ui, 0, 0);
		ch.gameEndingWindow = Make("EndingWindow", ui, 0, 0);
		ch.scoreFrame = Make("ScoreFrame", ui, 0, 0);
		ch.scoreTopRightLabel = Make("ScoreLabel", ch.scoreFrame, 0, 0).AddComponent<UILabel>();
		ch.bestScoreLabel = Make("BestLabel", ch.gameOverWindow, 0, 0).AddComponent<UILabel>();
		ch.retryButton = Make("RetryButton", ch.gameOverWindow, 0, 0).AddComponent<UIButton>();
		ch.gameOverWindow.SetActive(false);
		ch.gameEndingWindow.SetActive(false);
		character.AddComponent<ButtonClickHandler>();
		character.AddComponent<CharacterInput>().ch = ch;

		Host.Frame();
		return ch;
	}

	static float Number (string[] words) => words.Length > 1 && float.TryParse(words[1], out float n) ? n : 1;

	static GameObject OpenWindow () => new[] { ch.startWindow, ch.gameOverWindow, ch.gameEndingWindow }.FirstOrDefault(w => w.activeSelf);

	public static void Command (string line) {
		string[] words = line.Trim().Split(' ');
		ButtonClickHandler buttons = ch.GetComponent<ButtonClickHandler>();
		switch (words[0]) {
		case "start": if (ch.startWindow.activeSelf) buttons.StartButtonClicked(); break;
		case "left": Host.Press(KeyCode.LeftArrow); Host.Frame(); break;
		case "right": Host.Press(KeyCode.RightArrow); Host.Frame(); break;
		case "escape": Host.Press(KeyCode.Escape); Host.Frame(); break;
		case "tap":
			// A touch over an open window lands on the window.
			UICamera.hoveredObject = OpenWindow();
			Gesture.TouchDown(new Vector2(Number(words), 240));
			UICamera.hoveredObject = null;
			break;
		case "step": for (int i = 0; i < Number(words); i++) Host.Frame(); break;
		// NGUI sends no click to a disabled button, nor to one in a closed window.
		case "retry": if (ch.gameOverWindow.activeSelf && ch.retryButton.isEnabled) ch.RetryButtonClicked(); break;
		case "achievements": ch.AchievmentsButtonPressed(); break;
		case "highscores": buttons.HighScoresButtonClicked(); break;
		case "rate": ch.RateButtonPressed(); break;
		case "dev": buttons.DevButtonClicked(); break;
		case "click": GameObject.Find(words.Length > 1 ? words[1] : "")?.SendMessage("OnMouseDown"); break;
		case "pause": case "resume": ch.gameObject.SendMessage("OnApplicationPause", words[0] == "pause"); break;
		default: Console.WriteLine("commands: start, left, right, tap X, step N, retry, achievements, highscores, rate, dev, click NAME, pause, resume, escape"); break;
		}
		Console.WriteLine(Status());
	}

	static string Status () {
		Transform hero = ch.ninja.transform;
		return string.Format("t={0:0.00}s {1} x={2:0.0} y={3:0.0} score={4} best={5} window={6} retry={7} banner={8}",
			Time.time, ch.ninja.currentState, hero.position.x, hero.position.y, ch.scoreTopRightLabel.text, ch.bestScoreLabel.text,
			OpenWindow()?.name ?? "none", ch.retryButton.isEnabled ? "on" : "off", AdMob.bannerShown ? "on" : "off");
	}
}
