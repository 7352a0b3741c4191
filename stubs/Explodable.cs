// Stand-in for the Explodable asset: breaks an object into fragment bodies and pushes bodies away from a point.
using System.Collections.Generic;
using UnityEngine;

public class Explodable : MonoBehaviour {
    public int fragmentCount = 3;
    public float fragmentLifetime = 3f;

    private readonly List<GameObject> fragments = new List<GameObject>();

    // Makes the fragments as inactive children, ready to be thrown by explode().
    public void fragmentInEditor() {
        fragments.Clear();
        for (int i = 0; i < fragmentCount; i++) {
            GameObject fragment = new GameObject("fragment");
            fragment.SetActive(false);
            fragment.AddComponent<Rigidbody2D>();
            fragment.AddComponent<Collider2D>();
            fragment.transform.parent = transform;
            fragment.transform.localPosition = new Vector3((i - (fragmentCount - 1) / 2f) * 0.1f, 0, 0);
            fragments.Add(fragment);
        }
    }

    // Frees the fragments into the scene; each is removed after a few seconds.
    public void explode() {
        foreach (GameObject fragment in fragments) {
            if (!fragment) {
                continue;
            }
            fragment.transform.parent = null;
            fragment.SetActive(true);
            Destroy(fragment, fragmentLifetime);
        }
        fragments.Clear();
    }
}

public class ExplosionForce : MonoBehaviour {
    public float force = 50f;
    public float radius = 5f;

    // Pushes every active body within radius of position away from it.
    public void doExplosion(Vector3 position) {
        foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) {
            Vector3 offset = body.transform.position - position;
            float distance = offset.magnitude;
            if (distance > radius || distance == 0f) {
                continue;
            }
            body.AddForce(offset.normalized * force);
        }
    }
}
