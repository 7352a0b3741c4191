/*
 * Connects the real-time match to the game. It starts quick matchmaking, flags the match as
 * running and opens the game through FindMatchMultiplayer when a room connects, and clears the
 * flag on leaving. Shots travel as 17-byte touch messages: SendMyUpdate writes them, and
 * OnRealTimeMessageReceived replays received ones on the multiplayer enemy with x mirrored. The
 * first instance is kept across scene loads.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

public class MultiplayerController : MonoBehaviour, RealTimeMultiplayerListener {
    public static MultiplayerController instance = null;

    public bool isStartMultiplayerMatch;
    public RagdollWithBow player1;

    private void Awake() {
        // A later copy destroys its whole object, not just this component.
        if (instance == null) {
            Debug.Log("MultiplayerController init");
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Debug.Log("MultiplayerController already init");
            Destroy(gameObject);
        }
    }

    public void StartMatchMaking() {
        // Exactly one opponent (minimum and maximum both 1) with variant 0. This object receives
        // the room callbacks.
        PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, 0, this);
    }

    public void Leave() {
        PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        isStartMultiplayerMatch = false;
    }

    /// <summary>
    /// One byte for the touch type (1 began, 2 moved, 3 ended), then the four floats.
    /// </summary>
    public void SendMyUpdate(int type, float startX, float startY, float endX, float endY) {
        // 17 bytes: the type byte plus four 4-byte floats.
        byte[] bytes = new byte[17];
        bytes[0] = (byte)type;
        System.BitConverter.GetBytes(startX).CopyTo(bytes, 1);
        System.BitConverter.GetBytes(startY).CopyTo(bytes, 5);
        System.BitConverter.GetBytes(endX).CopyTo(bytes, 9);
        System.BitConverter.GetBytes(endY).CopyTo(bytes, 13);
        // Sent unreliably, so a lost touch message is not resent.
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, bytes);
    }

    public void OnRoomConnected(bool success) {
        if (success) {
            isStartMultiplayerMatch = true;
            // Expects a FindMatchMultiplayer in the current scene.
            FindObjectOfType<FindMatchMultiplayer>().Play();
        } else {
            Debug.Log("MultiplayerController room not connected");
        }
    }

    public void OnLeftRoom() {
        isStartMultiplayerMatch = false;
    }

    /// <summary>
    /// The opponent stands on the other side, so x values are mirrored.
    /// </summary>
    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) {
        // Messages that arrive outside a multiplayer round, or with no enemy set, are ignored.
        MultiplayerGameManager gameManager = BaseGameManager.instance ? BaseGameManager.instance.GetMultiplayerGameManager() : null;
        if (!gameManager || !gameManager.enemy) {
            return;
        }
        RagdollWithBow enemy = gameManager.enemy;

        // Type 1 uses the start point, while 2 and 3 use the end point; other types do nothing. A
        // start of (3.5, 1) reaches the enemy as (-3.5, 1).
        int type = data[0];
        float startX = System.BitConverter.ToSingle(data, 1);
        float startY = System.BitConverter.ToSingle(data, 5);
        float endX = System.BitConverter.ToSingle(data, 9);
        float endY = System.BitConverter.ToSingle(data, 13);

        if (type == 1) {
            enemy.TouchBegan(new Vector2(-startX, startY), false);
        } else if (type == 2) {
            enemy.TouchMoved(new Vector2(-endX, endY), false);
        } else if (type == 3) {
            enemy.TouchEnded(new Vector2(-endX, endY), false);
        }
    }
}
