using UnityEngine;

public class Settings {

	// Spawner lays obstacles and enemies only while this is on.
	public static bool SPAWN_ITEMS = false;
}
