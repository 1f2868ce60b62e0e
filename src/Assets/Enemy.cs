/*
 * Attacking mob that walks left, casts a one-unit ray ahead each physics step, and reacts to the
 * first collider by its tag. It damages defenders on a cooldown, halts behind other attackers, and
 * ends the game or removes itself at special markers. Death is handled in both FixedUpdate and
 * Damaged, and the dead flag makes sure the GameManager pays out and lowers its mob count once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    private Vector3 target;
    private BoxCollider2D goalCol;
    private BoxCollider2D enemyCol;
    private GameManager gm;
    public Slider healthBar;
	public int health = 100;
	public int currentHealth = 100;
    public bool inCombat;
    public bool blocked;
    public bool attacked;
    public float attackCD;
    public int damage;
	public int value = 20;
    /// <summary>
    /// Set on the first pass through either death branch, so the reward and counter updates cannot
    /// repeat before Destroy takes effect at frame end.
    /// </summary>
    private bool dead;

    void Start()
    {
        SetTarget();
        gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();
    }

    void FixedUpdate()
    {
        if (currentHealth <= 0 && !dead) {
			dead = true;
			gm.resourcesToGain = value;
			gm.GainResources();
			gm.mobsLeft--;
			gm.mobCounter.text = gm.mobsLeft.ToString();
            Destroy(this.gameObject);
        }
        if (!inCombat && !blocked) {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so the mob moves 0.7 units per
            // second.
            transform.position = new Vector3(transform.position.x - Time.deltaTime * 0.7f, transform.position.y, transform.position.z);
        }
        Debug.DrawRay(transform.position, Vector3.left);
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.left, 1f);

        if (hit.collider != null && hit.collider.gameObject.tag == "Defender") {
            inCombat = true;
            if (!attacked) {
                attacked = true;
                // This calls Unit.Damaged through a Unit reference. The 1.5 second Cooldown then
                // clears attacked so the next hit can land.
                hit.collider.gameObject.GetComponent<Unit>().Damaged(damage);
				StartCoroutine(Cooldown());
            }
        }
		
		else
		{
            inCombat = false;
        }
		
		if (hit.collider == null || hit.collider.gameObject.tag != "Attacker") {
		    blocked = false;
		}
		
		if (hit.collider != null && hit.collider.gameObject.tag == "Attacker") {
		    blocked = true;
		}

        if (hit.collider != null && hit.collider.gameObject.tag == "Goal")
        {
            Destroy(hit.collider.gameObject);
            Destroy(this.gameObject);
        }
		
		if (hit.collider != null && hit.collider.gameObject.tag == "End")
        {
            gm.GameOver();
        }

        if (hit.collider != null && hit.collider.gameObject.tag == "OOB")
        {
            Destroy(this.gameObject);
        }
    }

    IEnumerator Cooldown() {
        yield return new WaitForSeconds(1.5f);
        attacked = false;
    }

    void SetTarget() {
        target = GameObject.Find("Target1").transform.position;
        goalCol = GameObject.Find("Target1").GetComponent<BoxCollider2D>();
    }
	
	public void Damaged(int damage) {
		currentHealth -= damage;
		
		if (currentHealth <= 0 && !dead) {
			dead = true;
			gm.resourcesToGain = value;
			gm.GainResources();
			gm.mobsLeft--;
			gm.mobCounter.text = gm.mobsLeft.ToString();
            Destroy(this.gameObject);
		}
		
		// The float cast avoids integer division, so 80 of 100 health gives a bar value of 0.8.
		healthBar.value = (float)currentHealth/health;
	}
}
