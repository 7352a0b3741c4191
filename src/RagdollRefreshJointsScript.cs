/*
 * Fixes the 2D ragdoll's hinge limits at wake-up by turning them into angles relative to each
 * part's pose. It also lets callers switch every body in the hierarchy between kinematic and
 * dynamic.
 */
using UnityEngine;

public class RagdollRefreshJointsScript : MonoBehaviour
{
    private Animator animator;
    void Awake()
    {        
        recurseFixJointsLimit(transform);
        animator = GetComponent<Animator>();
    }
    void recurseFixJointsLimit(Transform obj)
    {
        HingeJoint2D hingeJoint2D = obj.GetComponent<HingeJoint2D>();
        if (hingeJoint2D)
        {
            JointAngleLimits2D limit = hingeJoint2D.limits;
            // Adds the part's local z rotation. For example, limits -30..45 on a part rotated 200
            // become 170..245, and 245 wraps to -115.
            float angleCorrection = obj.transform.localEulerAngles.z;
            limit.min = fixedAngle(limit.min + angleCorrection);
            limit.max = fixedAngle(limit.max + angleCorrection);

            //xử lý 1 số vật thể bị ngược scale thì limit cũng bị ngược theo
            if (transform.localScale.x < 0)
            {
                limit.min = fixedAngle(-limit.min);
                limit.max = fixedAngle(-limit.max);
            }

            //nếu limit min > max thì đảo vị trí cho nhau
            if (limit.min > limit.max)
            {
                // In the example above, 170..-115 ends as -115..170.
                float tmp = limit.min;
                limit.min = limit.max;
                limit.max = tmp;
            }
            hingeJoint2D.limits = limit;

        }

        foreach (Transform child in obj)
            recurseFixJointsLimit(child);
    }

    /// <summary>
    /// Shifts by whole turns into -180..180: 540 becomes 180 and -190 becomes 170.
    /// </summary>
    private float fixedAngle(float value)
    {
        while (value > 180f)
            value -= 360f;


        while (value < -180f)
            value += 360f;


        return value;
    }

    public void EnablePhysic()
    {
        // The animator is turned off first so it stops driving the bones that physics now moves.
        animator.enabled = false;
        RecursePhysicsOffOn(transform, true);
    }

    public void DisablePhysic()
    {
        // Only the bodies change here; the animator is left as it is.
        RecursePhysicsOffOn(transform, false);
    }

    private void RecursePhysicsOffOn(Transform obj, bool value)
    {
        Rigidbody2D rigidbody2D = obj.GetComponent<Rigidbody2D>();
        if (rigidbody2D)
        {
            if (value)
                rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            else
                rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
        }

        foreach (Transform child in obj)
            RecursePhysicsOffOn(child, value);
    }
}
