using UnityEngine;

public class SingleGameManager : BaseGameManager {
    public RagdollWithBow enemy;
    public RagdollWithBow prefabEnemy;

    public override void PrintType() {
        Debug.Log("TYPE = SingleGameManager");
    }

    public override void Start() {
        base.Start();
        // Invoke finds the method by name.
        Invoke("EnemyShoot", 3f);
    }

    public override void AddNewEnemy() {
        enemy.ChangeChildrenPhysicLayer();
        enemy = Instantiate(prefabEnemy);
    }

    /// <summary>
    /// The computer archer drags right and down from itself, which aims a left-facing archer up
    /// and left, and releases. It stops once the hero is dead.
    /// </summary>
    private void EnemyShoot() {
        if (hero == null || hero.IsDead()) {
            return;
        }
        Vector2 start = enemy.transform.position;
        Vector2 end = start + new Vector2(Random.Range(2.5f, 5f), Random.Range(-2f, 0f));
        enemy.TouchBegan(start, false);
        enemy.TouchEnded(end, false);
        Invoke("EnemyShoot", Random.Range(2f, 4f));
    }
}
