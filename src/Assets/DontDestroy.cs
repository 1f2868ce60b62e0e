/*
 * Keeps its game object alive across scene loads by calling DontDestroyOnLoad in Awake.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {
	private bool spawned = false;

	private void Awake() {
		if (!spawned) {
			spawned = true;
			DontDestroyOnLoad(this.gameObject);
		} else {
			DestroyImmediate(this.gameObject);
		}
	}
}
