/*
 * Runs a play session around the ninja character. It turns tap, swipe and key input into jump and
 * dash calls while noInput is false, converts distance run into a score, and handles the start,
 * death, retry and ending screens. dead() saves the best score and total deaths to PlayerPrefs,
 * reports them to Play Games Services when signed in, and paces ads and the retry button. retry()
 * and RetryButtonClicked reset position, spawners and score. Sign-in is tried silently in Start
 * and on resume, with one interactive attempt after a silent failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterHandler : MonoBehaviour {

	private float startingX;

	private CharacterBehaviour activeCharacter;

	public CharacterBehaviour ninja;

	public int score = 0;

	public UILabel stateLabel;

	public UILabel scoreTopRightLabel;


	public GameObject gameOverWindow;
	public GameObject startWindow;

	public GameObject scoreFrame;

	public UILabel bestScoreLabel;
	public UIButton retryButton;

	private CameraController cc;
	
	private ParallaxScroller parallaxScroller1;
	private ParallaxScroller parallaxScroller2;
	private ParallaxScroller parallaxScroller3;

	public Transform smokePrefab;
	public Transform bloodPrefab;

	private GameObject spawnedObjects;

	public GameObject gameEndingWindow;

	private Vector3 startPos;

	public GroundSpawner gp;
	public Spawner obstacleSpawner;

	public AdManager adManager;

	private int deathCount = 0;
	private int deathCountForAds = 0;

	/// <summary>
	/// Score that triggers the ending screen. Since score is distance divided by 5, it is passed
	/// after roughly 1,296,000 units of x travel.
	/// </summary>
	private float finishGameValue = 259200f;

	/// <summary>
	/// Seconds the retry button stays disabled after a death once totalDeaths exceeds 15.
	/// </summary>
	private float retryTimeout = 3f;
	private bool isInRetryTimeout = false;

	private int totalDeaths = 0;
	public int bestScore = 0;
	
	private string bestString = "BEST ";
	private string mString = "m";

	/// <summary>
	/// Blocks all gameplay input. It stays true until the start button is pressed, and is set again
	/// after a death or the ending.
	/// </summary>
	private bool noInput = true;

	private AudioSource backgroundMusic;

	private bool loginAttemptIsSilent;
	/// <summary>
	/// Stored as 0 or 1 in PlayerPrefs. Once it is 1, a failed silent sign-in no longer opens the
	/// interactive prompt.
	/// </summary>
	private int hasAskedToLoginBefore;

	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		activeCharacter = ninja;

		backgroundMusic = GameObject.Find("SoundManager").GetComponent<AudioSource> ();
		spawnedObjects = GameObject.Find("SpawnedObjects");

		cc = Camera.main.GetComponent<CameraController>();

		startPos = ninja.transform.position;

		hasAskedToLoginBefore = PlayerPrefs.GetInt ("hasAskedToLoginBefore", 0);


		totalDeaths = PlayerPrefs.GetInt (GlobalStates.totalDeathsString, 0);
		bestScore = PlayerPrefs.GetInt (GlobalStates.bestScoreString, 0);


		setupGameServices ();


	}

	/// <summary>
	/// Both authentication results are subscribed before the silent attempt, so its outcome is
	/// caught. OnDestroy removes them.
	/// </summary>
	void setupGameServices(){
		GPGManager.authenticationSucceededEvent += loginSuccess;
		GPGManager.authenticationFailedEvent += loginFail;

		loginAttemptIsSilent = true;
		PlayGameServices.attemptSilentAuthentication ();
	}


	void OnApplicationPause (bool pauseStatus)
	{
		if (!pauseStatus) {
			PlayGameServices.attemptSilentAuthentication ();
		}
	}


	void OnDestroy () {
		GPGManager.authenticationSucceededEvent -= loginSuccess;
		GPGManager.authenticationFailedEvent -= loginFail;
	}

	public void loginSuccess(string userID){
		H.print("---------------loginSuccess(string userID)");
	}

	/// <summary>
	/// A silent failure with no earlier prompt tries an interactive sign-in once. If that also
	/// fails, the flag is saved so later silent failures stay silent. A silent failure after the
	/// flag is set does nothing.
	/// </summary>
	public void loginFail(string userID){
		if (loginAttemptIsSilent && hasAskedToLoginBefore == 0) {
			loginAttemptIsSilent = false;
			PlayGameServices.authenticate ();
		} else if (!loginAttemptIsSilent) {
			hasAskedToLoginBefore = 1;
			PlayerPrefs.SetInt ("hasAskedToLoginBefore", hasAskedToLoginBefore);
			PlayerPrefs.Save ();
		}
	}

	public void AchievmentsButtonPressed () {
		if (PlayGameServices.isSignedIn()) {
			PlayGameServices.showAchievements ();
		} else {
			PlayGameServices.authenticate ();
		}
	}

	public void RateButtonPressed () {
		
		if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.telralio.ninjazombiepandarun");
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL ("http://itunes.com/apps/ninjazombiepandarun");
		} else {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.telralio.ninjazombiepandarun");
		}
	}

	public void HighscoresButtonClicked () {
		if (PlayGameServices.isSignedIn()){
			PlayGameServices.showLeaderboard (GlobalStates.leaderBoardsID, GPGLeaderboardTimeScope.AllTime);
		} else {
			PlayGameServices.authenticate ();
		}
		

	}

	/// <summary>
	/// Runs only when the score beats the stored best, so it must come before bestScoreIncrease in
	/// dead(). Each threshold from 30 to 1000 unlocks its own achievement, so a score of 320
	/// unlocks the first three.
	/// </summary>
	private void checkForAchievments(){

		if (score > bestScore && PlayGameServices.isSignedIn()) {

			if(score >= 30)			PlayGameServices.unlockAchievement(GlobalStates.ach1, true);
			if(score >= 100)		PlayGameServices.unlockAchievement(GlobalStates.ach2, true);
			if(score >= 300)		PlayGameServices.unlockAchievement(GlobalStates.ach3, true);
			if(score >= 500)		PlayGameServices.unlockAchievement(GlobalStates.ach4, true);
			if(score >= 1000)		PlayGameServices.unlockAchievement(GlobalStates.ach5, true);
			

		}
	

	}
		
	private void totalDeathsIncrease (){
		totalDeaths++;
		GA.API.Design.NewEvent("Deaths", totalDeaths );
		PlayerPrefs.SetInt (GlobalStates.totalDeathsString, totalDeaths);
		PlayerPrefs.Save ();

	}

	private void bestScoreIncrease (int increaseTo){
		bestScore = increaseTo;

		PlayerPrefs.SetInt (GlobalStates.bestScoreString, bestScore);
		PlayerPrefs.Save ();
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape)) 
		{ 
			// activate exit option
			Application.Quit(); 
		}

		// Escape quits even when input is blocked, but the arrow keys only act during a run.
		if (noInput) return;
		if (Input.GetKeyDown("left")) {

			ninja.dash();
		} else if (Input.GetKeyDown("right")) {

			ninja.jump();
		}

	}

	void FixedUpdate() {
		// Score is whole distance units from startingX divided by 5, and it never drops; e.g. a
		// start at 10 and x at 62 gives 52 / 5 = 10.
		int actScore = (int) ((activeCharacter.transform.position.x - startingX) / 5);
		if (actScore > score) score = actScore;
		

		// The ending is skipped while Idle, and startGameEnding sets Idle, so it starts only once.
		if (score > finishGameValue && !ninja.currentState.Equals(CharacterBehaviour.PlayerState.Idle)) {
			startGameEnding();
		}

		updateScore();

	
	}
	
	private void startGameEnding() {
		// GetComponentsInChildren includes the parent itself, so the parent is removed before
		// despawning. Ground block clones and unpooled objects are left in place.
		List<Transform> childTransforms = new List<Transform>( spawnedObjects.GetComponentsInChildren<Transform>() );
		childTransforms.Remove( spawnedObjects.transform ); //.GetComponentsInChildren fix

		foreach (Transform child in childTransforms)
		{
			GameObject destroyMePLS = child.gameObject;

			if (destroyMePLS.name != GlobalStates.groundBlock_clone && SmartPool.GetPoolByItem(destroyMePLS))
				SmartPool.Despawn(destroyMePLS);
			else
			{
				//Don't destroy
			}
		}
		
		
		ninja.currentState = CharacterBehaviour.PlayerState.Idle;

		noInput = true;
		gameEndingWindow.SetActive(true);
	}

	public void leftTap(){
		if (noInput) return;

		activeCharacter.dash();
		return;
	}

	public void swipeRight () {
		if (noInput) return;
		activeCharacter.dash();
	}
	public void rightTap() {
		if (noInput) return;

		activeCharacter.rightTap();

	}
	
	private void switchToFrom(CharacterBehaviour cbTo, CharacterBehaviour cbFrom) {
		cbTo.switchedToThisCharacter(cbFrom);
		
		cbFrom.gameObject.SetActive(false);
		cbTo.gameObject.SetActive(true);
		
		activeCharacter=cbTo;
		// A jump in progress is kept; any other state becomes Running.
		if (!activeCharacter.currentState.Equals(CharacterBehaviour.PlayerState.Jumping))
			activeCharacter.currentState = CharacterBehaviour.PlayerState.Running;
		
		cc.player1 = activeCharacter.transform;
		
		parallaxScroller1.scrollWithRespectTo = activeCharacter.rigidbody2D;
		parallaxScroller2.scrollWithRespectTo = activeCharacter.rigidbody2D;
		parallaxScroller3.scrollWithRespectTo = activeCharacter.rigidbody2D;
	}
	

	public IEnumerator initNewChar() {
		yield return 0;
	
	}

	public void startButtonPressed (){
		backgroundMusic.volume = 0.8f;
		ninja.currentState = CharacterBehaviour.PlayerState.Running;
		startWindow.SetActive(false);
		startingX = activeCharacter.transform.position.x;
		score = 0;
		noInput = false;
	}

	public void retry() {
		backgroundMusic.volume = 0.8f;
	
		ninja.transform.position = startPos;
		scoreFrame.SetActive(true);
		activeCharacter.currentState = CharacterBehaviour.PlayerState.Running;
		gameOverWindow.SetActive(false);
		Settings.SPAWN_ITEMS = true;
		startingX = activeCharacter.transform.position.x;
		score = 0;
		noInput = false;
		// Resets both spawners and removes the banner shown on death.
		gp.retry ();
		obstacleSpawner.retry ();

		adManager.destroyBanner ();
	}
	
	private void updateStateLabel() {
		string state = activeCharacter.currentState.ToString();
	}
	
	private void updateScore() {
		scoreTopRightLabel.text = score.ToString () + mString;
	}

	private void updateHighscore (){
		if (PlayGameServices.isSignedIn()) 
			PlayGameServices.submitScore(GlobalStates.leaderBoardsID, bestScore);
		
	}
	
	public void dead() {
		backgroundMusic.volume = 0.4f;
	
		gameOverWindow.SetActive(true);

		checkForAchievments ();

		Settings.SPAWN_ITEMS = false;
		noInput = true;

		// checkForAchievments has already compared against the old best, and only now is the new
		// best saved and submitted to the leaderboard.
		if (score > bestScore) {
			bestScoreIncrease(score);
			updateHighscore ();
		}
		bestScoreLabel.text = bestString + bestScore + mString;

		totalDeathsIncrease ();


		// The first 15 deaths ever allow an immediate retry with no ads. Later deaths show a
		// banner, try an interstitial on every 9th of them, and disable retry for retryTimeout
		// seconds through Invoke by method name. The ad counter resets only when
		// showInterstitialAd returns true, so a missed ad is tried again on the next death.
		if (totalDeaths <= 15) {
			retryButton.isEnabled = true;
		} else  {
			deathCount++;
			deathCountForAds++;
			if (deathCountForAds >= 9) {
				if (adManager.showInterstitialAd())
					deathCountForAds = 0;
			}



			adManager.showAd ();
			isInRetryTimeout = true;
			if (retryButton.isEnabled)
				retryButton.isEnabled = false;
			Invoke ("enableRetryButton", retryTimeout);
		}

	}

	public void enableRetryButton (){
		retryButton.isEnabled = true;
		isInRetryTimeout = false;
	}

	public void killedEnemy(Vector3 spawnBloodAt) {
		Instantiate(bloodPrefab, spawnBloodAt, Quaternion.identity);
	}

	public void RetryButtonClicked () {
		List<Transform> childTransforms = new List<Transform>( spawnedObjects.GetComponentsInChildren<Transform>() );
		childTransforms.Remove( spawnedObjects.transform ); //.GetComponentsInChildren fix

		foreach (Transform child in childTransforms)
		{
			GameObject destroyMePLS = child.gameObject;

			// Unlike startGameEnding, this also keeps objects whose names end with
			// GlobalStates.stock.
			if (destroyMePLS.name != GlobalStates.groundBlock_clone && !destroyMePLS.name.EndsWith(GlobalStates.stock) && SmartPool.GetPoolByItem(destroyMePLS))
				SmartPool.Despawn(destroyMePLS);
			else
			{
				//Don't destroy
			}
		}

		retry ();
		// Disabled right after retry so it stays off during the run. dead() turns it back on,
		// either at once or after the timeout.
		retryButton.isEnabled = false;
	}



}
