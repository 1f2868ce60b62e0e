// A stand-in for Unity's UnityEngine.UI and UnityEngine.SceneManagement, not Unity: the members that the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Text : Component { public string text; }
	/// <summary>
	/// Starts at 1, unlike Unity's 0.
	/// </summary>
	public class Slider : Component { public float value = 1; }

	// A click calls method on target, as the listener that a scene wires to onClick.
	public class Button : Component {
		public bool interactable = true;
		public MonoBehaviour target;
		public string method;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// The scenes of the build, by name, each with what builds it.
		public static Dictionary<string, Action> scenes = new();
		internal static string next;
		public static void LoadScene(string sceneName) => next = sceneName;
	}
}
