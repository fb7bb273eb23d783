using UnityEngine;

public class DespawnOnClick : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Unity calls this when the object's collider is clicked; it goes back to its pool.
	/// </summary>
	void OnMouseDown() {
		SmartPool.Despawn(this.gameObject);
	}

}
