/*
 * Plays the game scene end to end through the same text commands the program takes, then checks
 * the hero's state, animator flags, sounds, pools, saved preferences and the lines logged by the
 * stubbed services. xUnit makes a fresh instance for each test, so the constructor's Host.Reset
 * runs before every test. Parallel runs are turned off because the tests share static state such
 * as Debug.logged, PlayerPrefs, Settings and Application.platform. Preferences a test presets must
 * be set before Build, since the scene reads them when it is built.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using State = CharacterBehaviour.PlayerState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene and plays it through the example's commands.
public class JobTests {
	CharacterHandler ch;
	CharacterBehaviour hero;

	/// <summary>
	/// Each test needs a fresh Host, because the scene, the pools and the static service state
	/// would otherwise carry over from the test before.
	/// </summary>
	public JobTests () { Host.Reset(); }

	void Build () {
		ch = Program.BuildScene();
		hero = ch.ninja;
	}

	static void Do (string command) { Program.Command(command); }
	static void Step (int frames) { Do("step " + frames); }
	static void Touch (float x) { Gesture.TouchDown(new Vector2(x, 240)); }
	/// <summary>
	/// Counts exact matches among everything logged so far, so a count grows across repeated
	/// actions within one test, as the death loop relies on.
	/// </summary>
	static int Logged (string line) => Debug.logged.Count(l => l == line);
	Animator anim => hero.GetComponent<Animator>();
	/// <summary>
	/// First throws if the hero has no audio source whose clip has that name, so a misspelt clip
	/// fails the test rather than reading as silent.
	/// </summary>
	bool Playing (string clip) => hero.GetComponents<AudioSource>().First(s => s.clip.name == clip).isPlaying;

	// The active items of a pool.
	static GameObject[] Items (string pool) => GameObject.Find(pool).transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeSelf).ToArray();

	/// <summary>
	/// Only x follows the hero; y and z are set to 0 whatever the pool left there.
	/// </summary>
	GameObject Spawn (string pool, float ahead) {
		GameObject item = SmartPool.Spawn(pool);
		item.transform.position = new Vector3(hero.transform.position.x + ahead, 0, 0);
		return item;
	}

	// A rock just ahead of the hero.
	GameObject Die () {
		// At 1.2 units ahead, two frames are enough for the hero to run into the rock in every
		// test that calls this.
		GameObject rock = Spawn("rock", 1.2f);
		Step(2);
		return rock;
	}

	static GameObject Wall (Vector3 at) {
		// In the stub, Obstacle is not a built-in layer, so it gets a fresh number that stays the
		// same on every call, and the wall shares a layer with anything else that asks for
		// Obstacle; the wall belongs to no pool.
		GameObject wall = new GameObject("wall") { layer = LayerMask.NameToLayer("Obstacle") };
		wall.AddComponent<BoxCollider2D>();
		wall.transform.position = at;
		return wall;
	}

	[Fact]
	public void TheStartButtonStartsARun () {
		Build();
		// The run counts from where the hero stands, not from x = 0.
		hero.transform.position = new Vector3(20, 0.5f, 0);
		Step(1);
		Do("start");
		Assert.Equal(State.Running, hero.currentState);
		Assert.False(ch.startWindow.activeSelf);
		Assert.Equal(0.8f, GameObject.Find("SoundManager").GetComponent<AudioSource>().volume);
		Step(50);
		Assert.Equal("2m", ch.scoreTopRightLabel.text);
		Step(50);
		Assert.Equal("5m", ch.scoreTopRightLabel.text);
		// A tap at x = 700 jumps, while a tap at x = 100 attacks, as later tests show.
		Do("tap 700");
		Assert.Equal(State.Jumping, hero.currentState);
	}

	[Fact]
	public void JumpThenDoubleJumpThenLand () {
		Build();
		Do("start");
		Step(5);
		Do("right");
		Assert.Equal(State.Jumping, hero.currentState);
		Assert.True(anim.GetBool("isJumping") && Playing("jump"));
		Step(5);
		Do("tap 700");
		Assert.True(anim.GetBool("secondJump") && Playing("doublejump"));
		Do("right");
		Assert.Equal(State.Jumping, hero.currentState);
		// Waits up to 150 frames for the landing and stops as soon as the state leaves Jumping.
		for (int frame = 0; frame < 150 && hero.currentState.Equals(State.Jumping); frame++) Step(1);
		Assert.Equal(State.Running, hero.currentState);
		// Clears the flag so the next assertion sees only what the two presses set: the first
		// starts a jump from the ground and the second is the double jump.
		anim.SetBool("secondJump", false);
		Do("right");
		Do("right");
		Assert.True(anim.GetBool("secondJump"));
	}

	[Fact]
	public void RollingLastFrameInTheAirReentersJumpingAsTheSecondJump () {
		Build();
		Do("start");
		Step(5);
		Do("right");
		Step(5);
		Do("left");
		Assert.True(anim.GetBool("isJumpAttack"));
		// Calling this directly ends the roll while the hero is still airborne, which counts as
		// the second jump, so a further jump press leaves the hero in Jumping.
		hero.rollingLastFrame();
		Assert.Equal(State.Jumping, hero.currentState);
		Assert.True(anim.GetBool("secondJump"));
		Do("right");
		Assert.Equal(State.Jumping, hero.currentState);
	}

	[Fact]
	public void AttackOnTheGroundUntilItsClipEndsAndDiveInTheAir () {
		Build();
		Do("start");
		Step(5);
		Do("left");
		Assert.Equal(State.Dashing, hero.currentState);
		// The ground attack lasts more than 20 frames and less than 30, so at 0.02 s a frame it
		// ends between 0.4 and 0.6 s.
		Step(20);
		Assert.Equal(State.Dashing, hero.currentState);
		Step(10);
		Assert.Equal(State.Running, hero.currentState);
		Do("right");
		Step(10);
		// Attacking in the air turns into a dive: one frame later the fall is faster than 30 units
		// a second, and within 20 frames the hero is running again.
		Do("left");
		Step(1);
		Assert.True(hero.rigidbody2D.velocity.y < -30);
		Step(20);
		Assert.Equal(State.Running, hero.currentState);
	}

	[Fact]
	public void AGroundAttackIsEitherVomitOrPunch () {
		Build();
		Do("start");
		Step(5);
		bool vomit = false, punch = false;
		// Ten seeds are expected to produce both kinds of attack, and each one must set exactly
		// the animator flag that matches its own sound.
		for (int seed = 0; seed < 10; seed++) {
			Random.seed = seed;
			// Resets the sounds and flags so each check sees only the attack just made, and
			// rollingLastFrame at the end returns the hero to the ground before the next one.
			foreach (AudioSource sound in hero.GetComponents<AudioSource>()) sound.isPlaying = false;
			anim.SetBool("isDashing", false);
			anim.SetBool("isAttack2", false);
			Do("left");
			Assert.True(anim.GetBool("isDashing") == Playing("vomit") && anim.GetBool("isAttack2") == Playing("punch"));
			Assert.NotEqual(Playing("vomit"), Playing("punch"));
			vomit |= Playing("vomit");
			punch |= Playing("punch");
			hero.rollingLastFrame();
		}
		Assert.True(vomit && punch);
	}

	[Fact]
	public void AnAttackKillsAnEnemyThatEntersTheDetector () {
		Build();
		Do("start");
		Step(5);
		EnemyBehaviour enemy = Spawn("enemies", 5).GetComponentsInChildren<EnemyBehaviour>()[0];
		Do("left");
		Step(10);
		Assert.True(enemy.isDead && enemy.GetComponent<Animator>().GetBool("death"));
		Assert.False(enemy.GetComponent<CircleCollider2D>().enabled || enemy.GetComponent<BoxCollider2D>().enabled);
		Assert.True(enemy.gameObject.activeSelf);
		Assert.NotEqual(State.Dead, hero.currentState);
		// The blood effect appears at the enemy's x, and after 100 more frames it is gone.
		Assert.Equal(enemy.transform.position.x, GameObject.Find("blood(Clone)").transform.position.x);
		Step(100);
		Assert.Null(GameObject.Find("blood(Clone)"));
	}

	[Fact]
	public void TheDetectorKillsOnlyInAnAttackAndDespawnsOnlyPooledMonsters () {
		Build();
		Do("start");
		Step(5);
		// Without an attack, the monster kills the hero within 20 frames and keeps its collider
		// on.
		GameObject monster = Spawn("monsters", 5).transform.Cast<Transform>().First().gameObject;
		Step(20);
		Assert.Equal(State.Dead, hero.currentState);
		Assert.True(monster.GetComponent<PolygonCollider2D>().enabled);

		Host.Reset();
		Build();
		Do("start");
		Step(5);
		monster = Spawn("monsters", 5).transform.Cast<Transform>().First().gameObject;
		Do("left");
		Step(10);
		Assert.False(monster.GetComponent<PolygonCollider2D>().enabled);
		// A killed monster stays active but is moved to z = -100 with its collider off.
		Assert.Equal(-100, monster.transform.position.z);
		Assert.True(monster.activeSelf);

		// A crazy monster that is itself a pool's item goes back to the pool.
		Step(30);
		monster = Spawn("monsters", 5).transform.Cast<Transform>().First().gameObject;
		// Reparenting under the pool's root turns the monster itself into a pool item, so the kill
		// despawns it instead of moving it.
		monster.transform.parent = GameObject.Find("monsters").transform;
		monster.transform.position = hero.transform.position + new Vector3(5, 0, 0);
		Do("left");
		Step(20);
		Assert.NotEqual(State.Dead, hero.currentState);
		Assert.False(monster.activeSelf);
	}

	[Fact]
	public void AnObstacleKillsTheHero () {
		Build();
		Do("start");
		Step(60);
		Die();
		Assert.Equal(State.Dead, hero.currentState);
		Assert.True(hero.rigidbody2D.velocity.x < 0);
		Assert.True(ch.gameOverWindow.activeSelf);
		Assert.False(Settings.SPAWN_ITEMS);
		Assert.True(ch.score > 0);
		Assert.Equal(ch.score, PlayerPrefs.GetInt("bestScore"));
		Assert.Equal("BEST " + ch.score + "m", ch.bestScoreLabel.text);
		Assert.Equal(1, PlayerPrefs.GetInt("totalDeaths"));
		Assert.Equal(1, Logged("GA: Deaths 1"));
		// Once dead, neither a touch nor a direct dash call brings the hero back.
		Touch(100);
		Assert.Equal(State.Dead, hero.currentState);
		hero.dash();
		Assert.Equal(State.Dead, hero.currentState);
	}

	[Fact]
	public void ALiveEnemyKillsAndMocksADeadOneCannot () {
		Build();
		Do("start");
		Step(60);
		EnemyBehaviour[] enemies = Spawn("enemies", 6).GetComponentsInChildren<EnemyBehaviour>();
		Step(1);
		enemies[0].died();
		// The message is sent by hand to test the dead enemy alone; it neither kills nor mocks,
		// while the live second enemy kills within 20 frames and plays mock.
		hero.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = enemies[0].GetComponent<BoxCollider2D>(), gameObject = enemies[0].gameObject });
		Assert.Equal(State.Running, hero.currentState);
		Step(20);
		Assert.Equal(State.Dead, hero.currentState);
		Assert.True(enemies[1].GetComponent<Animator>().GetBool("mock"));
	}

	[Fact]
	public void KnockbackAtMostOnceASecond () {
		Build();
		Do("start");
		Step(60);
		Die();
		// The first death pushes the hero back at -10; dying again 5 frames after a retry, well
		// inside a second, gives no push at all.
		Assert.Equal(-10, hero.rigidbody2D.velocity.x, 3);
		Do("retry");
		Step(5);
		Die();
		Assert.Equal(State.Dead, hero.currentState);
		Assert.Equal(0, hero.rigidbody2D.velocity.x);
	}

	[Fact]
	public void RetryStartsANewRunKeepingTheGround () {
		Build();
		Do("start");
		Step(100);
		Die();
		Assert.NotEmpty(Items("rock"));
		// Despawning one rock by hand before the retry shows that its stock copy is still kept,
		// while the retry clears every active obstacle and keeps the ground.
		SmartPool.Despawn(Items("rock")[0]);
		Do("retry");
		Assert.Equal(State.Running, hero.currentState);
		Assert.Equal(0, hero.transform.position.x);
		Assert.False(ch.gameOverWindow.activeSelf);
		Assert.True(Settings.SPAWN_ITEMS);
		Assert.False(ch.retryButton.isEnabled);
		Assert.Equal(1, Logged("AdMob: banner removed"));
		Assert.Empty(new[] { "rock", "enemies", "monsters" }.SelectMany(Items));
		Assert.NotEmpty(Items("groundBlock"));
		Assert.NotNull(GameObject.Find("rock").transform.Cast<Transform>().FirstOrDefault(t => t.name == "rock_stock"));
		Step(1);
		Assert.Equal("0m", ch.scoreTopRightLabel.text);
		// One frame into the new run, obstacles are laid again starting at x = 60.
		Assert.Contains(new[] { "rock", "enemies", "monsters" }.SelectMany(Items), item => item.transform.position.x == 60);
	}

	[Fact]
	public void AfterFifteenDeathsBannersLockedRetryAndAnInterstitialOnceLoaded () {
		// Starting at 14 makes the first death the 15th, which still shows no banner and leaves
		// retry enabled.
		PlayerPrefs.SetInt("totalDeaths", 14);
		Build();
		Do("start");
		Step(5);
		Die();
		Assert.False(AdMob.bannerShown);
		Assert.True(ch.retryButton.isEnabled);
		for (int death = 16; death <= 25; death++) {
			Do("retry");
			Step(5);
			Die();
			Assert.True(AdMob.bannerShown);
			Assert.False(ch.retryButton.isEnabled);
			// Because Logged counts everything logged so far, these checks mean the interstitial
			// loads once, at death 24, and is shown once, at death 25, and neither happens again.
			Assert.Equal(death == 25 ? 1 : 0, Logged("AdMob: interstitial shown"));
			Assert.Equal(death >= 24 ? 1 : 0, Debug.logged.Count(l => l.StartsWith("AdMob: interstitial loaded")));
			// After 145 frames retry is still locked and 10 frames later it is enabled, so at 0.02
			// s a frame it unlocks between about 2.9 and 3.1 s after the death.
			Step(145);
			Assert.False(ch.retryButton.isEnabled);
			Step(10);
			Assert.True(ch.retryButton.isEnabled);
		}
	}

	[Fact]
	public void BestScoreAndDeathsSurviveARestart () {
		string file = Path.GetTempFileName();
		PlayerPrefs.file = file;
		Build();
		Do("start");
		Step(60);
		Die();
		int best = ch.bestScore;
		Host.Reset();
		// Setting the file again after the reset reads back what Save wrote there, so the best
		// score and the death count come from disk rather than memory.
		PlayerPrefs.file = file;
		Build();
		Assert.True(best > 0);
		Assert.Equal(best, ch.bestScore);
		Assert.Equal(1, PlayerPrefs.GetInt("totalDeaths"));
		File.Delete(file);
	}

	[Fact]
	public void SignInIsAskedForOnceThenOnlySilently () {
		string[] silent = { "PlayGames: silent sign-in failed" }, asked = { silent[0], "PlayGames: sign-in failed" };
		Build();
		// On the first launch, a silent attempt comes first and then an explicit request, and the
		// flag that is saved stops the explicit request from happening again.
		Assert.Equal(asked, Debug.logged.Where(l => l.StartsWith("PlayGames")));
		Assert.Equal(1, PlayerPrefs.GetInt("hasAskedToLoginBefore"));
		Host.Reset();
		PlayerPrefs.SetInt("hasAskedToLoginBefore", 1);
		Build();
		Assert.Equal(silent, Debug.logged.Where(l => l.StartsWith("PlayGames")));
		Do("pause");
		Do("resume");
		// Each pause and resume makes one more silent attempt.
		Assert.Equal(silent.Concat(silent), Debug.logged.Where(l => l.StartsWith("PlayGames")));
	}

	[Fact]
	public void ANewBestIsSubmittedAndUnlocksItsAchievementsOnlyWhenSignedIn () {
		foreach (bool signedIn in new[] { true, false }) {
			Host.Reset();
			PlayGameServices.hasAccount = signedIn;
			Build();
			Do("start");
			// At x = 1500.5 the score is 300, one metre per 5 units; later x = 5000.5 gives 1000
			// and unlocks two more achievements, and x = 500.5 gives 100, which is not a new best,
			// so nothing more is unlocked.
			hero.transform.position = new Vector3(1500.5f, 0.5f, 0);
			Step(1);
			Die();
			Assert.Equal(300, ch.bestScore);
			string[] unlocked = Debug.logged.Where(l => l.StartsWith("PlayGames: unlocked")).ToArray();
			Assert.Equal(signedIn ? new[] { "PlayGames: unlocked " + GlobalStates.ach1, "PlayGames: unlocked " + GlobalStates.ach2, "PlayGames: unlocked " + GlobalStates.ach3 } : new string[0], unlocked);
			Assert.Equal(signedIn ? 1 : 0, Logged("PlayGames: score 300 to " + GlobalStates.leaderBoardsID));
		}
		PlayGameServices.hasAccount = true;
		// Resume signs in silently, now that an account exists.
		Do("resume");
		Do("retry");
		hero.transform.position = new Vector3(5000.5f, 0.5f, 0);
		Step(1);
		Die();
		Assert.Equal(5, Debug.logged.Count(l => l.StartsWith("PlayGames: unlocked")));
		Do("retry");
		hero.transform.position = new Vector3(500.5f, 0.5f, 0);
		Step(1);
		Die();
		Assert.Equal(5, Debug.logged.Count(l => l.StartsWith("PlayGames: unlocked")));
		Assert.Equal(1000, ch.bestScore);
	}

	[Fact]
	public void ButtonsShowPlayGamesOrAskToSignInAndEscapeQuits () {
		Build();
		Do("achievements");
		Do("highscores");
		// Three failures: one from the first launch and one each from the two buttons without an
		// account.
		Assert.Equal(3, Logged("PlayGames: sign-in failed"));
		PlayGameServices.hasAccount = true;
		Do("resume");
		Do("achievements");
		Do("highscores");
		Assert.Equal(1, Logged("PlayGames: achievements"));
		Assert.Equal(1, Logged("PlayGames: leaderboard " + GlobalStates.leaderBoardsID));
		Do("escape");
		Assert.Equal(1, Logged("Application.Quit"));
	}

	[Fact]
	public void RateOpensTheStorePageOfThePlatform () {
		Build();
		// Any platform other than iPhone gets the Google Play page.
		foreach (var (platform, page) in new[] { (RuntimePlatform.Android, "https://play.google.com/"), (RuntimePlatform.IPhonePlayer, "http://itunes.com/"), (RuntimePlatform.LinuxPlayer, "https://play.google.com/") }) {
			Application.platform = platform;
			Do("rate");
			Assert.StartsWith("OpenURL " + page, Debug.logged.Last());
		}
	}

	[Fact]
	public void TheCameraFollowsTwelveUnitsAheadAtItsHeight () {
		Build();
		Transform cam = Camera.main.transform;
		float height = cam.position.y;
		hero.transform.position = new Vector3(50, 0.5f, 0);
		Step(100);
		// 50 + 12 = 62, and 61.9 to 62.1 allows for rounding.
		Assert.InRange(cam.position.x, 61.9f, 62.1f);
		Do("right");
		Step(10);
		Assert.Equal(height, cam.position.y);
	}

	[Fact]
	public void GroundAndObstaclesAreLaidAheadAndCleanedBehind () {
		Build();
		Do("start");
		Step(100);
		float[] blocks = Items("groundBlock").Select(b => b.transform.position.x).OrderBy(x => x).ToArray();
		// Blocks sit exactly 10 units apart, and the last one reaches more than 30 units past the
		// camera.
		for (int i = 1; i < blocks.Length; i++) Assert.Equal(blocks[i - 1] + 10, blocks[i], 3);
		Assert.True(blocks.Last() > Camera.main.transform.position.x + 30);
		Assert.NotNull(GameObject.Find("groundBlock").transform.Cast<Transform>().FirstOrDefault(t => t.name == "groundBlock_stock"));
		Assert.Contains(new[] { "rock", "enemies", "monsters" }.SelectMany(Items), item => item.transform.position.x >= 60);

		// The cleaner takes back a pooled group, bringing its enemies back alive, and leaves an object of no pool.
		Vector3 cleaner = GameObject.Find("Cleaner").transform.position;
		GameObject group = SmartPool.Spawn("enemies");
		// One frame lets the new group's enemies set up before one of them is killed.
		Step(1);
		EnemyBehaviour enemy = group.GetComponentsInChildren<EnemyBehaviour>()[0];
		enemy.died();
		group.transform.position = cleaner;
		GameObject wall = Wall(cleaner);
		Step(1);
		Assert.False(group.activeSelf);
		Assert.False(enemy.isDead);
		// The wall is in no pool, so the cleaner leaves it active.
		Assert.True(wall.activeSelf);
	}

	[Fact]
	public void TouchesAttackOrJumpOnlyInARunAndNotOnAWindow () {
		Build();
		Touch(100);
		Assert.Equal(State.Idle, hero.currentState);
		Do("start");
		Step(5);
		// While a window is showing, a left-side tap does nothing; once it is hidden, the same tap
		// attacks.
		ch.gameOverWindow.SetActive(true);
		Do("tap 100");
		Assert.Equal(State.Running, hero.currentState);
		ch.gameOverWindow.SetActive(false);
		Do("tap 100");
		Assert.Equal(State.Dashing, hero.currentState);
		hero.rollingLastFrame();
		Do("tap 700");
		Assert.Equal(State.Jumping, hero.currentState);
	}

	[Fact]
	public void AClickedRockGoesBackToItsPool () {
		Build();
		GameObject rock = SmartPool.Spawn("rock");
		Do("click rock_clone");
		Assert.False(rock.activeSelf);
		// Names show the pool state: a spawned copy is rock_clone, and one that has been returned
		// is rock_stock.
		Assert.Equal("rock_stock", rock.name);
	}

	[Fact]
	public void PastTheFinishTheEndingKeepsOnlyTheGround () {
		Build();
		Do("start");
		Step(5);
		GameObject rock = Spawn("rock", 20);
		GameObject[] ground = Items("groundBlock");
		// Puts the hero 10 units past 5 * 259200, which is past the finish point this test checks.
		hero.transform.position = new Vector3(5 * 259200 + 10, 0.5f, 0);
		Step(1);
		Assert.Equal(State.Idle, hero.currentState);
		Assert.True(ch.gameEndingWindow.activeSelf);
		Assert.False(rock.activeSelf);
		Assert.All(ground, block => Assert.True(block.activeSelf));
		Touch(700);
		Assert.Equal(State.Idle, hero.currentState);
	}

	[Fact]
	public void GodModeDespawnsPooledObstaclesAndKeepsTheHeroAlive () {
		Build();
		Do("start");
		Step(5);
		// The dev command switches god mode on; the second dev command switches it off again.
		Do("dev");
		GameObject rock = Die();
		Assert.Equal(State.Running, hero.currentState);
		Assert.False(rock.activeSelf);
		GameObject wall = Wall(hero.transform.position + new Vector3(1.2f, 0, 0));
		Step(2);
		Assert.Equal(State.Running, hero.currentState);
		Assert.True(wall.activeSelf);
		// The wall is destroyed first, so that the last death comes from the pooled rock alone.
		Object.Destroy(wall);
		Do("dev");
		Die();
		Assert.Equal(State.Dead, hero.currentState);
	}

	[Fact]
	public void EnemiesWalkAtTheirSpeedAndComeBackAliveAtTheirStart () {
		Build();
		GameObject group = SmartPool.Spawn("enemies");
		group.transform.position = new Vector3(30, 20, 0);
		EnemyBehaviour enemy = group.GetComponentsInChildren<EnemyBehaviour>()[0];
		// The walking speed is copied exactly into velocity.x, while gravity keeps pulling the
		// enemy down, from y = 20.
		enemy.speedX = -2;
		Step(10);
		Assert.Equal(-2, enemy.rigidbody2D.velocity.x);
		Assert.True(enemy.rigidbody2D.velocity.y < -5);
		enemy.died();
		// Spawning puts the enemy back at local (0, 0.5, 0), alive, no longer kinematic and with
		// its box collider on.
		enemy.spawn();
		Assert.Equal(new Vector3(0, 0.5f, 0), enemy.transform.localPosition);
		Assert.False(enemy.isDead || enemy.rigidbody2D.isKinematic);
		Assert.True(enemy.GetComponent<BoxCollider2D>().enabled);
	}
}
