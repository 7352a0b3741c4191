/*
 * Bottles-mode manager with three lives. Each lost life turns one icon to a second colour and
 * rotates it 180 degrees, and losing the last life ends the game through MenuInGame. Enabled and
 * Disabled show or hide panelLives.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottlesGameManager: BaseGameManager  {
    public GameObject panelLives;
    public Image imageTry1;
    public Image imageTry2;
    public Image imageTry3;


    /// <summary>
    /// Starts at 3, and only DecreaseLive changes it.
    /// </summary>
    private int countLives = 3;

    public override void PrintType() {
        Debug.Log("TYPE = BottlesGameManager");
        TryCast();
    }

    public override void Start() {
        base.Start();
        // All three icons start in the unused state.
        SetActive(imageTry1, false);
        SetActive(imageTry2, false);
        SetActive(imageTry3, false);
    }

    public override void Disabled() {
        panelLives.SetActive(false);
        Debug.Log("BottlesGameManager Disabled");
    }

    public override void Enabled() {
        Debug.Log("BottlesGameManager Enabled");
        panelLives.SetActive(true);
    }

    /// <summary>
    /// False gives the first colour at 0 degrees; true gives the lost-life colour at 180 degrees.
    /// </summary>
    private void SetActive(Image img, bool value) {
        Color col = new Color(0.6117647f, 0.7294118f, 0.7764706f);
        int angle = 0;
        if (value) {
            col = new Color(0.9058824f, 0.3568628f, 0.3529412f);
            angle = 180;
        }
        img.rectTransform.localEulerAngles = new Vector3(0, 0, angle);
        img.color = col;
    }

    public void DecreaseLive() {
        // Trace: the first call goes from 3 to 2 and marks imageTry1, and the third reaches 0,
        // marks imageTry3 and calls GameOver(true). Later calls go below zero, mark nothing new
        // and call GameOver again.
        countLives--;
        if (countLives == 2) {
            SetActive(imageTry1, true);
        } else if (countLives == 1) {
            SetActive(imageTry2, true);
        } else if (countLives == 0) {
            SetActive(imageTry3, true);
        }

        if (countLives <= 0) {
            MenuInGame menuInGame = FindObjectOfType<MenuInGame>();
            if (menuInGame) {
                menuInGame.GameOver(true);
            }
        }
    }
}
