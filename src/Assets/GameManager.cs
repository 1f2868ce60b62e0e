/*
 * Runs a battle: it spawns attacker mobs and floating bubbles on random timers, keeps the resource
 * total and its label, and shows the win or game-over panel. FixedUpdate checks the enemySpawned
 * and bubbleSpawned flags. Each spawn sets its flag and starts a coroutine that clears it after a
 * random delay. Other scripts change resources by first setting purchaseAmount, resourcesToGain or
 * resourcesToLose and then calling the matching method, which also refreshes every unit button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

    public bool purchasingUnit;
	public bool deletingUnit;
    public GameObject toPlace;
	public Text resourceText;
	public UnitButton[] unitButtons;
    public GameObject[] attackers;
    public GameObject[] spawns;
    public GameObject[] targets;
	public GameObject enemyGrid;
	public GameObject grid;
    public GameObject bubble;
	public Text mobCounter;
	public GameObject gameOverPanel;
	public GameObject winPanel;
	public int mobsTotal = 50;
    public int mobsLeft;
    public int mobsSpawned;
    public int resources;
	public int resourcesToGain;
	public int resourcesToLose;
	public int purchaseAmount;
    public bool enemySpawned = false;
	public bool bubbleSpawned = false;
	
    // Start is called before the first frame update
    void Start()
    {
        SpawnEnemy();
		mobCounter.text = mobsTotal.ToString();
		mobsLeft = mobsTotal;
		resources = 100;
		resourceText.text = resources.ToString();
    }
	
	private void FixedUpdate() {
        if (!enemySpawned) {
            SpawnEnemy();
        }
		
		if (!bubbleSpawned) {
			SpawnBubble();
		}
		
		if (mobsLeft <= 0) {
			Win();
		}
	}
	
	void SpawnEnemy() {
		// Spawning stops once every mob has been spawned or none are left. The integer
		// Random.Range excludes its upper bound, so the indices stay inside the arrays.
		if (mobsLeft > 0 && mobsSpawned < mobsTotal) {
			enemySpawned = true;
			int spawn = Random.Range(0, spawns.Length);
			int attacker = Random.Range(0, attackers.Length);
			GameObject mob = Instantiate(attackers[attacker]);
			mob.transform.SetParent(spawns[spawn].transform, false);
            mobsSpawned++;
			StartCoroutine(SpawnCD());
		}
	}
	
    IEnumerator SpawnCD() {
        // This is the integer overload, so the delay is 5, 6 or 7 seconds.
        float spawnTime = Random.Range(5, 8);
        yield return new WaitForSeconds(spawnTime);
        enemySpawned = false;
    }

    void SpawnBubble() {
      bubbleSpawned = true;
      GameObject newBubble = Instantiate(bubble);
	  // Picks a point inside the grid's rect, centred on zero. For example, a rect 800 wide gives
	  // x between -400 and 400.
	  float randX = Random.Range(-enemyGrid.GetComponent<RectTransform>().rect.width/2, enemyGrid.GetComponent<RectTransform>().rect.width/2);
	  float randY = Random.Range(-enemyGrid.GetComponent<RectTransform>().rect.height/2, enemyGrid.GetComponent<RectTransform>().rect.height/2);
      newBubble.transform.position = new Vector3(randX, randY, enemyGrid.transform.position.z);
      // With worldPositionStays false, the values set above become local coordinates, so the
      // bubble lands at that offset from the grid's pivot.
      newBubble.transform.SetParent(enemyGrid.transform, false);
      StartCoroutine(BubbleSpawnCD());
    }
	
    IEnumerator BubbleSpawnCD() {
      // The integer overload again, giving 4 to 7 seconds between bubbles.
      float spawnTime = Random.Range(4, 8);
      yield return new WaitForSeconds(spawnTime);
      bubbleSpawned = false;
    }
	
	public void Quit() {
		SceneManager.LoadScene("MainMenu");
	}
	
	public void Purchase() {
		Debug.Log("Resources: " + resources.ToString());
		resources -= purchaseAmount;
		Debug.Log("Resources: " + resources.ToString());
		resourceText.text = resources.ToString();
		Debug.Log("Resources: " + resources.ToString());
		CheckPurchaseButtons();
	}
	public void GainResources() {
		resources += resourcesToGain;
		resourceText.text = resources.ToString();
		CheckPurchaseButtons();
	}
	
	public void LoseResources() {
		resources -= resourcesToLose;
		resourceText.text = resources.ToString();
		CheckPurchaseButtons();
	}
	
	public void CheckPurchaseButtons() {
		for (int i = 0; i < unitButtons.Length; i++) {
			unitButtons[i].CanPurchase();
		}
	}
	
	public void GameOver() {
		// Marking both spawns as pending makes FixedUpdate skip spawning while the flags stay set.
		enemySpawned = true;
        bubbleSpawned = true;
        Destroy(grid);
		Destroy(enemyGrid);
		gameOverPanel.SetActive(true);
	}
	
	public void Win() {
		enemySpawned = true;
        bubbleSpawned = true;
        Destroy(grid);
		Destroy(enemyGrid);
		winPanel.SetActive(true);
	}
	
	public void Retry() {
		SceneManager.LoadScene("Battle");
	}
	
	public void SetDelete() {
		deletingUnit = true;
	}
}
