/*
 * Removes anything that enters this trigger, and costs a life for each Bottle when a bottles game
 * manager is present.
 */
using UnityEngine;

public class RemoveToContact : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        var gameManager = BaseGameManager.instance.GetBottlesGameManager();
        if (other.gameObject.tag == "Bottle" && gameManager)
        {
            gameManager.DecreaseLive();
        }
        // This runs for every entering object, whatever its tag.
        Destroy(other.gameObject);
    }
}
