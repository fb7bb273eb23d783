using UnityEngine;

/// <summary>
/// Looks up the character handler and the SpawnedObjects container by scene name at start.
/// </summary>
public class ButtonClickHandler : MonoBehaviour {
	private bool devToolsOn = false;
	private bool autopilotOn = false;
	private GameObject spawnedObjects;
	public CharacterHandler ch;

	// Use this for initialization
	void Start () {
		ch = GameObject.Find("Character").GetComponent<CharacterHandler>();
		spawnedObjects = GameObject.Find("SpawnedObjects");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Click handlers, passed on to the character handler; the dev button turns GodMode on and off.
	/// </summary>
	public void StartButtonClicked(){
		ch.startButtonPressed();
	}

	public void HighScoresButtonClicked(){
		ch.HighscoresButtonClicked();

	}

	public void DevButtonClicked(){
		devToolsOn = !devToolsOn;
		ch.ninja.GodMode = devToolsOn;

	}
}
