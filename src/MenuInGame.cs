/*
 * Shows the running score and ends the round once. AddPlusDiamonds credits the diamonds through
 * BaseGameManager and spawns a +N popup. GameOver is guarded by isGameOver. It fills the game-over
 * panel with the score, and in multiplayer it also sets the result text and leaves the room. It
 * then disables the game manager, submits the score for the mode and may show an ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuInGame : MonoBehaviour {
    public PlayMode playMode;

    public Text scoreText;

    public GameObject panelGameOver;
    public Text textGameOverScore;
    public Text textGameOverResult;

    public PlusDiamonds prefabPlusDiamonds;

    private bool isGameOver;

    public void RefreshScoreText(int score) {
        scoreText.text = score.ToString();
    }

    public void AddPlusDiamonds(int count, Vector3 position) {
        BaseGameManager.instance.IncDiamonds(count);
        PlusDiamonds plus = Instantiate(prefabPlusDiamonds, position, Quaternion.identity);
        plus.SetCountDiamonds(count);
        // The popup is destroyed 1 s after it appears.
        Destroy(plus.gameObject, 1f);
    }

    /// <summary>
    /// Only the first call counts: a death may report game over twice.
    /// </summary>
    public void GameOver(bool isWin) {
        if (isGameOver) {
            return;
        }
        isGameOver = true;

        // The score is read before Disabled runs.
        int score = BaseGameManager.instance.GetScore();
        panelGameOver.SetActive(true);
        textGameOverScore.text = score.ToString();

        if (playMode == PlayMode.Multiplayer) {
            textGameOverResult.text = isWin ? "You win" : "You lose";
            MultiplayerController.instance.Leave();
        }

        BaseGameManager.instance.Disabled();
        GooglePlayServicesManager.instance.SubmitScore(playMode, score);
        AdmobManager.instance.TryShowFullscreenAd();
    }

    public bool GetIsGameOver() {
        return isGameOver;
    }
}
