/*
 * On click, a button either loads the MoreGamesScrollOnly scene or opens an external address,
 * depending on typeButton. When a RandomMiniButton is destroyed, it resets MoreGamesManager's mini
 * game. Start destroys the object on its first frame, which triggers that reset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonMoreGames : MonoBehaviour
{
    public TypeMoreGamesButton typeButton;
    public Image imageMiniPreview;

    private void OnDestroy()
    {
        if (typeButton == TypeMoreGamesButton.RandomMiniButton)
        {
            MoreGamesManager.instance.ResetMiniGame();
        }
    }

    void Start()
    {
        Destroy(gameObject);
    }

    public void Click()
    {
        if (typeButton == TypeMoreGamesButton.AddedOnlyScrollScene)
        {
            // Additive mode keeps the current scene loaded underneath.
            SceneManager.LoadScene("MoreGamesScrollOnly", LoadSceneMode.Additive);
        }
        else if(typeButton == TypeMoreGamesButton.RandomMiniButton)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.minigame");
        }
    }
}
