/*
 * Creates the music object when none tagged Sound exists, and shows or hides the instructions
 * panel.
 */
using UnityEngine;

public class Instructions : MonoBehaviour {
    public GameObject instructions;
	public GameObject music;
	
	void Start() {
		if (GameObject.FindGameObjectWithTag("Sound") == null) {
			Instantiate(music);
		}
	}

    public void Clicked() {
        instructions.SetActive(true);
    }

    public void Close() {
        instructions.SetActive(false);
    }
}
