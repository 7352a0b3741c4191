/*
 * Registers itself as the apple game's enemy. On the first arrow hit, it ends the game through the
 * in-game menu, hands the struck ragdoll to physics, pushes the hit body and spawns blood.
 */
using UnityEngine;

public class RagdollWithApple : BaseRagdoll
{
    public Transform spawnerApple;
    public AudioClip soundDamage2;
    public MenuInGame menuInGame;
    // Start is called before the first frame update
    void Start()
    {
        AppleGameManager appleGameManager = BaseGameManager.instance.GetAppleGameManager();
        if (appleGameManager)
        {
            appleGameManager.enemy = this;
        }
    }


    public override void ContactWithArrow(Arrow arrow, Collision2D coll, float forcePower)
    {
        Debug.Log("RagdollWithApple ContactWithArrow = " + arrow.IsConnect());
        // Later arrows do nothing, so game over and blood happen once.
        if (isDead)
        {
            return;
        }
        isDead = true;

        if(SoundManager.instance.isSound)
            GetComponent<AudioSource>().PlayOneShot(soundDamage2);


        MenuInGame menuInGame = FindObjectOfType<MenuInGame>();
        if (menuInGame)
        {
            menuInGame.GameOver(true);
        }



        RagdollRefreshJointsScript ragdollRefreshJointsScript = coll.gameObject.GetComponentInParent<RagdollRefreshJointsScript>();
        if (ragdollRefreshJointsScript)
        {
            ragdollRefreshJointsScript.EnablePhysic();
        }

        // The force is the collision's relative velocity times the power the arrow passes in.
        coll.rigidbody.AddForce(coll.relativeVelocity * forcePower);
        AddBlood(true, coll.transform.position, arrow.gameObject.transform.eulerAngles);

    }

    private void AddBlood(bool isHead, Vector3 position, Vector3 rot)
    {
        if (prefabBloodMax && prefabBloodMiddle && prefabBloodMin)
        {

            // The largest prefab is spawned turned 130 degrees past the arrow's rotation and
            // removed after seven seconds.
            rot.z += 130;
            GameObject go = Instantiate(prefabBloodMax, position, Quaternion.Euler(rot));
            Destroy(go, 7);
        }
    }
}
