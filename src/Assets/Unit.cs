/*
 * Base defender placed on a Tile. Each physics step it casts a ray to the right that skips layer
 * 9, and when the first hit has a tag it runs a timed attack that fires a RayProjectile, followed
 * by a cooldown. The attacked flag holds off new attacks until Cooldown clears it, so a shot
 * leaves about every 2.1 seconds. Health falls through Damaged, and DestroyObject removes the unit
 * and frees its tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Unit : MonoBehaviour {

	public Slider healthBar;
	public int health = 100;
	public int currentHealth = 100;
	public int damage = 20;
	public bool attacked;
	public GameObject projectile;
	public Transform canvas;
	public Animator anim;
	public int mask;
	public Tile parentTile;

	void Start() {
        canvas = GameObject.FindGameObjectWithTag("Canvas").transform; // Get canvas
        mask = 1 << 9; // Set raycast mask
        mask = ~mask; // Invert mask
	}

    // Update is called once per frame
	
	void Update() {
        if (currentHealth <= 0) {
            DestroyObject();
        }
    }
	
    void FixedUpdate()
    {
        Debug.DrawRay(transform.position, Vector3.right);
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.right, 6f, mask); // First hit logic
        if (hit.collider != null && !attacked && hit.collider.gameObject.tag != "Untagged") {
			anim.SetBool("attacking", true);
			attacked = true;
			StartCoroutine(AttackAnim(hit.collider));
        }
    }
	
	IEnumerator AttackAnim(Collider2D col) {
		yield return new WaitForSeconds(1.1f);
		anim.SetBool("attacking", false);
        GameObject newProjectile = Instantiate(projectile, transform.position, transform.rotation);
        newProjectile.transform.SetParent(canvas, false);
        newProjectile.transform.position = transform.position;
        newProjectile.GetComponent<RayProjectile>().enemyCol = col;
        StartCoroutine(Cooldown());
	}
	
	IEnumerator Cooldown() {
		yield return new WaitForSeconds(1f);
        attacked = false;
	}
	
	public void Damaged(int damage) {
        currentHealth -= damage;
		
		if (currentHealth <= 0) {
            DestroyObject();
		}
		
		// Float division, so 40 of 100 health shows as 0.4.
		healthBar.value = (float)currentHealth / health;
    }
	
	protected void DestroyObject() {
		Destroy(this.gameObject);
        // Destroy takes effect at the end of the frame, so parentTile can still be cleared here.
        parentTile.isOccupied = false;
	}
}
