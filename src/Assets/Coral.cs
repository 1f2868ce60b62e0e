/*
 * Defender unit that drops a bubble half a unit to its right under the enemy grid, then waits
 * spawnTime seconds before it may drop the next. FixedUpdate spawns only while bubbleSpawned is
 * false, and the BubbleSpawnCD coroutine clears that flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coral : Unit {
    public bool bubbleSpawned;
    public GameObject bubble;
    private GameObject enemyGrid;
    /// <summary>
    /// Seconds between bubbles, so 10 allows at most one bubble every ten seconds.
    /// </summary>
    private float spawnTime = 10f;
	
	private void Start() {
		enemyGrid = GameObject.FindGameObjectWithTag("EnemyGrid");
	}

    private void FixedUpdate()
    {
		if (!bubbleSpawned) {
			SpawnBubble();
		}
    }
	
	void Update() {
        if (currentHealth <= 0) {
            DestroyObject();
        }
    }
	
	public void Damaged(int damage) {
        currentHealth -= damage;
		
		if (currentHealth <= 0) {
            DestroyObject();
		}
		
		healthBar.value = (float)currentHealth / health;
    }
	
	void SpawnBubble() {
		bubbleSpawned = true;
		GameObject newBubble = Instantiate(bubble);
		newBubble.transform.SetParent(enemyGrid.transform, false);
		newBubble.transform.position = new Vector3(transform.position.x + .5f, transform.position.y, transform.position.z);
		Debug.Log("Bubble Spawned...");
		StartCoroutine(BubbleSpawnCD());
	}
	
	IEnumerator BubbleSpawnCD() {
		yield return new WaitForSeconds(spawnTime);
		bubbleSpawned = false;
	}
}
