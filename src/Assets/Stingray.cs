/*
 * Ranged defender built on Unit with a longer reach and a faster cycle. It casts 8 units to the
 * right, and on a tagged hit it plays its attack animation, fires a StingProjectile after half a
 * second, then waits another half second before it can attack again, about one shot per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stingray : Unit {
    // Start is called before the first frame update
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
        // The mask from Start leaves out layer 9, and only the first collider along the 8 unit ray
        // counts.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.right, 8f, mask); // First hit logic
        if (hit.collider != null && !attacked && hit.collider.gameObject.tag != "Untagged") {
			Debug.Log("Hitting " + hit.collider.gameObject.tag);
			anim.SetBool("attacking", true);
			attacked = true;
			StartCoroutine(AttackAnim(hit.collider));
        }
    }
	
	IEnumerator AttackAnim(Collider2D col) {
		yield return new WaitForSeconds(.5f);
		anim.SetBool("attacking", false);
        GameObject newProjectile = Instantiate(projectile, transform.position, transform.rotation);
        // Parenting with worldPositionStays false moves the projectile, so the next line puts it
        // back at the shooter's world position.
        newProjectile.transform.SetParent(canvas, false);
        newProjectile.transform.position = transform.position;
        newProjectile.GetComponent<StingProjectile>().enemyCol = col;
        StartCoroutine(Cooldown());
	}
	
	IEnumerator Cooldown() {
		yield return new WaitForSeconds(.5f);
        attacked = false;
	}
	
	public void Damaged(int damage) {
        currentHealth -= damage;
		
		if (currentHealth <= 0) {
            DestroyObject();
		}
		
		healthBar.value = (float)currentHealth / health;
    }
}
