/*
 * Holds the listed games and one mini game picked at random by index. Each new instance replaces
 * the static one.
 */
using UnityEngine;

public class MoreGamesManager : MonoBehaviour {
    public static MoreGamesManager instance = null;

    public GameInfo[] games;
    public GameInfo miniGame;

    private void Awake() {
        instance = this;
    }

    public void ResetMiniGame() {
        miniGame = games[Random.Range(0, games.Length)];
        Debug.Log("MoreGamesManager miniGame = " + miniGame.name);
    }
}
