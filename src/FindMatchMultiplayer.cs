/*
 * Starts matchmaking when the scene loads. ClickBack leaves the match and returns to MainMenu, and
 * Play loads PlayMultiplayer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FindMatchMultiplayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
        MultiplayerController.instance.StartMatchMaking();
    }

    public void ClickBack()
    {
        MultiplayerController.instance.Leave();
        SceneManager.LoadScene("MainMenu");
    }

    public void Play()
    {
        SceneManager.LoadScene("PlayMultiplayer");
    }
}
