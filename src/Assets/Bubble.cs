using UnityEngine;

public class Bubble : MonoBehaviour {
	public int value = 25;
	private GameManager gm;

	void Start() {
		gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();
	}

	public void Clicked() {
		// The amount goes through resourcesToGain, set before the call.
		gm.resourcesToGain = value;
		gm.GainResources();
		Destroy(this.gameObject);
	}
}
