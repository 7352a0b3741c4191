/*
 * Base for figures arrows can hit: three blood templates, a death flag and a contact handler
 * taking a force.
 */
using UnityEngine;

public abstract class BaseRagdoll : MonoBehaviour {
    public GameObject prefabBloodMax;
    public GameObject prefabBloodMiddle;
    public GameObject prefabBloodMin;

    [HideInInspector]
    public bool isDead;

    public abstract void ContactWithArrow(Arrow arrow, Collision2D coll, float forcePower);
}
