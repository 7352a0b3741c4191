/*
 * Drives a fired arrow. Shoot makes its body dynamic and pushes it. Update turns it along its
 * velocity and removes it once it falls below y = -30. The first collision hands the hit to an
 * Apple or a ragdoll component; if neither is found, it plays a sound and removes the arrow after
 * five seconds. In every case the arrow is then pinned to what it hit.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arrow : MonoBehaviour
{
    public float forcePower = 40;
    public GameObject trailGameObject;
    /// <summary>
    /// Set on the first collision. It blocks further hit handling and rotation, and IsConnect
    /// reports it.
    /// </summary>
    private bool isHingeJoint = false;
    Rigidbody2D rigBody2D;
    Animator animator;
    public AudioClip soundConnect;

    public SpriteRenderer spriteRenderer1;
    public SpriteRenderer spriteRenderer2;
    public SpriteRenderer spriteRenderer3;

    void Awake()
    {
        rigBody2D = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (transform.position.y < -30)
        {
            Destroy(gameObject);
        }

        // Zero velocity is skipped so an arrow at rest keeps its last heading. For example, a
        // velocity of (1, 1) gives 45 degrees.
        if (!isHingeJoint && rigBody2D.velocity != Vector2.zero)
        {
            Vector2 v = rigBody2D.velocity;
            float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
            transform.eulerAngles = new Vector3(0, 0, angle);
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (isHingeJoint)
        {
            return;
        }
        if (trailGameObject)
        {
            trailGameObject.SetActive(false);
        }

        // Apple is looked up on the hit object only, while ragdolls are also looked up on its
        // parents, so a hit on any limb reaches the ragdoll.
        Apple apple = coll.gameObject.GetComponent<Apple>();
        if (apple)
        {
            apple.ContactWithArrow(this, coll);
        }
        else
        {
            RagdollWithBow ragdollWithBow =
                coll.gameObject.GetComponentInParent<RagdollWithBow>();
            if (ragdollWithBow)
            {
                ragdollWithBow.ContactWithArrow(this, coll, forcePower);
            }
            else
            {
                RagdollWithApple ragdollWithApple =
                    coll.gameObject.GetComponentInParent<RagdollWithApple>();
                if (ragdollWithApple)
                {
                    ragdollWithApple.ContactWithArrow(this, coll, forcePower);
                }
                else
                {
                    if (SoundManager.instance.isSound)
                    {
                        GetComponent<AudioSource>().PlayOneShot(soundConnect);
                    }
                    Destroy(gameObject, 5);
                }
            }
        }


        // Every branch reaches this point. The arrow is joined to the hit body, and its swing is
        // limited to between -2 and 2 degrees. A collider without a rigidbody leaves connectedBody
        // null, which holds the arrow to a fixed world point.
        animator.SetTrigger("end");
        HingeJoint2D hj = gameObject.AddComponent<HingeJoint2D>();
        hj.connectedBody = coll.rigidbody;
        // This point is one unit along local x, the flight direction that Update set.
        hj.anchor = Vector2.right;


        JointAngleLimits2D limits = new JointAngleLimits2D();
        limits.min = -2;
        limits.max = 2;
        hj.limits = limits;

        // Unity derives the connected anchor from the current positions, so the arrow stays where
        // it struck.
        hj.autoConfigureConnectedAnchor = true;

        // The layer change stops further contacts, and disabling stops Update, so a stuck arrow is
        // not removed at y < -30.
        isHingeJoint = true;
        LayerToIgnoreAll();
        enabled = false;
    }

    public void Shoot(Vector2 force)
    {
        animator.SetTrigger("fly");
        // AddForce does not move a kinematic body, so this must come first.
        rigBody2D.isKinematic = false;
        rigBody2D.AddForce(force);
    }

    public void LayerToIgnoreAll()
    {
        gameObject.layer = LayerMask.NameToLayer("IgnoreAllCollisions");
    }

    public bool IsConnect()
    {
        return isHingeJoint;
    }

    public void RefreshView(Sprite s1, Sprite s2, Sprite s3)
    {
        spriteRenderer1.sprite = s1;
        spriteRenderer2.sprite = s2;
        spriteRenderer3.sprite = s3;
    }
}
