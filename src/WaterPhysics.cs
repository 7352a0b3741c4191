using System.Collections.Generic;
using UnityEngine;

public class WaterPhysics : MonoBehaviour
{
    private List<Rigidbody2D> bodies = new List<Rigidbody2D>();

    void Start()
    {
    }

    void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Try to find a Rigidbody2D component on the enter object
        Rigidbody2D otherRb = other.gameObject.GetComponent<Rigidbody2D>();

        if (otherRb)
        {
            // Matched by object name, so renamed or cloned objects get the slower 0.15 scale.
            if (other.gameObject.name == "Bow" || other.gameObject.name == "Arrow")
            {
                otherRb.gravityScale = 0.5f;
            }
            else
            {
                otherRb.gravityScale = 0.15f;
            }
            
            // Sleep then WakeUp forces the body to be re-simulated with the new gravity scale.
            otherRb.Sleep();
            otherRb.WakeUp();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Out of the water, the body falls with the default gravity scale again.
        Rigidbody2D otherRb = other.gameObject.GetComponent<Rigidbody2D>();
        if (otherRb)
        {
            otherRb.gravityScale = 1f;
        }
    }
}
