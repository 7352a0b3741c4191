/*
 * A bottle that breaks on its first contact with an Arrow-tagged object, through either a trigger
 * or a collision. Breaking adds score and one diamond, explodes the bottle, pushes the explosion
 * out from the arrow's position and destroys the bottle. UpForce launches it upward with a random
 * spin.
 */
using UnityEngine;

public class Bottle : MonoBehaviour {
    private bool isBreak;
    private Explodable explodable;
    private ExplosionForce explosionForce;

    [HideInInspector]
    public bool isActive;

    // Use this for initialization
    void Start ()
    {
        explodable = GetComponent<Explodable>();
        explosionForce = GetComponent<ExplosionForce>();
        explodable.fragmentInEditor();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Destroy takes effect at the end of the frame, so this flag stops a second contact from
        // scoring twice.
        if (isBreak) return;

        if (other.gameObject.tag == "Arrow")
        {
            Debug.Log("Bottle OnTriggerEnter2D");

            isBreak = true;

            BaseGameManager.instance.IncScore();
            MenuInGame menuInGame = FindObjectOfType<MenuInGame>();
            if (menuInGame)
            {
                menuInGame.AddPlusDiamonds(1, transform.position);
            }

            explodable.explode();
            explosionForce.doExplosion(other.transform.position);
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Solid collisions take the same path as triggers.
        OnTriggerEnter2D(coll.collider);
    }

    public void UpForce(float x)
    {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        // The body must be dynamic for the force to move it.
        body.bodyType = RigidbodyType2D.Dynamic;
        // The integer overloads exclude the maximum, so lift is 650 to 869 and spin is -300 to
        // 299.
        body.AddForce( new Vector2( 0,  Random.Range(650, 870) ) );
        body.angularVelocity = Random.Range(-300, 300);
    }
}
