/*
 * Holds a RagdollRefreshJointsScript reference and checks collisions for the Arrow tag.
 */
using UnityEngine;

public class ContactWithRagdoll : MonoBehaviour {
	public RagdollRefreshJointsScript rr;


	void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.gameObject.tag=="Arrow")
		{
		}
	}
}
