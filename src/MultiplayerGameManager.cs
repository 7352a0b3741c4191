/*
 * Game manager for a networked round; enemy is the opponent's archer.
 */
using UnityEngine;

public class MultiplayerGameManager : BaseGameManager {
    public RagdollWithBow enemy;

    public override void PrintType() {
        Debug.Log("TYPE = MultiplayerGameManager");
    }
}
