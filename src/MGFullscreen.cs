/*
 * Runs the MoreGamesFullscreen scene: it shows a preview of one game, opens that game's URL on
 * click, and unloads the scene on close. A static flag makes the scene close itself at Start on
 * every load after the first in an app run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MGFullscreen : MonoBehaviour {
    public Animator animator;
    public MoreGamesScroll scroll;
    public Image imageBkg;
    public Image imageGamePreview;
    private GameInfo gameInfo;

    /// <summary>
    /// Static, so it keeps its value across scene loads; the first Start sets it to true.
    /// </summary>
    private static bool isShowThis = false;

    void Start() {
        // On the first load, both images stay hidden until ShowFullscreenGame; on later loads the
        // scene unloads at once.
        if (isShowThis) {
            ClickClose();
        } else {
            imageBkg.gameObject.SetActive(false);
            imageGamePreview.gameObject.SetActive(false);
        }
        isShowThis = true;
    }

    public void HideMoreGames() {
        SceneManager.UnloadScene("MoreGamesFullscreen");
    }

    public void ShowMoreGames() {
        MoreGamesTryThisGame tryThisGame = FindObjectOfType<MoreGamesTryThisGame>();
        if (tryThisGame) {
            tryThisGame.HidePopup();
        }
    }

    public void ShowFullscreenGame(GameInfo info, Sprite s) {
        Debug.Log("Fullscreen sprite = " + s);
        // Stored for ClickGame, so it must be set before a click.
        gameInfo = info;
        imageGamePreview.sprite = s;

        imageBkg.gameObject.SetActive(true);
        imageGamePreview.gameObject.SetActive(true);
    }

    public void ClickClose() {
        SceneManager.UnloadScene("MoreGamesFullscreen");
    }

    public void ClickGame() {
        // If ShowFullscreenGame has not run, gameInfo is null and this line throws.
        Application.OpenURL(gameInfo.url);
        ClickClose();
    }
}
