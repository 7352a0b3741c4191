/*
 * When an arrow hits the apple, it scores, shows and credits the diamond reward, moves the cart,
 * then removes the apple.
 */
using UnityEngine;

public class Apple : MonoBehaviour {
    public void ContactWithArrow(Arrow arrow, Collision2D coll) {
        AppleGameManager gameManager = BaseGameManager.instance.GetAppleGameManager();
        gameManager.IncScore();
        FindObjectOfType<MenuInGame>().AddPlusDiamonds(gameManager.countAddedDiamonds, transform.position);
        gameManager.MoveTelega();
        Destroy(gameObject);
    }
}
