/*
 * Once the object starts, loads the MoreGames scene additively, so the current scene stays loaded.
 */
using UnityEngine;

public class LoadMoreGamesScene : MonoBehaviour
{
    public bool needShowFullscreenGame = true;
    void Start()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("MoreGames", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }
}
