using UnityEngine;
using UnityEngine.SceneManagement;

public class StartButton : MonoBehaviour
{
    //if Start clicked, go to battle screen
    public void Clicked() {
        // This name must match the Battle scene in the build settings.
        SceneManager.LoadScene("Battle");
    }
}
