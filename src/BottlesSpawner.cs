/*
 * Spawns a bottle two seconds after start and then keeps spawning, each at a random x between -4
 * and 4 and launched upward. The gap between spawns shrinks as the score rises. Once the game is
 * over, it destroys every bottle and stops rescheduling.
 */
using UnityEngine;

public class BottlesSpawner : MonoBehaviour {
    public Bottle bottlePrefab;
    private MenuInGame menuInGame;

    void Start ()
    {
        Invoke("AddBottle", 2f);
        menuInGame = FindObjectOfType<MenuInGame>();
    }

    void AddBottle()
    {
        // Nothing is rescheduled in this branch, so spawning ends.
        if (menuInGame &&  menuInGame.GetIsGameOver())
        {
            Bottle[] bottles = FindObjectsOfType<Bottle>();
            foreach (Bottle bottle in bottles)
            {
                Destroy(bottle.gameObject);
            }
        }
        else
        {
            if (bottlePrefab)
            {
                float x = Random.Range(-4f, 4f);
                Bottle bottle = Instantiate(bottlePrefab, transform);
                bottle.transform.localPosition = new Vector3(x, 0, 0);
                bottle.UpForce(x);
            }
            int score = BaseGameManager.instance.GetScore();
            // The gap is 2 s at score 0 and 1.6 s at score 2, and it stays at 1 s from score 5 on.
            float delta = Mathf.Max(1f, 2f - score / 5f);
            Invoke("AddBottle", delta);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        var bottle = other.gameObject.GetComponent<Bottle>();
        if (bottle)
        {
            bottle.isActive = true;
        }
    }
}
