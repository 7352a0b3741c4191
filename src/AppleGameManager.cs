/*
 * Drives an apple round: half a second after start, an apple appears at the enemy's spawner;
 * MoveTelega blocks shooting, then one second later counts a diamond and moves the cart;
 * EndMoveTelega spawns the next apple and restores shooting.
 */
using System;
using UnityEngine;

public class AppleGameManager : BaseGameManager
{
	public Telega telega;

	public RagdollWithApple enemy;

	public Apple prefabApple;

	[HideInInspector]
	public int countAddedDiamonds;

	public override void PrintType()
	{
		Debug.Log("TYPE = AppleGameManager");
	}

	public override void Start()
	{
		base.Start();
		countAddedDiamonds = 1;
		Invoke("AddApple", 0.5f);
	}

	private void AddApple()
	{
		// Spawning is skipped if either reference is unassigned.
		if (enemy && prefabApple)
		{
			Apple apple = UnityEngine.Object.Instantiate(prefabApple);
			// Parenting first, then zeroing the local position, places the apple exactly on the
			// spawner.
			apple.transform.parent = enemy.spawnerApple;
			apple.transform.localPosition = Vector3.zero;
		}
	}

	public void MoveTelega()
	{
		DisabledHeroAttack();
		Invoke("StartMoveTelega", 1f);
	}

	private void StartMoveTelega()
	{
		countAddedDiamonds++;
		telega.MoveRight();
	}

	public void EndMoveTelega()
	{
		Invoke("AddApple", 0.5f);
		Invoke("EnabledHeroAttack", 0.5f);
	}

	public void DisabledHeroAttack()
	{
		hero.SetAccessShoot(false);
	}

	public void EnabledHeroAttack()
	{
		hero.SetAccessShoot(true);
	}
}
