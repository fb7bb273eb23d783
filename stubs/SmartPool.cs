// A working replacement for the SmartPool plug-in: a pool keeps its items as children, spawning from the stock of
// inactive ones, or from a copy of the prefab when there are none.
using System.Linq;
using UnityEngine;

public class SmartPool : MonoBehaviour {
	public string poolName;
	public GameObject prefab;

	public static GameObject Spawn (string poolName) {
		SmartPool pool = GameObject.all.Select(g => g.GetComponent<SmartPool>()).First(p => p != null && p.poolName == poolName);
		GameObject item = pool.transform.Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(g => !g.activeSelf);
		if (item == null) {
			item = (GameObject)Instantiate(pool.prefab);
			item.transform.parent = pool.transform;
		}
		item.name = pool.prefab.name + "_clone";
		item.SetActive(true);
		return item;
	}

	// An object of no pool is left alone.
	public static void Despawn (GameObject item) {
		SmartPool pool = GetPoolByItem(item);
		if (pool == null) return;
		item.SetActive(false);
		item.name = pool.prefab.name + "_stock";
	}

	public static SmartPool GetPoolByItem (GameObject item) => item.transform.parent == null ? null : item.transform.parent.GetComponent<SmartPool>();
}
